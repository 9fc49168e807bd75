// The game's own missing namespace RailStationDefs: imported by MinigameManager, nothing in it is used.
namespace RailStationDefs { }
