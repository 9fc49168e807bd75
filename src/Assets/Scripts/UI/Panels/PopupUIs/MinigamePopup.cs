using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Station popup shown when the train arrives at a minigame station: best score and Play.
/// </summary>
public class MinigamePopup : MonoBehaviour
{
    [Header("Content")]
    [SerializeField] Text bestScoreText;

    private StationType stationType;

    public void SetStationType(StationType stationType)
    {
        this.stationType = stationType;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        int score;
        SaveState.GetStationHighscore(false, stationType, out score);
        bestScoreText.text = score.ToString();
    }

    public void PlayPressed()
    {
        gameObject.SetActive(false);
        OverworldLogic.StartMinigame(stationType);
    }

    public void ClosePressed()
    {
        gameObject.SetActive(false);
    }
}
