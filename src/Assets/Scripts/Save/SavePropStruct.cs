// The game's save-prop group (missing from the scripts): a serialized class of save-props, list element of a SavePropRoot.
[System.Serializable]
public class SavePropStruct
{
    public SavePropStruct()
    {
        SavePropRoot.Bind(this, null);
    }

    public SavePropStruct(SavePropRoot root)
    {
        SavePropRoot.Bind(this, root);
    }
}
