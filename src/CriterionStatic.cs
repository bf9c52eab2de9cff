/*
 * Holds one keyed numeric range, given by the Criterion key and the two bounds Fa and Fb, and
 * tests a value against it.
 */
using System;

[Serializable]
public class CriterionStatic
{
    [UnityEngine.Header("Criterion adalah key")]
    public string Criterion;
    [UnityEngine.Header("Fa dan Fb adalah value, gunakan rule IEEE754; Valve said string value is for noob")]
    public double Fa;
    public double Fb;

    public CriterionStatic()
    {
        Criterion = string.Empty;
        Fa = 0d;
        Fb = 0d;
    }

    public bool Compare(double x)
    {
        // Both ends are inclusive: with Fa=1 and Fb=5, x=5 passes and x=5.1 fails. If Fa is
        // greater than Fb, no value passes.
        return Fa <= x && x <= Fb;
    }
    public bool IsZero()
    {
        // True only when both bounds are exactly 0, as the constructor leaves them.
        if(Fa == 0d && Fb == 0d)
        {
            return true;
        }
        return false;
    }
}
