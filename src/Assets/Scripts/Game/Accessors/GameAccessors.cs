/*
 * Holds scene references to the in-game overlay screens behind one static instance, reached
 * through GameAccessors.Instance. Awake registers it and starts four overlay panels hidden, and
 * Restart resets the faster and interstitial screens.
 */
using UnityEngine;

public class GameAccessors : MonoBehaviour
{
	[SerializeField] FasterScreen fasterScreen;
	[SerializeField] BELMEZA.Minigame.GameInterstitial gameInterstitial;
	[SerializeField] GameOverScreen gameOver;
	[SerializeField] BELMEZA.Minigame.PauseScreen pauseScreen;
	[SerializeField] PopupWindowUI popupController;

	public UICurrency uiCurrency;

	public FasterScreen FasterScreen { get { return fasterScreen; } }
	public BELMEZA.Minigame.GameInterstitial GameInterstitial { get { return gameInterstitial; } }
	public GameOverScreen GameOver { get { return gameOver; } }
	public BELMEZA.Minigame.PauseScreen PauseScreen { get { return pauseScreen; } }
	public PopupWindowUI PopupController { get { return popupController; } }

	public static GameAccessors Instance = null;

	private void Awake()
	{
		// A second copy in the scene throws instead of replacing the registered one.
		if(Instance != null) throw new UnityException("Instance of Game Accessors already exists!");

		Instance = this;

		//Collapse all the panels to start with
		FasterScreen.gameObject.SetActive(false);
		GameInterstitial.gameObject.SetActive(false);
		GameOver.gameObject.SetActive(false);
		PauseScreen.gameObject.SetActive(false);
	}

	public static void Restart()
	{
		// Also returns when the stored instance has been destroyed, since Unity's bool conversion
		// treats a destroyed object as false.
		if(!Instance) return;

		Instance.FasterScreen.Restart();
		Instance.GameInterstitial.Restart();
	}
}
