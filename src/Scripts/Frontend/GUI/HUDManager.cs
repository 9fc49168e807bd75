/*
 * Scene singleton that gameplay code uses to show, hide and fill the HUD progress slider, toggle
 * the pause button, and forward pause requests to GameStateManager.
 */
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.UI;

public class HUDManager : MonoBehaviour
{
    [Header("Hierarchy")]
    [SerializeField]
    private Slider gameProgressBar;

    [SerializeField]
    private GameObject pauseButtonHierarchy;

    [Header("Titles")]
    [SerializeField]
    private Title topTitle;

    [SerializeField]
    private Title bottomTitle;

    public static HUDManager instance;

    public enum TitlePositions
    {
        Top,
        Bottom
    }

    [System.Serializable]
    private class Title
    {
        public GameObject titleContainer;
        public Text titleText;
        public Text howToPlayText;
    }

    private void Awake()
    {
        if (instance != null)
        {
            // A second HUDManager throws while the static reference is set, so only one may exist.
            throw new UnityException("Singleton instance already exists");
        }

        instance = this;
    }

    public void ShowProgress()
    {
        gameProgressBar.gameObject.SetActive(true);
    }

    public void HideProgress()
    {
        gameProgressBar.gameObject.SetActive(false);
    }

    public void SetProgressBar(float _progress)
    {
        // The Slider clamps the value to its own min/max range.
        gameProgressBar.value = _progress;
    }

    public void SetPauseButtonVisible(bool _visible)
    {
        pauseButtonHierarchy.SetActive(_visible);
    }

    //This function is set as the onClick property of the pause button.
    public void SetPaused(bool _paused)
    {
        // Pausing state is owned by GameStateManager; this only relays the button's value.
        GameStateManager.Instance.SetPaused(_paused);
    }
}
