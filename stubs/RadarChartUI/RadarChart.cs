// Stand-in for the global-namespace RadarChart UI component (a radar drawn from one 0..1 parameter per
// axis) that src/UI/PhoneRadarChartUI.cs drives with GetParameter/SetParameter. It derives from the XCharts
// stand-in's RadarChart because C# binds the bare name RadarChart in src/UI/FinanceChart.cs (which imports
// XCharts.Runtime) to this global type, and that file calls the XCharts chart members on it.
using System;

public class RadarChart : XCharts.Runtime.RadarChart
{
    /// <summary>One value per axis; grows when a higher axis is set.</summary>
    public float[] parameters = new float[0];

    public float GetParameter(int index) => index >= 0 && index < parameters.Length ? parameters[index] : 0f;

    public void SetParameter(int index, float value)
    {
        if (index < 0) return;
        if (index >= parameters.Length) Array.Resize(ref parameters, index + 1);
        parameters[index] = value;
    }
}
