// The game's own missing namespace DWGame.Notify: imported by SettingsPanel, nothing in it is used.
namespace DWGame.Notify { }
