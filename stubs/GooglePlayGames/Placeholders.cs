// Stands in for Google Play Games' GooglePlayGames.BasicApi.SavedGame and GooglePlayGames.OurUtils namespaces (imported, no member used): one placeholder type each.
namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1
    }
}

namespace GooglePlayGames.OurUtils
{
    public class PlayGamesHelperObject
    {
    }
}
