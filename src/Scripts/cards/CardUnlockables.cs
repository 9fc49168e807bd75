/*
 * Keeps per-card unlock state in a serialized save root stored under one prefs key, and builds
 * card UI from Resources prefabs. Init loads the root and adds a save for each card def that lacks
 * one. It then maps each def to its save, and LateUpdate passes the root to its Update with the
 * key each frame. TryUnlock checks ad and token costs and spends tokens before UnlockFree sets the
 * flags and dispatches CardUnlocked. Kids mode makes IsUnlocked report every known card as
 * unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardUnlockables : MonoBehaviour
{
    // globals
    private const string kRootPrefs = "card_unlockables";

    // attributes
    private DebugLogging logger;
    private RootSave root;
    /// <summary>
    /// Filled only in Init from defsList. Indexing with a def not in it throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<CardDef, RootSave.CardSave> saves;


    // methods
    public void Init()
    {
        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        saves = new Dictionary<CardDef, RootSave.CardSave>();
        root = SavePropRoot.CreateFromJson<RootSave>( SaveState.GetString( kRootPrefs, string.Empty ) ); // grab data from disk

        foreach (CardDef def in Defs.cards.defsList)
        {
            // Matched by id. Saves whose id matches no current def stay in root.cards but get no
            // dictionary entry.
            RootSave.CardSave save = root.cards.Find( x => { return x.id.value == def.id; } );
            if (save == null)
            {
                save = new RootSave.CardSave( root );
                save.id.value = def.id;
                root.cards.Add( save );
            }

            saves.Add( def, save );
        }
    }


    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so unlock changes made earlier in the frame are
        // passed in the same frame.
        root.Update( kRootPrefs ); // update root to disk
    }

    /// <returns>true if card was successfully unlocked.</returns>
    public bool TryUnlock(CardDef def)
    {
        // Returns false without spending anything, and in kids mode this is always the case.
        if (IsUnlocked(def))
            return false;

        var tokens = Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens);
        var save = saves[def];
        // Each nonzero cost must be met. adWatchCost 3 with 2 ads watched fails, as does tokenCost
        // 50 with 40 tokens. A cost of 0 skips its check.
        if (def.adWatchCost > 0 && save.numAdsWatched.value < def.adWatchCost)
            return false;
        if (def.tokenCost > 0 && tokens < def.tokenCost)
            return false;

        if (def.tokenCost > 0)
        {
            // Tokens are taken and saved before the card is marked unlocked.
            Inventory.Currencies.Subtract(Inventory.CurrencyTypes.Tokens, def.tokenCost);
            Inventory.Currencies.Save(Inventory.CurrencyTypes.Tokens);
        }

        UnlockFree(def);

        return true;
    }

    public void UnlockFree(string id)
    {
        CardDef def = Defs.cards.Get(id);
        if (def == null)
        {
            Debug.LogError(string.Format("Failed to unlock unknown id {0}", id));
            return;
        }
        UnlockFree(def);
    }

    public void UnlockFree(CardDef def)
    {
        // Only warns and continues, so a repeat call sets the daily flag again and dispatches
        // another event.
        if (IsUnlocked(def))
        {
            logger.LogWarning(string.Format("def {0} is already unlocked! something probably went wrong...", def.id));
        }

        if (!Defs.cards.defs.ContainsKey(def.id))
        {
            Debug.LogError(string.Format("Failed to unlock unknown id {0}", def.id));
            return;
        }

        logger.Log(string.Format("unlocked card '{0}'", def.id));
        saves[def].Unlock();

        Observers.system.Dispatch(new SystemObserver.CardUnlocked() { def = def });
    }

    public bool IsUnlocked(string id, bool daily = false)
    {
        return IsUnlocked(Defs.cards.Get(id), daily);
    }

    public bool IsUnlocked(CardDef def, bool daily = false)
    {
        if (def == null)
            return false;

        // Kids mode reports unlocked without reading any save, but a null def still reads false.
        if (SaveState.GetBool(SaveState.kIsKidsMode))
            return true;

        if (daily)
            return saves[def].dailyUnlocked.value;

        return saves[def].unlocked.value;
    }

    public bool IsAllUnlocked()
    {
        // Counts from defs.Values against defsList.Count, so both collections must hold the same
        // cards.
        return GetNumUnlocked() >= GetNumTotalCards();
    }

    public int GetNumTotalCards()
    {
        return Defs.cards.defsList.Count;
    }

    public int GetNumUnlocked()
    {
        int num = 0;
        foreach (CardDef def in Defs.cards.defs.Values)
        {
            if (IsUnlocked(def))
            {
                num++;
            }
        }

        return num;
    }

    public void UnlockAll()
    {
        // Dispatches CardUnlocked for every card, including ones already unlocked.
        foreach (var kv in Defs.cards.defs)
        {
            UnlockFree(kv.Value);
        }
    }

    public void ClearDaily()
    {
        // Only daily flags reset. All-time unlocks and timestamps stay.
        foreach (var kv in saves)
        {
            kv.Value.dailyUnlocked.value = false;
        }
    }

    public CardItemUI CreateItemUI(CardDef def, bool unlocked, Transform parent = null)
    {
        var prefab = Resources.Load<GameObject>("Cards/Card_Base");
        var itemGo = Instantiate(prefab, parent);
        var item = itemGo.GetComponent<CardItemUI>();

        // The card graphic goes under the item's content transform.
        var graphic = CreateGraphicUI(def, item.content);
        item.Populate(graphic, def, unlocked);

        return item;
    }

    public CardGraphicUI CreateGraphicUI(CardDef def, Transform parent = null)
    {
        var prefab = Resources.Load<GameObject>(def.graphicResourcePath);
        if (prefab == null)
        {
            Debug.LogError(string.Format("Failed to load card item prefab at {0} for {1}", def.graphicResourcePath, def.id));
            // Returns null. CreateItemUI passes that null graphic on to Populate.
            return null;
        }

        var go = Instantiate(prefab, parent);
        var graphic = go.GetComponent<CardGraphicUI>();
        graphic.Init();

        return graphic;
    }

    // data
    [System.Serializable]
    public class RootSave : SavePropRoot
    {
        // attributes
        public List<CardSave> cards = new List<CardSave>();


        // data
        [System.Serializable]
        public class CardSave : SavePropStruct // data for individual card
        {
            public StringSaveProp id;
            public BoolSaveProp unlocked;

            public BoolSaveProp dailyUnlocked;
            public IntSaveProp unlockTimestamp;
            public BoolSaveProp hasSeen;
            public IntSaveProp numAdsWatched;

            public CardSave() { }

            public CardSave( RootSave root) : base(root)
            {
                
            }

            /// <summary>
            /// Only the first unlock stamps the time, as Unix seconds cast to int. Later calls only
            /// set the daily flag.
            /// </summary>
            public void Unlock()
            {
                if (!unlocked.value)
                {
                    unlocked.value = true;
                    unlockTimestamp.value = (int)Helpers.UnixSecondsNow();
                }

                dailyUnlocked.value = true;
            }
        }
    }

}
