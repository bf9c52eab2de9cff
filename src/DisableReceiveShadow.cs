/*
 * Turns off shadow receiving on the first child MeshRenderer. It checks one frame after Start and,
 * if none is found yet, starts a new coroutine that checks again the next frame.
 */
using UnityEngine;
using System.Collections;

public class DisableReceiveShadow : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Disable());
    }

    private IEnumerator Disable()
    {
        yield return null;

        var mr = this.GetComponentInChildren<MeshRenderer>();
        if(mr == null)
        {
            StartCoroutine(this.Disable());
        }
        else
        {
            mr.receiveShadows = false;
        }
    }
}
