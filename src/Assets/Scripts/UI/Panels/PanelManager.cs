using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the UI screens of a scene. panels[(int)PanelID] is the screen of that id,
/// null where the scene has none. There are no transition animations, so every form acts at once.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public static PanelManager Instance;

    public Panel[] panels;
    public Transform uiParent;

    private void Awake()
    {
        Instance = this;
    }

    public Panel Get(PanelID id)
    {
        return DoesScreenExist(id) ? panels[(int)id] : null;
    }

    public bool DoesScreenExist(PanelID id)
    {
        int index = (int)id;
        return index >= 0 && index < panels.Length && panels[index] != null;
    }

    public bool IsScreenEnabled(PanelID id)
    {
        return DoesScreenExist(id) && panels[(int)id].gameObject.activeSelf;
    }

    public void EnableScreen(PanelID id)
    {
        EnableScreenInstant(id);
    }

    public void DisableScreen(PanelID id)
    {
        DisableScreenInstant(id);
    }

    public void EnableScreenInstant(PanelID id)
    {
        if (DoesScreenExist(id))
        {
            panels[(int)id].gameObject.SetActive(true);
        }
    }

    public void DisableScreenInstant(PanelID id)
    {
        if (DoesScreenExist(id))
        {
            panels[(int)id].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the screen and hides every other one but the overlays; navigating back shows the hidden ones again.
    /// </summary>
    public void EnableOnlyScreen(PanelID id)
    {
        Panel panel = Get(id);
        if (panel == null)
        {
            return;
        }

        List<PanelID> hidden = new List<PanelID>();
        for (int i = 0; i < panels.Length; i++)
        {
            if (i == (int)id || panels[i] == null || panels[i].Overlay || !panels[i].gameObject.activeSelf)
            {
                continue;
            }
            panels[i].gameObject.SetActive(false);
            hidden.Add((PanelID)i);
        }

        panel.SetNavigateBack(hidden);
        panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides one screen and shows another, which navigates back to the first.
    /// </summary>
    public void SwitchToScreen(PanelID from, PanelID to)
    {
        DisableScreenInstant(from);
        EnableScreenInstant(to);

        if (DoesScreenExist(to))
        {
            panels[(int)to].SetNavigateBack(new List<PanelID> { from });
        }
    }
}
