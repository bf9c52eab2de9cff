/*
 * Deactivates its own GameObject TimeKilled seconds after every enable; re-enabling restarts the
 * countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcheryKillSelf : MonoBehaviour
{
    [SerializeField] float TimeKilled;

    private void OnEnable()
    {
        StartCoroutine(KillSelf());
    }

    IEnumerator KillSelf()
    {
        yield return new WaitForSeconds(TimeKilled);
        gameObject.SetActive(false);
    }
}
