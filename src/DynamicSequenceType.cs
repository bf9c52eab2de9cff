/*
 * Two transition kinds for a dynamic sequence: sample-accurate or normal.
 */
using UnityEngine;


public enum DynamicSequenceType {
    DynamicSequenceType_SampleAccurate,
    DynamicSequenceType_NormalTransition
}
