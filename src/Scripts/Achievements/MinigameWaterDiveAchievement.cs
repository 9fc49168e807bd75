/*
 * Completes when the water dive minigame ends while still in its pre-dive state, provided the
 * definition's first context entry parses as true; with false the listener is registered but never
 * completes.
 */
using UnityEngine;

public class MinigameWaterDiveAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly bool shouldStandStill;

	public MinigameWaterDiveAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		this.shouldStandStill = Helpers.ParseBool(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		Observers.game.ListenSignal<GameObserver.MinigameComplete>(this, (ev) => {
			if(ev.results == null) return;

			var minigameObj = ev.results.minigame as BELMEZA.Minigame.MinigameWaterDive;
			if(minigameObj == null) return;

			if(shouldStandStill && minigameObj.diveState == BELMEZA.Minigame.MinigameWaterDive.DiveStates.PreDive) {
				Complete();
			}

		});
	}
}
