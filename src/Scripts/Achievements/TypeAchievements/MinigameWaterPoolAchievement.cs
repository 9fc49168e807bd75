/*
 * Completes when the water pool minigame ends with its current step still 0, provided the
 * definition's first context entry parses as true; with false the listener is registered but never
 * completes.
 */
using UnityEngine;

public class MinigameWaterPoolAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly bool shouldStandStill;

	public MinigameWaterPoolAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		this.shouldStandStill = Helpers.ParseBool(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		Observers.game.ListenSignal<GameObserver.MinigameComplete>(this, (ev) => {
			if(ev.results == null) return;

			var minigameObj = ev.results.minigame as BELMEZA.Minigame.MinigameWaterPool;
			if(minigameObj == null) return;

			if(shouldStandStill && minigameObj.currentStep == 0) {
				Complete();
			}

		});
	}
}
