/*
 * A bar display with a yellow safe zone, whose width is scaled by difficulty, centred on Value.
 * Red fills cover the rest of the bar, and a marker moves along a spline to IndicatorValue. Both
 * setters redraw immediately. IsIndicatorInYellow reports whether the marker lies inside the zone,
 * widened by the fail buffers.
 */
using BELMEZA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class MarshmallowIndicator : MonoBehaviour
{
    [SerializeField]
    private Image leftRedBar;
    [SerializeField]
    private Image rightRedBar;
    [SerializeField]
    private SplineMovement indicator;
    [SerializeField]
    private ScaledFloat yellowBarWidth;

    [SerializeField]
    private float failBufferLeft;
    [SerializeField]
    private float failBufferRight;

    public float SafeWidth
    {
        get
        {
            return yellowBarWidth.CurrentVal;
        }
    }

    public float Value { get; private set; }
    public float IndicatorValue { get; private set; }

    public bool IsIndicatorInYellow
    {
        get
        {
            // With Value 0.5, a width of 0.2 and both buffers at 0.05, this is true for indicator
            // values from 0.35 to 0.65.
            return IndicatorValue <= Value + (yellowBarWidth.CurrentVal * 0.5f + failBufferRight) && IndicatorValue >= Value - (yellowBarWidth.CurrentVal * 0.5f + failBufferLeft);
        }
    }

    void Awake()
    {
        Value = 0.5f;
        IndicatorValue = 0.5f;
        // Scaling has to happen before SetValue so that the first redraw uses the scaled width.
        yellowBarWidth.UpdateScaling(GameStateManager.Instance.Difficulty);
        SetValue(0.5f);
    }

    public void SetValue(float value)
    {
        Value = value;
        UpdateVisuals();
    }

    public void SetIndicator(float value)
    {
        IndicatorValue = value;
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        // With Value 0.5 and a width of 0.2, each red bar is filled to 0.4.
        leftRedBar.fillAmount = Value - (yellowBarWidth.CurrentVal * 0.5f);
        rightRedBar.fillAmount = 1 - (Value + (yellowBarWidth.CurrentVal * 0.5f));
        indicator.distance = IndicatorValue;
    }
}
