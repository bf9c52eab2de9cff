using UnityEngine;

/// <summary>
/// A component of the Mamora tentacle's prefab; MamoraTentacleBattler looks it up when it starts.
/// Nothing in the project calls members of it.
/// </summary>
public class AnimatorChanger : MonoBehaviour
{
}
