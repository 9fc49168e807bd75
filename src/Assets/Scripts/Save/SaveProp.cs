// The game's save-prop values (missing from the scripts): a serialized value that marks its SavePropRoot dirty when set.
using UnityEngine;

[System.Serializable]
public abstract class SaveProp
{
    [System.NonSerialized]
    private SavePropRoot root;

    internal void Bind(SavePropRoot root)
    {
        this.root = root;
    }

    protected void SetDirty()
    {
        if (root != null)
        {
            root.dirty = true;
        }
    }
}

[System.Serializable]
public class IntSaveProp : SaveProp
{
    [SerializeField]
    private int _value;

    public int value
    {
        get { return _value; }
        set { _value = value; SetDirty(); }
    }

    public void Increment()
    {
        value++;
    }
}

[System.Serializable]
public class BoolSaveProp : SaveProp
{
    [SerializeField]
    private bool _value;

    public bool value
    {
        get { return _value; }
        set { _value = value; SetDirty(); }
    }
}

[System.Serializable]
public class StringSaveProp : SaveProp
{
    [SerializeField]
    private string _value = "";

    public string value
    {
        get { return _value; }
        set { _value = value; SetDirty(); }
    }
}
