using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the safety bonus after a safety minigame on the map, then calls back.
/// </summary>
public class TrainSafetyUI : GameStateObject
{
    [SerializeField]
    private Text bonusText;

    public override void Show(Action _finishedCallback)
    {
        base.Show(_finishedCallback);

        bonusText.text = GameStateManager.Instance.SafetyBonus.ToString();
    }

    public override void Close()
    {
        gameObject.SetActive(false);

        base.Close();
    }
}
