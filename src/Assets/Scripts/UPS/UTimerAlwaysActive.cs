// The game's own missing class: a UTimer that can be asked whether it is running or has run out.
public class UTimerAlwaysActive : UTimer
{
	public UTimerAlwaysActive(float duration) : base(duration)
	{
	}

	public bool isRunning()
	{
		return running;
	}

	public bool isComplete()
	{
		return complete;
	}
}
