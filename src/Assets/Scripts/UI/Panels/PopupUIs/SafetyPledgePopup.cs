using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily safety pledge of the pledge transition scene. Pledging marks today as pledged
/// and travels on to the destination once it has loaded.
/// </summary>
public class SafetyPledgePopup : MonoBehaviour
{
    public static SafetyPledgePopup instance;

    private bool pledged;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        Analytics.LogEvent(Constants.Analytics.kEvSafetyPledgePopup);
    }

    /// <summary>
    /// Button: pledge with the chosen character (a PledgeCharacterType value).
    /// </summary>
    public void Pledge(int character)
    {
        if (pledged)
            return;

        pledged = true;
        GameStateManager.Instance.pledgedToday = true;
        SaveState.Save(SaveState.kPledgedCharacter, character);
        SaveState.Save(SaveState.kLastDays, System.DateTime.Now.DayOfYear);
        SaveState.Flush();

        Analytics.LogEvent(Constants.Analytics.kEvPledgeCharacter, new Dictionary<string, object>()
        {
            { "character", ((PledgeCharacterType)character).ToString() }
        });
    }

    void Update()
    {
        if (!pledged)
            return;

        SeamlessTravelRequest request = GameStateManager.Instance.TravelRequest;
        if (request == null || request.FinishedLoading)
        {
            gameObject.SetActive(false);
            if (request != null)
            {
                request.TransitionToDestination();
            }
        }
    }
}
