/*
 * Each wheel spin event calls TryComplete, and progress is the daily spin count saved for this
 * definition's daily entry divided by the target from the first context entry, clamped to 0..1.
 */
using UnityEngine;

public class SpinWOMAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly int numTargetSpins;

	public SpinWOMAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		this.numTargetSpins = System.Convert.ToInt32(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		Observers.minigame.Listen<MinigameObserver.SpinWheelOfMisfortune>(this, (ev) => {
			TryComplete();
		});
	}

	public override float GetProgress() {
		if(achievements.IsComplete(this)) {
			return 1f;
		}

		var daily = SaveState.minigame.Get(def.daily);
		// For example, 2 spins against a target of 5 gives 0.4, and 7 spins gives 1.4, clamped to
		// 1.
		float progress = ((float)daily.numWOMSpins.value / numTargetSpins);
		return Mathf.Clamp01(progress);
	}

	public override object[] GetDescLocaleContext() {
		return new object[] { numTargetSpins };
	}
}
