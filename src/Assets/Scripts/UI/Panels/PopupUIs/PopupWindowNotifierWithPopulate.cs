using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Button that opens its popup in the scene's popup layer; the popup's buttons invoke onConfirm / onCancel.
/// </summary>
public class PopupWindowNotifierWithPopulate : MonoBehaviour
{
    public PopupMessageBase.PopupInfo popupInfo = new PopupMessageBase.PopupInfo();

    [SerializeField] private UnityEvent onConfirm = new UnityEvent();
    [SerializeField] private UnityEvent onCancel = new UnityEvent();

    private PopupWindowUI popupController
    {
        get
        {
            if (MapController.Instance != null)
                return MapController.Instance.popupController;
            else if (GameAccessors.Instance != null)
                return GameAccessors.Instance.PopupController;

            return null;
        }
    }

    public void Notify()
    {
        popupInfo.confirmCallback = onConfirm.Invoke;
        popupInfo.cancelCallback = onCancel.Invoke;
        popupController.PopupOrQueue(popupInfo);
    }
}
