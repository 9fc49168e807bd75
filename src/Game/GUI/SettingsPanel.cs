/*
 * Close handler: resumes the overworld train, then navigates the panel back.
 */
using UnityEngine;
using DWGame.Notify;


public class SettingsPanel : MonoBehaviour
{
    public void ClosePressed()
    {
        OverworldLogic.ResumeTrain();
        GetComponent<Panel>().NavigateBack();
    }
}
