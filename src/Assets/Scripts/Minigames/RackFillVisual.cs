/*
 * Shows a fill bar's progress. Once the amount reaches 1, it hides the bar and its background and
 * shows a completion object instead; nothing here switches them back.
 */
using UnityEngine;
using UnityEngine.UI;


public class RackFillVisual : MonoBehaviour
{

    [SerializeField]
    private Image fillImage;
    [SerializeField]
    private Image fillBG;
    [SerializeField]
    private GameObject fillComplete;

    public void SetFillAmount(float amount)
    {
        fillImage.fillAmount = amount;

        if (amount >= 1.0f)
        {
            fillImage.gameObject.SetActive(false);
            fillBG.gameObject.SetActive(false);
            fillComplete.SetActive(true);
        }
    }
}
