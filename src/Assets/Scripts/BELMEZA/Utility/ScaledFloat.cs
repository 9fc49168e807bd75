// The game's own missing class: a tuning value scaled by difficulty (fromVal at 0, toVal at 4, capped at limit).
using System;
using UnityEngine;

namespace BELMEZA.Utility
{
[Serializable]
public class ScaledFloat
{
    public float fromVal;
    public float toVal;
    public float limit;

    private bool scaled;
    private float currentVal;

    public float CurrentVal { get { return scaled ? currentVal : fromVal; } }

    public ScaledFloat()
    {
    }

    public ScaledFloat(float from, float to) : this(from, to, to > from ? float.MaxValue : float.MinValue)
    {
    }

    public ScaledFloat(float from, float to, float limit)
    {
        fromVal = from;
        toVal = to;
        this.limit = limit;
    }

    public void UpdateScaling(float difficulty)
    {
        currentVal = GameStateManager.ScaleDifficulty(fromVal, toVal, difficulty);
        if (toVal > fromVal) currentVal = Mathf.Min(currentVal, limit);
        else if (toVal < fromVal) currentVal = Mathf.Max(currentVal, limit);
        scaled = true;
    }
}
}
