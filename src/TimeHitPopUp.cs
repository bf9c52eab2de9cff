/*
 * Holds the Animator on which TimedHitController plays its Good, Perfect and Miss states.
 */
using UnityEngine;

public class TimeHitPopUp : MonoBehaviour {

    public Animator TimeHitPop;


}
