/*
 * Drives footstep effects for a character. FootPrint, given "Left" or "Right", moves that foot's
 * particle system to the foot and plays it, then plays the current terrain's footstep sound on the
 * foot object. The feet are found by name anywhere under the transform, and the search is retried
 * whenever either foot is missing. ChangeTerrain picks the sound and ChangeTerrainPos supplies a
 * ground height. TransformExtensions.Search does the depth-first lookup by name.
 */
using UnityEngine;
using Calberix.core;

public class StepListener : MonoBehaviour
{
    private TerrainType _CurrentTerrain;
    private GameObject _TerrainPos;
    private GameObject _LeftFoot;
    private GameObject _RightFoot;
    private ParticleSystem pLeftFoot;
    private ParticleSystem pRightFoot;
    public bool SoundActive = true;
    /// <summary>
    /// Desert footstep until ChangeTerrain is first called.
    /// </summary>
    private WwiseManager.WorldFX _CurrentStepSound = WwiseManager.WorldFX.Footstep_Dessert;

    void Start()
    {
        SearchFoot();
    }

    public void ChangeTerrain(TerrainType newTerrainType)
    {
        // Terrain types not listed here leave the previous sound in place.
        if(newTerrainType == TerrainType.Rock)
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Rock;
        else if(newTerrainType == TerrainType.Sand)
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Dessert;
        else if((newTerrainType == TerrainType.Dringrs_Keep))
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Dringrs_Keep;
        else if(newTerrainType == TerrainType.Water)
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Water;
        else if(newTerrainType == TerrainType.Snow)
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Snow;
        else if(newTerrainType == TerrainType.Swamp)
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Swamp;
        else if(newTerrainType == TerrainType.Wood)
            _CurrentStepSound = WwiseManager.WorldFX.Footstep_Wood;
    }

    public void ChangeTerrainPos(GameObject terrainPos)
    {
        // A null argument keeps the previous terrain reference rather than clearing it.
        if(terrainPos != null)
            _TerrainPos = terrainPos;
    }

    public void SetupParticle(ParticleSystem[] Particle)
    {
        if(Particle.Length > 0)
        {
            // Index 0 is taken as the left foot and index 1 as the right.
            pLeftFoot = Particle[0];
            pRightFoot = Particle[1];
        }
    }

    public void SearchFoot()
    {
        // Each foot keeps its old reference when the search finds nothing.
        Transform _foot = transform.Search("L_FEET_HLP");
        if(_foot != null)
            _LeftFoot = _foot.gameObject;

        _foot = transform.Search("R_FEET_HLP");
        if(_foot != null)
            _RightFoot = _foot.gameObject;
    }

    public void FootStep(string type)
    {
    }

    public void FootPrint(string side)
    {
        // Does nothing while the component or its object is inactive.
        if(isActiveAndEnabled)
        {
            // Unity's destroyed-object check also makes this re-run the search when a foot object
            // was destroyed.
            if(_LeftFoot == false || _RightFoot == false)
                SearchFoot();
            if(CalberixUtility.CompareString(side,"Left") && _LeftFoot != null)
            {
                Vector3 particlePos;
                // With a terrain reference, the particle sits at the foot's x and z but at the
                // terrain's height. For example, a foot at (2, 0.3, 5) with terrain at y 0 gives
                // (2, 0, 5).
                if(_TerrainPos != null)
                    particlePos = new Vector3(_LeftFoot.transform.position.x, _TerrainPos.transform.position.y, _LeftFoot.transform.position.z);
                else
                    particlePos = _LeftFoot.transform.position;

                if(pLeftFoot != null)
                {
                    pLeftFoot.transform.position = particlePos;
                    pLeftFoot.Play();
                }
            }
            else if (CalberixUtility.CompareString(side,"Right") && _RightFoot != null)
            {
                Vector3 particlePos;
                if(_TerrainPos != null)
                    particlePos = new Vector3(_RightFoot.transform.position.x, _TerrainPos.transform.position.y, _RightFoot.transform.position.z);
                else
                    particlePos = _RightFoot.transform.position;

                if(pRightFoot != null)
                {
                    pRightFoot.transform.position = particlePos;
                    pRightFoot.Play();
                }
            }

            if(SoundActive)
            {
                // Sound uses the same side test, so it plays even when that foot has no particle
                // system.
                if(CalberixUtility.CompareString(side,"Left") && _LeftFoot != null)
                {
                    WwiseManager.Instance.PlaySFX(_CurrentStepSound, _LeftFoot.gameObject);
                }
                else if (CalberixUtility.CompareString(side,"Right") && _RightFoot != null)
                {
                    WwiseManager.Instance.PlaySFX(_CurrentStepSound, _RightFoot.gameObject);
                }
            }                
        }
    }

    public void Swing()
    {
		WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Aria_Attack);
    }
}

public static class TransformExtensions
{
    public static Transform Search(this Transform target, string name)
    {
        // Pre-order depth-first: the target itself is checked first, then each child subtree in
        // order. The first match in that order wins, and null means no match.
        if(target.name == name) return target;
        for(int i = 0; i < target.childCount; ++i)
        {
            var result = Search(target.GetChild(i), name);
            if(result != null) return result;
        }
        return null;
    }
}
