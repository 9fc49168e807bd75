// The game's old-save check (missing from the scripts): a pre-versioned save is recognised by the legacy keys it wrote.
public static class SaveDataConverter
{
    public static bool CheckForOldSaveData()
    {
        return SaveState.HasKey(SaveState.kLegacyCharactersUnlocked) || SaveState.HasKey(SaveState.kLegacyCharactersInteractedWith);
    }
}
