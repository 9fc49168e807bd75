using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI screen listed in PanelManager.panels. Remembers the screens it was switched from to navigate back to them.
/// </summary>
public class Panel : MonoBehaviour
{
    [SerializeField]
    private bool overlay;                                   //stays up when another screen is shown alone (currency bar, popups, syncing).

    private List<PanelID> navigateBackTo = new List<PanelID>();

    public bool Overlay { get { return overlay; } }

    public void SetNavigateBack(List<PanelID> screens)
    {
        navigateBackTo = screens;
    }

    public void NavigateBack()
    {
        gameObject.SetActive(false);

        foreach (PanelID id in navigateBackTo)
        {
            PanelManager.Instance.EnableScreenInstant(id);
        }
    }

    /// <summary>
    /// Button: hides this screen and shows the one named (a PanelID), which navigates back here.
    /// </summary>
    public void SwitchTo(string screen)
    {
        PanelID from = (PanelID)Array.IndexOf(PanelManager.Instance.panels, this);
        PanelManager.Instance.SwitchToScreen(from, (PanelID)Enum.Parse(typeof(PanelID), screen));
    }
}
