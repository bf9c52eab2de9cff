using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marks a spawn point as usable only when the player is far enough away, its cooldown has run out,
/// and the current wave allows it.
/// </summary>
public class BEU_SpawnLocation : MonoBehaviour {

    public float LastSpawnTime;
    public bool ReadyToSpawn;
    public Transform PlayerLocation;
    public List<bool> WaveAvailibility;
    public int usedWave;

    void Start()
    {
        LastSpawnTime = 0f;
        ReadyToSpawn = true;
    }
    void Update()
    {
        // If PlayerLocation is unset, dist stays 0, so the 10-unit test fails and the point never
        // reports ready.
        float dist = 0f;
        if(PlayerLocation)
        {
            dist = (PlayerLocation.position - transform.position).magnitude;
        }

        // LastSpawnTime acts as a countdown: it has to fall below zero before spawning is allowed,
        // and usedWave must be a valid index into WaveAvailibility.
        ReadyToSpawn = dist > 10f && LastSpawnTime < 0.0f && WaveAvailibility[usedWave];
       
        LastSpawnTime -= Time.deltaTime;
    }
}
