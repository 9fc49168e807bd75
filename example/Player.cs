using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the game as a player would: starts it like the Unity player, then applies one action a line:
/// wait S, click NAME, tap X Y, hold X Y S, drag X1 Y1 X2 Y2 S, tilt X Y Z, key NAME, seed N (world units for points).
/// </summary>
public class Player
{
	readonly Action<string> print;
	GameState lastState;
	int printed;

	public Player(string prefsFile, int seed, Action<string> print)
	{
		this.print = print;
		EngineHost.Echo = false;
		EngineHost.Start(prefsFile, seed);
		SceneManager.LoadScene("Intro");
		Frames(1);
	}

	public bool Act(string line)
	{
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		print("> " + line.Trim());
		switch (a[0])
		{
		case "wait": Frames(FrameCount(F(a[1]))); break;
		case "click":
			if (!EngineHost.Click(a[1])) { print("no button named " + a[1]); return false; }
			Frames(1);
			break;
		case "tap": Press(ScreenPoint(a, 1), ScreenPoint(a, 1), 1f / 30f); break;
		case "hold": Press(ScreenPoint(a, 1), ScreenPoint(a, 1), F(a[3])); break;
		case "drag": Press(ScreenPoint(a, 1), ScreenPoint(a, 3), F(a[5])); break;
		case "tilt": EngineHost.SetAcceleration(new Vector3(F(a[1]), F(a[2]), F(a[3]))); Frames(1); break;
		case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); Frames(1); break;
		case "seed": UnityEngine.Random.InitState(int.Parse(a[1])); break;
		default: print("unknown action " + a[0]); return false;
		}
		return true;
	}

	public void Stop()
	{
		PlayerPrefs.Save();
	}

	void Press(Vector2 from, Vector2 to, float seconds)
	{
		int n = Math.Max(1, FrameCount(seconds));
		for (int i = 0; i <= n; i++)
		{
			EngineHost.SetPointer(Vector2.Lerp(from, to, i / (float)n), true);
			Frames(1);
		}
		EngineHost.SetPointer(to, false);
		Frames(1);
	}

	void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			EngineHost.Step();
			for (; printed < EngineHost.Log.Count; printed++) print(EngineHost.Log[printed]);
			GameStateManager gsm = GameStateManager.Instance;
			if (gsm != null && gsm.GameState != lastState)
			{
				lastState = gsm.GameState;
				print("state: " + lastState);
			}
		}
	}

	static Vector2 ScreenPoint(string[] a, int i)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(F(a[i]), F(a[i + 1]), 0f));
	}

	static int FrameCount(float s) { return (int)Math.Ceiling(s * 60f - 1e-3); }

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
