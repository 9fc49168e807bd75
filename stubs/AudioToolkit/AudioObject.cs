// Stands in for ClockStone Audio Toolkit's AudioObject: one playing audio id, silent; Stop() removes it from its controller.
public class AudioObject
{
    private readonly AudioController controller;

    internal readonly string audioID;
    internal readonly string category;

    internal AudioObject(AudioController controller, string audioID, string category)
    {
        this.controller = controller;
        this.audioID = audioID;
        this.category = category;
    }

    public void Stop()
    {
        if (controller != null)
        {
            controller.playing.Remove(this);
        }
    }
}
