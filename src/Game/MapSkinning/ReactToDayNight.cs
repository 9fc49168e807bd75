/*
 * Switches map art between day and night. It follows OverworldLogic's time-of-day change delegate,
 * drives an optional Animator, toggles objects set to hide at a given time and tints renderers.
 * OnEnable applies the current time instantly, while delegate-driven changes animate. Update
 * recomputes each tint entry's color every frame from the time since the last change.
 */
using UnityEngine;
using BELMEZA;

public class ReactToDayNight : MonoBehaviour
{

	[Header("Anims")]
	[SerializeField] Animator anim;

	[SerializeField] string dayTrigger = "Day";
	[SerializeField] string nightTrigger = "Night";

	[Header("Hiding")]
	[SerializeField] HideData[] hideData;

	[Header("Tinting")]
	[SerializeField] TintData[] tintData;

	[System.Serializable]
	class HideData {
		public TimeOfDay TimeToHide;
		public GameObject ObjectToHide;
	}
	[System.Serializable]
	class TintData
	{
		public AnimationCurve AnimCurve;
		public Color TintDay = Color.white;
		public Color TintNight = Color.white;
		public Renderer[] Renderers;
		public SVGImporter.SVGRenderer [] SVGRenderer;
	}

	float timeOfChange = 0;
	TimeOfDay timeOfDay = TimeOfDay.Day;
	Color lastTintColor = Color.black;
	bool wasLastInstant = false;

	void Awake()
	{
		OverworldLogic.Instance.TimeOfDayChangedDelegate += RefreshTimeOfDay;
	}

	private void OnEnable()
	{
		SetTimeOfDay(OverworldLogic.Instance.TimeOfDay, true);
	}

	public void RefreshTimeOfDay()
	{
		SetTimeOfDay(OverworldLogic.Instance.TimeOfDay);
	}

	void Update()
	{
		// Elapsed time uses Time.fixedTime, the same clock that SetTimeOfDay stores in
		// timeOfChange.
		float timeBetween = (Time.fixedTime - timeOfChange);
		for (int i = 0; i < tintData.Length; i++)
		{
			TintData data = tintData[i];
			float time = 0;
			Color color = Color.white;

			if(timeOfDay == TimeOfDay.Day)
				color = data.TintDay;
			else
				color = data.TintNight;

			if (!wasLastInstant)
			{
				float endTime = 0;
				if (data.AnimCurve.keys.Length > 1)
				{
					endTime = data.AnimCurve.keys[data.AnimCurve.keys.Length - 1].time;
					// After a non-instant change, with a curve of two or more keys ending at
					// endTime 1: 0.25 s into night gives time -0.75, reaching 0 at 1 s. 0.25 s
					// into day gives time 1.75, reaching 1 at 1 s.
					time = (timeOfDay == TimeOfDay.Day) ? (endTime - (timeBetween - endTime)) : timeBetween - endTime;
					color = Color.Lerp(data.TintDay, data.TintNight, data.AnimCurve.Evaluate(time));
				}
			}
			// Renderers are written only when the color differs from lastTintColor, which holds
			// the color of the previously processed entry.
			if (lastTintColor != color)
			{
				for (int r = 0; r < data.Renderers.Length; r++)
				{
					data.Renderers[r].material.color = color;
				}
				for (int v = 0; v < data.SVGRenderer.Length; v++)
				{
					data.SVGRenderer[v].color = color;
				}
			}
			lastTintColor = color;
		}
	}

	public void SetTimeOfDay(TimeOfDay _time, bool _instant = false)
	{
		wasLastInstant = _instant;
		timeOfChange = Time.fixedTime;
		timeOfDay = _time;
		if (timeOfDay == TimeOfDay.Day)
		{
			if (anim)
			{
				// Instant changes jump straight to the state with Play; other changes fire a
				// trigger so the Animator transitions.
				if (_instant)
					anim.Play(dayTrigger);
				else
					anim.SetTrigger(dayTrigger);
			}
		}
		else if (timeOfDay == TimeOfDay.Night)
		{
			if (anim)
			{
				if (_instant)
					anim.Play(nightTrigger);
				else
					anim.SetTrigger(nightTrigger);
			}
		}
		foreach (var data in hideData)
		{
			bool hide = false;
			// Each object is hidden only at its own time of day and re-enabled otherwise.
			if (data.TimeToHide == _time)
				hide = true;
			data.ObjectToHide.SetActive(!hide);
		}		
	}
}
