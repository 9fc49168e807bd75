/*
 * Keeps per-character unlock and map-interaction state in a serialized save root under one prefs
 * key, each with an all-time and a daily flag. Init loads the root and creates missing saves. It
 * then migrates a legacy int array of unlocked character indices, deleting that key afterwards,
 * and finally unlocks any configured default characters still locked. Update passes the root to
 * its own Update with the key every frame. A character counts as unlocked only when its def is
 * marked unlockable and its save flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterUnlockables : MonoBehaviour
{
    // globals
    private const string kRootPrefs = "character_unlockables";

    // attributes
    private DebugLogging logger;
    private RootSave root;
    private Dictionary<CharacterDef, RootSave.CharacterSave> saves;


    // methods
    public void Init()
    {
        logger = new DebugLogging(DebugLogging.DebugTypes.None);

        saves = new Dictionary<CharacterDef, RootSave.CharacterSave>();
        // Saves are matched to defs by id, as in the loop below.
        root = SavePropRoot.CreateFromJson<RootSave>(SaveState.GetString(kRootPrefs, string.Empty)); // grab data from disk

        // create new character saves if needed
        foreach (CharacterDef def in Defs.characters.defsList)
        {
            RootSave.CharacterSave save = root.characters.Find(x => { return x.id.value == def.id; });
            if (save == null)
            {
                save = new RootSave.CharacterSave(root);
                save.id.value = def.id;
                root.characters.Add(save);
            }

            saves.Add(def, save);
        }

        // use legacy saves
        if (SaveState.HasKey(SaveState.kLegacyCharactersUnlocked))
        {
            logger.Log("Restoring legacy character unlocks...");
            var legacyIndexChars = Defs.characters.config.legacySaveIndices;
            var legacyUnlocked = SaveState.GetIntArray(SaveState.kLegacyCharactersUnlocked);
            for (int i = 0; i < legacyUnlocked.Length; i++)
            {
                // Each entry indexes legacySaveIndices. With 4 entries in that list, a stored 4 or
                // -1 is skipped with a warning.
                int ci = legacyUnlocked[i];
                if (ci < 0 || ci >= legacyIndexChars.Count)
                {
                    logger.LogWarning(string.Format("Legacy character unlocked index {0} is out of bounds", ci));
                    continue;
                }

                var legacyDef = legacyIndexChars[ci];
                // Defs not marked unlockable are skipped, since IsUnlocked would never report
                // them.
                if (!legacyDef.unlockable)
                {
                    logger.LogError(string.Format("Legacy character type '{0}' should not be unlockable...", legacyDef.id));
                    continue;
                }

                // Flags are set directly, so there is no timestamp, no daily flag and no
                // CharacterUnlocked event for restored characters.
                saves[legacyDef].unlocked.value = true;
                saves[legacyDef].mapInteracted.value = true;
                logger.Log(string.Format("restored unlocked legacy character save '{0}'", legacyDef.id));
            }

            // The removal is not flushed here. It reaches disk on a later flush.
            SaveState.DeleteKey(SaveState.kLegacyCharactersUnlocked);
        }

        // ensure default unlocked chars are unlocked
        foreach (var def in Defs.characters.config.defaultUnlocked)
        {
            // Goes through Unlock, so Init dispatches CharacterUnlocked for each default that was
            // still locked.
            if (!IsUnlocked(def))
            {
                Unlock(def);
            }
        }
    }

    public bool IsAllUnlocked()
    {
        // GetNumUnlocked can only count unlockable defs, so it is compared with
        // numTotalUnlockable.
        return GetNumUnlocked() >= Defs.characters.numTotalUnlockable;
    }

    public int GetNumUnlocked()
    {
        int num = 0;
        foreach (var def in Defs.characters.defsList)
        {
            if (!IsUnlocked(def))
                continue;

            num++;
        }

        return num;
    }

    public CharacterDef GetNextScoreLocked()
    {
        // Returns the first character in defsByUnlockScore order that is locked and unlockable by
        // score, or null when none is left.
        foreach (var def in Defs.characters.defsByUnlockScore)
        {
            if (IsUnlocked(def))
                continue;

            if (!def.IsScoreUnlockable())
                continue;

            return def;
        }

        return null;
    }

    public RootSave.CharacterSave GetSave(CharacterDef character)
    {
        // Throws KeyNotFoundException for a def that was not in defsList at Init.
        return saves[character];
    }


    public bool IsUnlocked(CharacterDef character, bool daily = false)
    {
        // A def not marked unlockable reads locked whatever its save says.
        if (daily)
            return character.unlockable && saves[character].dailyUnlocked.value;

        return character.unlockable && saves[character].unlocked.value;
    }


    public void Unlock(CharacterDef character)
    {
        saves[character].Unlock();
        Observers.system.Dispatch(new SystemObserver.CharacterUnlocked() { def = character });
    }

    public bool HasMapInteraction(CharacterDef character, bool daily = false)
    {
        // Unlike IsUnlocked, this ignores the unlockable flag.
        if (daily)
            return saves[character].dailyMapInteracted.value;

        return saves[character].mapInteracted.value;
    }

    public void SetMapInteractionWith(CharacterDef character)
    {
        saves[character].MapInteraction();
        // Dispatches on every call, even when the character was already interacted with.
        Observers.game.Dispatch(new GameObserver.MapCharacterInteraction() { def = character });
    }

    public void ClearDaily()
    {
        foreach (var kv in saves)
        {
            // Only daily flags reset. All-time flags and timestamps stay.
            kv.Value.dailyMapInteracted.value = false;
            kv.Value.dailyUnlocked.value = false;
        }
    }

    // MonoBehaviour
    private void Update()
    {
        // Runs in Update, unlike the card saves' LateUpdate. Changes made by scripts that run
        // later in the frame are passed on the next frame.
        root.Update(kRootPrefs); // update root to disk
    }

    // data
    [System.Serializable]
    public class RootSave : SavePropRoot
    {
        // attributes
        public List<CharacterSave> characters = new List<CharacterSave>();


        // data
        [System.Serializable]
        public class CharacterSave : SavePropStruct // data for individual character
        {
            public StringSaveProp id;

            public BoolSaveProp unlocked;
            public BoolSaveProp dailyUnlocked;
            public IntSaveProp unlockTimestamp;

            public BoolSaveProp mapInteracted;
            public BoolSaveProp dailyMapInteracted;
            public IntSaveProp mapInteractTimestamp;

            public CharacterSave() { }

            public CharacterSave(RootSave root) : base(root)
            {
            }

            internal void Unlock()
            {
                // Only the first unlock stamps the time. Later calls only set the daily flag.
                if (!unlocked.value)
                {
                    unlocked.value = true;
                    unlockTimestamp.value = (int)Helpers.UnixSecondsNow();
                }

                dailyUnlocked.value = true;
            }

            internal void MapInteraction()
            {
                // Same pattern as Unlock: timestamp on the first interaction, daily flag every
                // time.
                if (!mapInteracted.value)
                {
                    mapInteracted.value = true;
                    mapInteractTimestamp.value = (int)Helpers.UnixSecondsNow();
                }

                dailyMapInteracted.value = true;
            }
        }
    }
}
