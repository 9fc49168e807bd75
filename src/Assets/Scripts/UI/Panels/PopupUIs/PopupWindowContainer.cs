using UnityEngine;

/// <summary>
/// The popup window of one layout; PopupWindowUI shows the one whose id a popup asks for.
/// </summary>
public class PopupWindowContainer : PopupMessageBase
{
    public enum PopupIDs
    {
        YesNo,
        ExtraLife,
        AllShieldsReward,
        ReleaseNotesSuperHeroes,
        PurchaseSticker,
        InvalidTokens,
    }

    [SerializeField]
    private PopupIDs popupID;

    public PopupIDs PopupID { get { return popupID; } }
}
