using UnityEngine;
using BELMEZA.Minigame;

/// <summary>
/// Manages all rail network states, especially events that affect platform access or some other game-really stuff.
/// </summary>
public class RailNetworkManager : MonoBehaviour
{
    public static RailNetworkManager Instance;

    private void Awake() {
        // A second instance throws, and the first keeps the Instance reference.
        if (Instance != null) {
            throw new UnityException("Singleton instance already created");
        }
        Instance = this;
    }

    [SerializeField]
    private OverworldStation[] allStations;

    #region Events

    private void OnEnable() {
        // Refreshing on every enable picks up kids mode changes made while disabled. The mode is
        // read once and shared by all stations.
        RefreshAllStationsShields();
    }

    public void RefreshAllStationsShields() {
        bool isKidsMode = SaveState.GetBool("isKidsMode");
        for (int i = 0; i < allStations.Length; ++i) {
            allStations[i].RefreshShield(isKidsMode);
        }
    }

    #endregion
}
