/*
 * Mute toggle button that swaps between the on and off icons to match the global muted state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BtnMuteSound : MonoBehaviour
{
    #region Inspector
    [Header("Hierarchy")]
    [SerializeField]
    GameObject audioOnIcon;
    [SerializeField]
    GameObject audioOffIcon;
    #endregion Inspector

    void OnEnable()
    {
        RefreshAudioIcons();
    }
    
    void RefreshAudioIcons()
    {
        // Exactly one icon is active, so the button shows the current state on every enable.
        bool audioOn = !GameStateManager.GetAudioMuted();
        if (audioOn)
        {
            audioOnIcon.SetActive(true);
            audioOffIcon.SetActive(false);
        }
        else
        {
            audioOnIcon.SetActive(false);
            audioOffIcon.SetActive(true);
        }
    }

    public void ToggleAudio()
    {
        // The toggled value is stored as the default mute setting, and the icons are then redrawn
        // from the state read back.
        GameStateManager.SetDefaultAudioMuted(!GameStateManager.GetAudioMuted());
        RefreshAudioIcons();
    }
}
