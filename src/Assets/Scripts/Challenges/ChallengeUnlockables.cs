/*
 * Creates this component's logger, set to the None debug type, only when Init runs.
 */
using UnityEngine;

public class ChallengeUnlockables : MonoBehaviour
{
    private DebugLogging logger;

    public void Init()
    {
        logger = new DebugLogging(DebugLogging.DebugTypes.None);
    }
}
