/*
 * Header row in the achievements list whose title label is set through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsHeaderUI : MonoBehaviour {

    [SerializeField]
    private Text title;

    public void SetText(string text)
    {
        title.text = text;
    }
}
