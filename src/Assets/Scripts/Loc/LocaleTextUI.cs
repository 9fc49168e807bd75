using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Text (or TMP_Text) on this game object to a formatted achievement locale.
/// </summary>
public class LocaleTextUI : MonoBehaviour
{
    public void SetLocaleText(string localeId, object[] context)
    {
        string text = LocManager.Instance.Get(LocManager.Categories.Achievements, localeId, context);

        Text label = GetComponent<Text>();
        if (label != null)
        {
            label.text = text;
            return;
        }
        GetComponent<TMP_Text>().text = text;
    }
}
