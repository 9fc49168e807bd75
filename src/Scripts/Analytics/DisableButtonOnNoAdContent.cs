/*
 * Ties a button's interactability and two optional objects to whether ads of the chosen type have
 * content ready, re-evaluating whenever the relay added in Awake reports a readiness change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableButtonOnNoAdContent : MonoBehaviour {

    [SerializeField]
    public GameObject showOnEnabled;

    [SerializeField]
    public GameObject hideOnDisabled;

    [SerializeField]
    public Analytics.AdType adType;

    AdContentRelay contentRelay;

    Button button;

    void Awake() {
        // Find relay & button references
        button = GetComponent<Button>();

        contentRelay = gameObject.AddComponent<AdContentRelay>();
        contentRelay.onContentReadyChanged += (ready) => { Refresh(); };
        // The handler is subscribed before the ad type is set, and Refresh runs once afterwards,
        // so the initial state is applied even if no change event fires.
        contentRelay.SetAdType(adType);

        // Refresh enabled state of the button
        Refresh();
    }

    public bool IsDisabled() {
        return !contentRelay.IsReady();
    }

    public void Refresh() {
        // When ready, showOnEnabled turns on, hideOnDisabled turns off and the button becomes
        // interactable; when not ready, each flips.
        bool enabled = !IsDisabled();

        if(showOnEnabled != null) {
            showOnEnabled.SetActive(enabled);
        }

        if(hideOnDisabled != null) {
            hideOnDisabled.SetActive(!enabled);
        }

        // Refresh button state
        if(button != null) {
            button.interactable = enabled;
        }
    }
}
