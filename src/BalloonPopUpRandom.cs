/*
 * Shows each dialog ID in ListDialogID once, in random order, on the child RandomBalloon
 * components, one every PopUpTime seconds. OnEnable gathers the balloons and rebuilds the pool of
 * unused dialog indices. StartPop only runs the sequence when there are at least as many balloons
 * as dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BalloonPopUpRandom : MonoBehaviour
{
    public Transform ParentAfterActivated;
    public string[] ListDialogID;
    public float PopUpTime;
    public Vector2 Min;
    public Vector2 Max;

    RandomBalloon[] _Balloons;
    List<int> _UnactivatedDialog;
    void OnEnable()
    {
        _Balloons = CalberixUtility.GetComponentsInChildren<RandomBalloon>(gameObject);
        // Pool of indices into ListDialogID that have not been shown yet; it is refilled on every
        // enable.
        _UnactivatedDialog = new List<int>();

        for( int i = 0; i < ListDialogID.Length; i++ )
            _UnactivatedDialog.Add(i);
    }

    void StartPop()
    {
        // Balloon index i goes up to ListDialogID.Length - 1, so this check keeps _Balloons[i] in
        // range.
        if( ListDialogID.Length <= _Balloons.Length )
            StartCoroutine( PopUpEnumerate() );
    }

    IEnumerator PopUpEnumerate()
    {
        for( int i = 0; _UnactivatedDialog.Count > 0; i++ )
        {
            int nextDialogIndex = _UnactivatedDialog[ CalberixUtility.Random( 0, _UnactivatedDialog.Count ) ];
            _Balloons[i].Activate( ListDialogID[ nextDialogIndex ], Min, Max );
            
            if( ParentAfterActivated )
                _Balloons[i].transform.SetParent( ParentAfterActivated.transform, true );

            // The pool holds index values, so removing by value drops the chosen dialog; the loop
            // ends once every dialog has been shown.
            _UnactivatedDialog.Remove( nextDialogIndex );
            yield return new WaitForSeconds( PopUpTime );
        }
    }
}
