using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup window's message: title, text, confirm label and an optional image.
/// </summary>
public class PopupMessageBase : MonoBehaviour
{
    [Serializable]
    public class PopupInfo
    {
        public string title;
        public GameObject imagePrefab;
        public string message;
        public string confirmText;
        public PopupWindowContainer.PopupIDs popupID;
        [NonSerialized] public Action confirmCallback;
        [NonSerialized] public Action cancelCallback;

        public PopupInfo()
        {
        }

        public PopupInfo(string title, GameObject imagePrefab, string message, string confirmText, PopupWindowContainer.PopupIDs popupID,
            Action confirmCallback = null, Action cancelCallback = null)
        {
            this.title = title;
            this.imagePrefab = imagePrefab;
            this.message = message;
            this.confirmText = confirmText;
            this.popupID = popupID;
            this.confirmCallback = confirmCallback;
            this.cancelCallback = cancelCallback;
        }
    }

    [SerializeField] private Text titleLabel;
    [SerializeField] private Text messageLabel;
    [SerializeField] private Text confirmLabel;
    [SerializeField] private Transform imageParent;

    private GameObject image;
    private string defaultConfirmText;

    public void Populate(PopupInfo info)
    {
        titleLabel.text = info.title;
        messageLabel.text = info.message;
        if (defaultConfirmText == null)
        {
            defaultConfirmText = confirmLabel.text;
        }
        confirmLabel.text = string.IsNullOrEmpty(info.confirmText) ? defaultConfirmText : info.confirmText;

        Clear();
        if (info.imagePrefab != null)
        {
            image = Instantiate(info.imagePrefab, imageParent, false);
        }
    }

    public void Clear()
    {
        if (image != null)
        {
            Destroy(image);
            image = null;
        }
    }
}
