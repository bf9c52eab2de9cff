/*
 * Whether a dialogue text phase is plain text or branched text.
 */
using UnityEngine;

public enum DialoguerTextPhaseType {
    Text,
    BranchedText
};
