/*
 * Each completed minigame calls TryComplete, and progress is the saved consecutive-win count
 * divided by the target from the first context entry, clamped to 0..1.
 */
using UnityEngine;

public class WinConsecutiveGamesAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly int numTargetGames;

	public WinConsecutiveGamesAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		this.numTargetGames = System.Convert.ToInt32(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		Observers.game.Listen<GameObserver.MinigameComplete>(this, (ev) => {
			TryComplete();
		});
	}

	public override float GetProgress() {
		if(achievements.IsComplete(this)) {
			return 1f;
		}

		// Reads the single shared daily minigame record rather than one looked up by the
		// definition's daily entry.
		var daily = SaveState.minigame.daily;
		// For example, 3 consecutive wins against a target of 4 gives 0.75.
		float progress = ((float)daily.numConsecutiveWins.value / numTargetGames);
		return Mathf.Clamp01(progress);
	}

	public override object[] GetDescLocaleContext() {
		return new object[] { numTargetGames };
	}
}
