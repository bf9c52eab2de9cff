/*
 * Drives a rigidbody-based camera collider back toward its starting local offset and keeps it
 * looking at targetLook. Moving through the rigidbody's velocity, instead of setting the position
 * directly, lets the physics step move the object.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
[RequireComponent (typeof(Rigidbody))]
public class CameralCollider_Controller : MonoBehaviour {
    public float ColliderSpeed;
    public Transform HelperPreferedDistance;
    
    private Vector3 _preferedDistance;

    [SerializeField]
    private Transform targetLook;

    Rigidbody _theRigidBody;
    	// Use this for initialization
	void Start () {
        // The local position at start is stored as the preferred offset from the parent.
        _preferedDistance = transform.localPosition;
        _theRigidBody = GetComponent<Rigidbody>();
	}

    void Update()
    {
        // The helper is reset to the preferred offset each frame, so its world position shows
        // where the collider should be now that the parent has moved.
        HelperPreferedDistance.localPosition = _preferedDistance;

        Vector3 toTarget = HelperPreferedDistance.position - transform.position;
        if (toTarget.magnitude >0.25f)
        {
            // Velocity grows with the distance. For example, 2 units away with ColliderSpeed 5
            // gives 10 units per second. Within 0.25 units the collider is stopped to avoid
            // jitter.
            _theRigidBody.velocity = toTarget * ColliderSpeed;
        } else
        {
            _theRigidBody.velocity = Vector3.zero;
        }

        
    }

    void LateUpdate ()
    {
        transform.LookAt(targetLook, targetLook.up);
	}
}
