using UnityEngine;

namespace BELMEZA.Minigame
{
	/// <summary>
	/// In-game pause panel: resume the minigame or quit the round.
	/// </summary>
	public class PauseScreen : MonoBehaviour
	{
		public void ResumePressed()
		{
			HUDManager.instance.SetPaused(false);
			PanelManager.Instance.SwitchToScreen(PanelID.Pause, PanelID.GameHUD);
		}

		public void QuitPressed()
		{
			bool safetyRound = MinigameManager.Instance.roundType == RoundType.Safety;

			GameStateManager.Instance.SetPaused(false);
			PanelManager.Instance.DisableScreen(PanelID.Pause);
			MinigameManager.Instance.PauseExit();

			// safety rounds are played on the map; the others go back to it
			if(!safetyRound)
			{
				GameStateManager.Instance.ReturnToOverworld();
			}
		}
	}
}
