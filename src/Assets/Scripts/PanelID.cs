// The game's own missing enum: the UI screens PanelManager shows (its panels array is laid out in this order).
public enum PanelID
{
    GameHUD,
    Pause,
    Faster,
    DOTDPopup,
    FastPlayChoice,
    GameOver,
    Inventory,
    MapHUD,
    Popups,
    Settings,
    Shop,
    Syncing
}
