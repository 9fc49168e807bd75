/*
 * Grants rewards by id, by list or one at a time. It dispatches a received-reward signal for each
 * reward, then unlocks card rewards and adds and saves token rewards. It can also pick a random
 * card reward, weighted toward locked cards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RewardUnlockables : MonoBehaviour
{
   
    private DebugLogging logger;

    /// <summary>
    /// Unlocked cards get weight 0, so the weighted pick only draws among locked cards.
    /// </summary>
    private Helpers.GetItemWeight<CardDef> GetRandomCardRewardWeightCallback = (CardDef def) =>
    {
        if (Unlockables.cards.IsUnlocked(def.id, false))
            return 0.0f;

        return def.weight;
    };

    private PopupWindowUI popupController 
    { 
        // Uses the map's popup controller when a map exists, then the game's, and otherwise null.
        get 
        { 
            if(MapController.Instance != null)
                return MapController.Instance.popupController;
            else if(GameAccessors.Instance != null)
                return GameAccessors.Instance.PopupController;

            return null;
        } 
    }

    public void Init()
    {

        logger = new DebugLogging(DebugLogging.DebugTypes.None);
    }

    void Update()
    {
    }
    
    public void Reward(string id)
    {
        List<Reward> rewards = Defs.rewards.Get(id);

        // An unknown id logs an error and grants nothing.
        if(rewards == null)
        {
            Debug.LogError(String.Format("Failed to reward id {0}", id));
            return;
        }

        Reward(rewards);
    }

    public void Reward(List<Reward> rewards)
    {
        foreach(var reward in rewards)
        {
            Reward(reward);
        }
    }

    public void Reward(Reward reward)
    {
        // The signal fires for every reward before any type check, so a reward that is neither a
        // card nor tokens only produces the signal.
        Observers.system.Dispatch<SystemObserver.ReceivedReward>(new SystemObserver.ReceivedReward()
        {
            reward = reward,
        });

        CardReward cardReward = reward as CardReward;
        if (cardReward != null)
        {
            Unlockables.cards.UnlockFree(cardReward.cardId);
        }

        TokenReward tokenReward = reward as TokenReward;
        if (tokenReward != null)
        {
            Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, tokenReward.numTokens);
            Inventory.Save();
        }
    }

    public CardReward GetRandomCardReward()
    {
        var def = Helpers.GetWeightedRandom(Defs.cards.defsList, GetRandomCardRewardWeightCallback);

        // When no card is picked, the first card def is used.
        return new CardReward(def != null ? def.id : Defs.cards.defsList[0].id);
    }
}
