// Stand-in for UnityEngine.AnimationCurve (Unity's Hermite evaluation, wrap modes), Keyframe, WrapMode and Gradient.
using System;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	// Serialized as {"keys": [{"time", "value", "inTangent", "outTangent"}], "preWrapMode", "postWrapMode"}.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public int length { get { return keys.Length; } }

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			Keyframe first = keys[0], last = keys[keys.Length - 1];
			if (keys.Length == 1)
				return first.value;
			float start = first.time, span = last.time - first.time;
			if (time < start)
				time = Wrap(time, start, span, preWrapMode);
			else if (time > last.time)
				time = Wrap(time, start, span, postWrapMode);
			if (time <= start)
				return first.value;
			if (time >= last.time)
				return last.value;

			int i = 1;
			while (keys[i].time < time)
				i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
		}

		private static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f)
				return start;
			float local = time - start;
			if (mode == WrapMode.Loop)
				return start + local - span * (float)Math.Floor(local / span);
			if (mode == WrapMode.PingPong)
			{
				float cycle = local - 2f * span * (float)Math.Floor(local / (2f * span));
				return start + (cycle <= span ? cycle : 2f * span - cycle);
			}
			return time;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	// Serialized as {"colorKeys": [{"color": [r,g,b,a], "time"}], "alphaKeys": [{"alpha", "time"}]}; keys sorted by time.
	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(new Color(1f, 1f, 1f, 1f), 0f), new GradientColorKey(new Color(1f, 1f, 1f, 1f), 1f) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Color Evaluate(float time)
		{
			Color c = new Color(1f, 1f, 1f, 1f);
			if (colorKeys.Length > 0)
			{
				int i = 0;
				while (i < colorKeys.Length && colorKeys[i].time < time)
					i++;
				if (i == 0)
					c = colorKeys[0].color;
				else if (i == colorKeys.Length)
					c = colorKeys[i - 1].color;
				else
				{
					GradientColorKey k0 = colorKeys[i - 1], k1 = colorKeys[i];
					c = Color.Lerp(k0.color, k1.color, k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 1f);
				}
			}
			float a = 1f;
			if (alphaKeys.Length > 0)
			{
				int i = 0;
				while (i < alphaKeys.Length && alphaKeys[i].time < time)
					i++;
				if (i == 0)
					a = alphaKeys[0].alpha;
				else if (i == alphaKeys.Length)
					a = alphaKeys[i - 1].alpha;
				else
				{
					GradientAlphaKey k0 = alphaKeys[i - 1], k1 = alphaKeys[i];
					a = Mathf.Lerp(k0.alpha, k1.alpha, k1.time > k0.time ? (time - k0.time) / (k1.time - k0.time) : 1f);
				}
			}
			return new Color(c.r, c.g, c.b, a);
		}
	}
}
