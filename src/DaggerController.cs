/*
 * Flies a dagger toward a target object every frame, facing it as it moves. MoveTowardsObj sets
 * the target and, 0.3 seconds later, puts the dagger back at currPosition and deactivates it so it
 * is ready to be thrown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DaggerController : MonoBehaviour {
    [SerializeField]
    GameObject obj;
    [SerializeField]
    List<GameObject> objs;
    [SerializeField]
    private Transform currPosition;
    [SerializeField]
    float speed;

    bool daggerFinished = false;

  public void MoveTowardsObj(GameObject _obj)
    {
        // Until this is called, Update chases whatever obj was assigned in the Inspector, so obj
        // has to be set before the dagger is active.
        obj = _obj;
        StartCoroutine(DaggerInactivated());
    }

    IEnumerator DaggerInactivated() {
        yield return new WaitForSeconds(0.3f);
        transform.position = currPosition.position;
        this.gameObject.SetActive(false);
    }

        // Update is called once per frame
    void Update () {
        transform.LookAt(obj.transform.position);
        // MoveTowards never overshoots the target. For example, speed 20 at 60 fps moves about
        // 0.33 units per frame and then stops on the target.
        transform.position = Vector3.MoveTowards (transform.position, obj.transform.position, speed *Time.deltaTime);
    }
}
