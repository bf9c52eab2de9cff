/*
 * Phase lists for archery and fishing. They differ only at 4, where fishing has ONMASH in place of
 * ONDAMAGED, so the other phases share numbers.
 */
using UnityEngine;

public enum PhasesArchery {
    START,
    ONTURN,
    ONATTACK,
    ONNORMAL,
    ONDAMAGED,
    ONGAMEOVER
}

public enum PhasesFishing {
    START,
    ONTURN,
    ONATTACK,
    ONNORMAL,
    ONMASH,
    ONGAMEOVER
}
