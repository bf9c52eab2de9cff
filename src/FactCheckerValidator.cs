/*
 * Serializable rule for FactChecker: when every Criterion entry passes, the children take
 * SetActiveIfSuccess.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FactCheckerValidator
{
    public CriterionStatic[] Criterion;
    public bool SetActiveIfSuccess = true;
}
