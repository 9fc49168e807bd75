// The game's save-prop tree root (missing from the scripts): creates and binds its save-props, saved as JSON in PlayerPrefs when dirty.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

[Serializable]
public abstract class SavePropRoot
{
    public bool dirty { get; set; }

    protected SavePropRoot()
    {
        Bind(this, this);
    }

    public static T Create<T>() where T : SavePropRoot, new()
    {
        return new T();
    }

    public static T CreateFromJson<T>(string json) where T : SavePropRoot, new()
    {
        T root = new T();
        if (!string.IsNullOrEmpty(json))
        {
            JsonUtility.FromJsonOverwrite(json, root);
            Bind(root, root);
        }
        return root;
    }

    public void Update(string prefsKey)
    {
        if (!dirty)
        {
            return;
        }
        SaveState.Save(prefsKey, ToString());
        dirty = false;
    }

    public override string ToString()
    {
        return JsonUtility.ToJson(this);
    }

    // creates the missing save-props, lists and list elements' props of a serialized object and binds them to the root
    internal static void Bind(object target, SavePropRoot root)
    {
        for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                {
                    continue;
                }

                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                if (typeof(SaveProp).IsAssignableFrom(fieldType))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(fieldType);
                        field.SetValue(target, value);
                    }
                    ((SaveProp)value).Bind(root);
                }
                else if (typeof(SavePropStruct).IsAssignableFrom(fieldType))
                {
                    if (value != null)
                    {
                        Bind(value, root);
                    }
                }
                else if (typeof(IList).IsAssignableFrom(fieldType) && fieldType.IsGenericType)
                {
                    Type elementType = fieldType.GetGenericArguments()[0];
                    if (!typeof(SavePropStruct).IsAssignableFrom(elementType) && !typeof(SaveProp).IsAssignableFrom(elementType))
                    {
                        continue;
                    }
                    if (value == null)
                    {
                        value = Activator.CreateInstance(fieldType);
                        field.SetValue(target, value);
                    }
                    foreach (object element in (IList)value)
                    {
                        if (element is SaveProp)
                        {
                            ((SaveProp)element).Bind(root);
                        }
                        else if (element != null)
                        {
                            Bind(element, root);
                        }
                    }
                }
            }
        }
    }
}
