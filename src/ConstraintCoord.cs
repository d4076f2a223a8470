using System;
using UnityEngine;

/// <summary>
/// A range from min to max on one axis.
/// </summary>
[Serializable]
public struct ConstraintCoord
{
    public float min;
    public float max;

    public ConstraintCoord(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float Clamp(float value) => Mathf.Clamp(value, min, max);

    /// <summary>
    /// Clamps the value in place; true if it was inside already.
    /// </summary>
    public bool ClampVerific(ref float value)
    {
        if (value >= min && value <= max)
            return true;
        value = Clamp(value);
        return false;
    }

    public float GetRandom() => UnityEngine.Random.Range(min, max);
}
