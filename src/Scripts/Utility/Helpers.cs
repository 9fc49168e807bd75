// The game's own missing class: parsing, time, weighted-random and Unity helpers shared by the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Helpers
{
    public delegate float GetItemWeight<T>(T item);

    public static readonly Vector3 Vec3Zero = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 vec3Half = new Vector3(0.5f, 0.5f, 0f);

    // enum value by name; an empty cell gives the default (0) value
    public static T ParseEnum<T>(string value)
    {
        if (string.IsNullOrEmpty(value) || value.Trim().Length == 0) return default(T);
        return (T)Enum.Parse(typeof(T), value.Trim());
    }

    // "true"/"false" in any case, or "1"/"0"; empty is false
    public static bool ParseBool(string value)
    {
        if (string.IsNullOrEmpty(value)) return false;
        value = value.Trim();
        return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    // empty is 0
    public static int ParseInt(string value)
    {
        if (string.IsNullOrEmpty(value) || value.Trim().Length == 0) return 0;
        return int.Parse(value.Trim(), CultureInfo.InvariantCulture);
    }

    // hex colour "RRGGBB" or "RRGGBBAA", with or without a leading '#'
    public static Color ToColor(string value)
    {
        string hex = value.Trim().TrimStart('#');
        uint rgba = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        if (hex.Length == 6) rgba = (rgba << 8) | 0xFF;
        return new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
    }

    public static long UnixSecondsNow()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    // an item drawn by weight; default (null) if no weight is above 0
    public static T GetWeightedRandom<T>(List<T> items, GetItemWeight<T> getWeight)
    {
        int index = PickWeightedIndex(items, getWeight, UnityEngine.Random.value);
        return index >= 0 ? items[index] : default(T);
    }

    // weighted random order: each place is drawn by weight from the items left; weight 0 items come last, in their order
    public static void WeightedShuffle<T>(List<T> items, GetItemWeight<T> getWeight)
    {
        WeightedShuffle(items, getWeight, () => UnityEngine.Random.value);
    }

    public static void WeightedShuffle<T>(List<T> items, GetItemWeight<T> getWeight, System.Random random)
    {
        WeightedShuffle(items, getWeight, () => (float)random.NextDouble());
    }

    static void WeightedShuffle<T>(List<T> items, GetItemWeight<T> getWeight, Func<float> random01)
    {
        var left = new List<T>(items);
        items.Clear();
        while (left.Count > 0)
        {
            int index = Mathf.Max(PickWeightedIndex(left, getWeight, random01()), 0);
            items.Add(left[index]);
            left.RemoveAt(index);
        }
    }

    // index drawn by weight with r in [0, 1]; -1 if no weight is above 0
    static int PickWeightedIndex<T>(List<T> items, GetItemWeight<T> getWeight, float r)
    {
        float total = 0f;
        foreach (var item in items) total += Mathf.Max(getWeight(item), 0f);
        if (total <= 0f) return -1;

        float pick = r * total;
        int last = 0;
        for (int i = 0; i < items.Count; i++)
        {
            float weight = getWeight(items[i]);
            if (weight <= 0f) continue;
            last = i;
            if (pick < weight) return i;
            pick -= weight;
        }
        return last;
    }

    public static void RemoveAllChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    public static void MergeInto(Dictionary<string, object> target, Dictionary<string, object> source, bool overwrite)
    {
        foreach (var pair in source)
        {
            if (overwrite || !target.ContainsKey(pair.Key)) target[pair.Key] = pair.Value;
        }
    }

    public static void ClearMemory()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
