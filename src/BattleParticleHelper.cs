using Calberix.core;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// Empty behaviour with no logic; only the unused Start and Update stubs exist.
/// </summary>
public class BattleParticleHelper : MonoBehaviour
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
