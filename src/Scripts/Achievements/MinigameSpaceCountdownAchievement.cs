using UnityEngine;

public class MinigameSpaceCountdownAchievement : Achievement {

	public readonly CustomAchievementDef def;
	public readonly int tapOnNumber;

	public MinigameSpaceCountdownAchievement(Achievements achievements, CustomAchievementDef def) : base(achievements, def) {
		this.def = def;
		// context[0] is the countdown value the player must stop on; it must convert to an int.
		this.tapOnNumber = System.Convert.ToInt32(def.context[0]);
	}

	public override void Listen() {
		if(IsComplete()) {
			return;
		}

		// The signal fires for every minigame, so events from other minigames are ignored.
		Observers.game.ListenSignal<GameObserver.MinigameComplete>(this, (ev) => {
			if(ev.results == null) return;

			var minigameObj = ev.results.minigame as BELMEZA.Minigame.MinigameSpaceCountdown;
			if(minigameObj == null) return;

			// if it's still on the same tap # as when the game completed, then the player tapped on
			// the correct number so we mark this as complete.
			if(minigameObj.GetCountdownLeft() == tapOnNumber) {
				Complete();
			}

		});
	}

	public override object[] GetDescLocaleContext() {
		return new object[] { tapOnNumber };
	}
}
