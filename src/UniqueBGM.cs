/*
 * Serializable rule that selects BGM when the fact named Criterion lies between Fa and Fb
 * inclusive, as SubArea.GetBGM checks; defaults are NONE and an empty criterion.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UniqueBGM
{
    public WwiseManager.BGM BGM;
    public string Criterion;
    public double Fa;
    public double Fb;

    public UniqueBGM()
    {
        BGM = WwiseManager.BGM.NONE;
        Criterion = string.Empty;
        Fa = 0;
        Fb = 0;
    }
}
