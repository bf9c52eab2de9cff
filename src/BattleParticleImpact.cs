using UnityEngine;

/// <summary>
/// Empty behaviour with no logic; only the unused Start and Update stubs exist.
/// </summary>
public class BattleParticleImpact : MonoBehaviour
{
	// Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
