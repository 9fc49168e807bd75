// The game's own missing class: steps a set of timers together, unless paused.
using System.Collections.Generic;

public class UTimerGroup
{
	public bool paused { get; set; }

	private readonly List<UTimer> timers = new List<UTimer>();

	public T Add<T>(T timer) where T : UTimer
	{
		timers.Add (timer);
		return timer;
	}

	public void Step(float dt)
	{
		if (paused)
		{
			return;
		}

		foreach (var timer in timers)
		{
			timer.Step (dt);
		}
	}
}
