/*
 * Completes when a finished salmon minigame reports exactly the tap count read from the
 * definition's first context entry; no listener is registered once the achievement is already
 * complete.
 */
using UnityEngine;

public class MinigameOutdoorsSalmonAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly int numTotalTapped;

	public MinigameOutdoorsSalmonAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		this.numTotalTapped = System.Convert.ToInt32(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		Observers.game.ListenSignal<GameObserver.MinigameComplete>(this, (ev) => {
			if(ev.results == null) return;

			var minigameObj = ev.results.minigame as BELMEZA.Minigame.MinigameOutdoorsSalmon;
			if(minigameObj == null) return;

			// The match must be exact, so tapping more often than the target does not complete it.
			if(minigameObj.numSalmonTaps == numTotalTapped) {
				Complete();
			}

		});
	}

	public override object[] GetDescLocaleContext() {
		return new object[] { numTotalTapped };
	}
}
