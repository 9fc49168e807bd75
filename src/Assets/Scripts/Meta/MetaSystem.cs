/*
 * Loads the inventory, then compares the stored save version with the current one. On a mismatch
 * it checks for older save data and logs the result to analytics. It sets starting values only
 * when no old data exists and the stored version is 0, then saves.
 */
using System.Collections.Generic;

public class MetaSystem {
    private const string kSaveKey = "MetaSystemSaveVersion";
    private const int currentSaveVersion = 1;
    private const int startingTokens = 3;

    public static void Load()
    {
        Inventory.Load();
        int saveVersion = SaveState.GetInt(kSaveKey, 0);
        if (saveVersion != currentSaveVersion)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            if (SaveDataConverter.CheckForOldSaveData())
            {
                dict.Add("success", true);
            }
            else
            {
                dict.Add("success", false);
                if (saveVersion == 0)
                {
                    SetFirstTimeValues();
                }
            }
            Analytics.LogEvent(Constants.Analytics.kEvCheckForOldSave, dict);
            // Saving writes currentSaveVersion, so this block runs only once per version change.
            Save();
        }
    }

    public static void Save(bool _forceSave = false)
    {
        Inventory.Save();
        SaveState.Save(kSaveKey, currentSaveVersion);
        if(_forceSave)
            SaveState.Flush();
    }

    private static void SetFirstTimeValues()
    {
        Inventory.Currencies.Set(Inventory.CurrencyTypes.Tokens, startingTokens);
        SaveState.Save("pledgedCharacter", 0);
        Save();
    }
}
