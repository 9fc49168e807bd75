/*
 * Declares a tap minigame that uses MiniGameTapBase behaviour unchanged.
 */
namespace BELMEZA.Minigame
{
    public class MiniGameMedievalBeastFeeding : MiniGameTapBase
    {
    }
}
