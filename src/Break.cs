/*
 * Breaks one of several target planes. After 0.3 seconds it hides targetPlain[targetId] and spawns
 * brokenStone at that plane's position with this object's rotation, then destroys the debris two
 * seconds later. targetId must be a valid index into targetPlain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Break : MonoBehaviour
{
    [SerializeField]
    List<Transform> targetPlain;

    [SerializeField]
    GameObject brokenStone;


    public void OnBreakActive(int targetId) {
        // The coroutine runs on this component, so deactivating this object stops it, possibly
        // before the debris is destroyed.
        StartCoroutine(WaitingBreakInActive(targetId));
    }
    IEnumerator WaitingBreakInActive(int targetId)
    {
        yield return new WaitForSeconds(0.3f);
        targetPlain[targetId].gameObject.SetActive(false);
        var objs = Instantiate(brokenStone, targetPlain[targetId].position, transform.rotation);
        yield return new WaitForSeconds(2f);
        Destroy(objs);
    }
}
