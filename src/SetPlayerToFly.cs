using UnityEngine;

/// <summary>
/// Marks a fall trigger whose flight may start again while one is under way: FallTrigger then skips its
/// one-fall-at-a-time lock.
/// </summary>
public class SetPlayerToFly : MonoBehaviour
{
}
