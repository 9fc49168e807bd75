/*
 * Runs a game-over sub-screen that shows a character and, in a speech bubble, one of three
 * notification popups. Show must be called first, because ShowNotification and ClosePopup use the
 * parent GameOverScreen it stores. Only one popup can be open: while showingPopup is set, further
 * ShowNotification calls are ignored. The bubble's raycaster and the parent's button container are
 * switched in opposite ways, so only the popup takes input while it is open, until ClosePopup
 * turns them back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DOTDGameOverScreen : MonoBehaviour
{
    public enum NotificationType
    {
        CharacterUnlock,
        PlayCostsTokens,
        NotEnoughTokens
    }

    [Header("Content")]
    [SerializeField]
    private GameObject                      character;

    [SerializeField]
    private GameObject                      speechBubble;

    [SerializeField]
    private GameObject                      unlockedCharacterPopup;

    [SerializeField]
    private GameObject                      spendTokenPopup;

    [SerializeField]
    private GameObject                      youDontHaveEnoughTokensPopup;

    private GameOverScreen          parentScreen;
    private Animator                popupAnimator;
    private GraphicRaycaster        popupRaycaster;
    private bool                    showingPopup;

    private void Awake ()
    {
        popupAnimator = speechBubble.GetComponent<Animator>();
        popupRaycaster = speechBubble.GetComponent<GraphicRaycaster>();
        // The raycaster starts off, so the hidden bubble does not block clicks until a popup is
        // shown.
        popupRaycaster.enabled = false;
     }

    public void Show( GameOverScreen parentScreen )
    {
        this.parentScreen = parentScreen;
        character.SetActive(true);
    }

    public void PlayAgainPressed()
    {
        parentScreen.PlayAgain(true, false);    
    }

    public void ShowNotification( NotificationType _notificationType )
    {
        if ( showingPopup )
            return;

        showingPopup = true;
        popupRaycaster.enabled = true;
        popupAnimator.Play( "On" );
        parentScreen.EnableButtonContainer( false );

        switch( _notificationType )
        {
            case NotificationType.CharacterUnlock:
            unlockedCharacterPopup.SetActive( true );
            break;
            case NotificationType.PlayCostsTokens:
            spendTokenPopup.SetActive( true );
            break;
            case NotificationType.NotEnoughTokens:
            youDontHaveEnoughTokensPopup.SetActive( true );
            break;
            default:
            // The flag is cleared before throwing, so a later valid notification can still open.
            showingPopup = false;
            throw new UnityException( "Unhandled Popup Type" );
        }
    }

    public void ClosePopup()
    {
        showingPopup = false;
        popupRaycaster.enabled = false;
        popupAnimator.Play( "Off" );
        parentScreen.EnableButtonContainer( true );

        // All three popups are hidden, whichever one was shown.
        unlockedCharacterPopup.SetActive(false);
        spendTokenPopup.SetActive( false );
        youDontHaveEnoughTokensPopup.SetActive( false );
    }

    public void Close()
    {
        character.SetActive(false);
        // Only the unlock popup is hidden here; the other two popups are left as they are.
        unlockedCharacterPopup.SetActive(false);
    }
}
