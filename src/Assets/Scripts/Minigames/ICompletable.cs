// The game's own ICompletable (absent from the scripts): a minigame item that reports being done.
public interface ICompletable
{
    bool IsComplete();
}
