/*
 * Drives the title screen. On Start it shows the logo for the current language, or the English one
 * if none matches. Its button handlers move the game state to the overworld or the shop. Escape
 * opens a quit confirmation popup, and a flag keeps it from opening twice.
 */
using UnityEngine;

public class GameIntroScreen : GameStateObject
{
	private const string kLastIntroCharacterPath = "last_intro_character_path";

	[SerializeField] private Animator panelAnim;
	[SerializeField] private LanguageToObjectWrapper[] gameLogos;
	[SerializeField] private PopupWindowUI popupManager;
	[SerializeField] private Transform characterAnchor;

	private bool showingQuitPopup = false;

	private LanguageToObjectWrapper defaultEnglishLogo;

	public void Start()
	{
		//Hide all logos at first
		for(int i = 0; i < gameLogos.Length; i++)
		{
			gameLogos[i].Screens.SetActive(false);
		}
		
		//Show the logo for the current language
		bool hasLogo = false;
		// Every entry whose language matches is shown, and the last ENGLISH entry found becomes
		// the fallback.
		for(int i = 0; i < gameLogos.Length; i++)
		{
			if(gameLogos[i].Language == LocManager.Instance.CurrentLanguage)
			{
				gameLogos[i].Screens.SetActive(true);
				hasLogo = true;
			}
			
			if(gameLogos[i].Language == LocManager.Languages.ENGLISH)
			{
				defaultEnglishLogo = gameLogos[i];
			}
		}
		if(!hasLogo)
		{
			defaultEnglishLogo.Screens.SetActive(true);
		}
	}

	public void PlayButtonPressed()
	{
		// Restarts the Load state from time zero on layer 0, even if it is already playing.
		panelAnim.Play("Load", 0, 0);
	}

	public void GoToOverworld()
	{
		GameStateManager.Instance.SetGameState(GameState.Overworld);
	}

	public void BtnShopPressed()
	{
		GameStateManager.Instance.SetGameState(GameState.Shop);
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !showingQuitPopup)
		{
			PopupMessageBase.PopupInfo quitPopup = new PopupMessageBase.PopupInfo("QUIT", null,
				"Are you sure that you want to quit?", "OK", PopupWindowContainer.PopupIDs.YesNo,
				OnConfirmExitGame, OnPopupClosed);

			// Set before queuing, so further Escape presses do nothing while the popup waits or
			// shows; both popup callbacks clear it.
			showingQuitPopup = true;
			popupManager.PopupOrQueue(quitPopup);
		}
	}

	private void OnConfirmExitGame()
	{
		showingQuitPopup = false;
		Application.Quit();
	}

	private void OnPopupClosed()
	{
		showingQuitPopup = false;
	}
}
