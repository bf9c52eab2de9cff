using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches a battler's trail effects on and off with its other particles
/// (Battler.SetActiveParticle); the trails are the listed objects.
/// </summary>
public class ParticleTrailDisable : MonoBehaviour
{
    public List<GameObject> Trails = new List<GameObject>();

    public void SetActiveParticle(bool active)
    {
        for (int i = 0; i < Trails.Count; i++)
        {
            if (Trails[i] != null)
            {
                Trails[i].SetActive(active);
            }
        }
    }
}
