/*
 * Bounds a 2D point by two independent ConstraintCoord ranges, one per axis, and hands each
 * Vector2 component to its axis's Clamp, ClampVerific or GetRandom. Both constructors fill both
 * axes, so no axis is left at its default.
 */
using UnityEngine;
[System.Serializable]
public struct ConstraintCoord2D
{
    public ConstraintCoord xAxis;
    public ConstraintCoord yAxis;

    public ConstraintCoord2D(float xMin, float xMax, float yMin, float yMax)
    {
        xAxis = new ConstraintCoord(xMin, xMax);
        yAxis = new ConstraintCoord(yMin, yMax);
    }
    public ConstraintCoord2D(ConstraintCoord xAxis, ConstraintCoord yAxis)
    {
        this.xAxis = xAxis;
        this.yAxis = yAxis;
    }

    public Vector2 Clamp(Vector2 position)
    {
        position.x = xAxis.Clamp(position.x);
        position.y = yAxis.Clamp(position.y);
        return position;
    }
    /// <summary>
    /// Vector2 is a struct passed by value, so the ref calls change only this local copy. The
    /// caller's vector stays untouched and the result must be used from the return value.
    /// </summary>
    public Vector2 ClampVerific(Vector2 position)
    {
        xAxis.ClampVerific(ref position.x);
        yAxis.ClampVerific(ref position.y);
        return position;
    }
    /// <summary>
    /// Unlike the overload above, this one writes straight into the caller's variable through ref.
    /// </summary>
    public void ClampVerific(ref Vector2 position)
    {
        xAxis.ClampVerific(ref position.x);
        yAxis.ClampVerific(ref position.y);
    }

    public Vector2 GetRandom() => new Vector2(xAxis.GetRandom(), yAxis.GetRandom());
}
