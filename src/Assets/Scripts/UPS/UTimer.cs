// The game's own missing class: a countdown stepped by hand that calls onComplete when it runs out.
using System;

public class UTimer
{
	public float duration { get; private set; }
	public bool autoLoop { get; set; }
	public Action onComplete;

	protected bool running;
	protected bool complete;
	private float elapsed;

	public UTimer(float duration)
	{
		this.duration = duration;
	}

	public void Start()
	{
		running = true;
		complete = false;
	}

	public void Stop()
	{
		running = false;
		complete = false;
		elapsed = 0.0f;
	}

	public void Restart()
	{
		Stop ();
		Start ();
	}

	public void Step(float dt)
	{
		if (!running)
		{
			return;
		}

		elapsed += dt;
		if (elapsed < duration)
		{
			return;
		}

		if (autoLoop)
		{
			elapsed = 0.0f;
		}
		else
		{
			running = false;
			complete = true;
		}

		if (onComplete != null)
		{
			onComplete ();
		}
	}
}
