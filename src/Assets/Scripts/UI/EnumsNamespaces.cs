// The game's own missing namespaces enums, enums.ui and enums.state: imported by CardGraphicUI, AchievementsScreenUI and StationUnlockables, nothing in them is used.
namespace enums { }
namespace enums.ui { }
namespace enums.state { }
