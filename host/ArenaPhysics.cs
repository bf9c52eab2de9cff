// The physics engine's part for the bodies under this object: each fixed step it moves every active, non-kinematic
// Rigidbody by its velocity (no gravity, no collisions). The engine's physics step sends the contacts.
using UnityEngine;

public class ArenaPhysics : MonoBehaviour
{
    void FixedUpdate()
    {
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
        {
            if (!body.isKinematic)
                body.position += body.velocity * Time.fixedDeltaTime;
        }
    }
}
