using UnityEngine;

/// <summary>
/// Overworld (and Shop) scene hub: currency bar, popups and the map's screens.
/// </summary>
public class MapController : MonoBehaviour {

    public static MapController Instance;

    public UICurrency uiCurrency;
    public PopupWindowUI popupController;
    public MinigamePopup minigamePopup;
    public DOTDPopup dotdPopup;
    public TrainSafetyUI trainSafetyUI;

    [SerializeField] private GameObject[] disableInKidsMode;

    void Awake() {
        Instance = this;
    }

    void Start() {
        RefreshKidsModeThings();
    }

    /// <summary>
    /// Hides what kids mode leaves out (the currency bar and the objects listed).
    /// </summary>
    public void RefreshKidsModeThings() {
        bool kidsMode = SaveState.GetBool("isKidsMode");
        for (int i = 0; i < disableInKidsMode.Length; i++) {
            disableInKidsMode[i].SetActive(!kidsMode);
        }

        if (kidsMode && PanelManager.Instance != null) {
            PanelManager.Instance.DisableScreen(PanelID.Inventory);
        }
    }

    public void QuickPlayPressed() {
        OverworldLogic.StartMinigame(BELMEZA.Minigame.RoundType.QuickPlay, BELMEZA.Minigame.MinigameType.None);
    }
}
