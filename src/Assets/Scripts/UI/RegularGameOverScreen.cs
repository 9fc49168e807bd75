using UnityEngine;

/// <summary>
/// The results part of the game over screen for normal rounds (DOTDGameOverScreen's sibling).
/// </summary>
public class RegularGameOverScreen : MonoBehaviour
{
    [Header("Content")]
    [SerializeField]
    private GameObject                      character;

    [SerializeField]
    private GameObject                      newHighscore;

    public void Show( MinigameRoundResults results )
    {
        character.SetActive(true);

        // the round's score is saved before the game over screen shows, so a new best equals the saved highscore
        int highscore;
        SaveState.GetRoundMinigameHighscore( false, results.roundType, results.minigameType, out highscore );
        newHighscore.SetActive( results.totalScore > 0 && results.totalScore >= highscore );
    }

    public void Close()
    {
        character.SetActive(false);
        newHighscore.SetActive(false);
    }
}
