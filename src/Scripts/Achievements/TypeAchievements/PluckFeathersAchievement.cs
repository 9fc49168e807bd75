/*
 * Each feather-pluck event calls TryComplete, and progress is the daily pluck count saved for this
 * definition's daily entry divided by the target from the first context entry, clamped to 0..1.
 */
using UnityEngine;

public class PluckFeathersAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly int numTargetPlucks;

	public PluckFeathersAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		this.numTargetPlucks = System.Convert.ToInt32(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		Observers.minigame.Listen<MinigameObserver.PluckFeather>(this, (ev) => {
			TryComplete();
		});
	}

	public override float GetProgress() {
		if(achievements.IsComplete(this)) {
			return 1f;
		}

		var daily = SaveState.minigame.Get(def.daily);
		// For example, 3 plucks against a target of 10 gives 0.3, and 15 plucks gives 1.5, clamped
		// to 1.
		float progress = ((float)daily.numPluckedFeathers.value / numTargetPlucks);
		return Mathf.Clamp01(progress);
	}

	public override object[] GetDescLocaleContext() {
		return new object[] { numTargetPlucks };
	}
}
