using System;

/// <summary>
/// The speed at which one kind of gauge fills.
/// </summary>
[Serializable]
public class GaugeData
{
    public GaugeType Type;
    public int Value;

    public GaugeData()
    {
    }

    public GaugeData(GaugeType type, int value)
    {
        Type = type;
        Value = value;
    }
}
