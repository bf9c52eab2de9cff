/*
 * Enemy for the beat-em-up mode, built on BEU_Character. Start spawns a random entry of Models as
 * a child and takes its collider, animator and HitLocation. FixedUpdate collects nearby enemies
 * from the manager's _EnemyOnField list. Update uses them to steer toward the player with
 * alignment and separation, or stops and attacks when within DistanceAttack, and then hands the
 * movement to the base Update. Damage handles stagger, charge-only blocking and death; after death
 * a one-second dissolve runs before the object goes back through BattlePoolingSystem.
 */
using RAIN.Action;
using RAIN.Animation;
using RAIN.Core;
using RAIN.Motion;
using RAIN.Navigation;
using RAIN.Navigation.NavMesh;
using RAIN.Navigation.NavMesh.Wrappers;
using RAIN.Navigation.Targets;
using RAIN.Perception;
using RAIN.Perception.Sensors;
using RAIN.Representation;
using System.Collections.Generic;
using UnityEngine;

public class BEU_Enemy : BEU_Character
{
    // Inspector Variable
    public int DamageValue;
    /// <summary>
    /// DamageValue is applied to the player once per connected attack.
    /// </summary>
    public int Points;

    // Hidden Variable
    private bool _NoGetPoints;
    /// <summary>
    /// A worked attack timing: with AttackTime 2 and AttackConnect 0.5, the timer is set to 2 when
    /// the attack triggers. Damage is checked once the timer drops below 1.5, which is 0.5 seconds
    /// later, and the next attack can start after the timer goes below 0.
    /// </summary>
    public float DistanceAttack;
    public float AttackTime;
    public float AttackConnect;
    public bool StaggerImmune;

    // Private variables
    private Transform HitLocation;
    BEU_Player _ThePlayer;
    public WwiseManager.MinigameFX MonsterAttackSound;
    float _AttackTimer;
    bool _DoneAttack;
    float _timeDead;
    /// <summary>
    /// Set to 1 when staggered. The enemy holds still until it falls below zero.
    /// </summary>
    float StaggerTime;
    public List<GameObject> Models;
    protected GameObject _theModel;

    // Using Flocking Pattern to create fake NavMesh vector

    private List<BEU_Enemy> NearObjects;
    /// <summary>
    /// Weights for the three steering terms: alignment (the player direction plus neighbours'
    /// facing), cohesion (straight toward the player) and separation (away from close neighbours).
    /// Enemies closer than NeighDistance count as neighbours, and those closer than DesiredSeper
    /// push this one away.
    /// </summary>
    public float AlignmentWeight = 1.0f;
    public float CohesionWeight = 1.0f;
    public float SeperationWeight = 1.0f;
    public float NeighDistance = 4f;
    public float DesiredSeper = 3f;
    ParticleSystem[] ParticleSystems;
    Vector3 accel;
    /// <summary>
    /// When set, only hits with damagetype true hurt this enemy. Any other hit makes the player
    /// play a clash animation instead.
    /// </summary>
    public bool ChargeOnly;
    Collider _baseCollider;


    // Properties
    public bool NoGetPoints
    {
        get { return _NoGetPoints; }
        set { _NoGetPoints = value; }
    }
    public BEU_Player ThePlayer
    {
        get { return _ThePlayer; }
        set { _ThePlayer = value; }
    }

    // Use this for initialization
    void Start()
    {
        int NoMesh = CalberixUtility.Random(0, Models.Count);
        _theModel = Instantiate(Models[NoMesh], this.transform.position, this.transform.rotation) as GameObject;
        _theModel.transform.parent = transform;
        _baseCollider = _theModel.GetComponent<Collider>();
        // The spawned model needs a child named "HitLocation". Transform.Find returns null when no
        // such child exists, and the .transform access would then throw.
        HitLocation = _theModel.transform.Find("HitLocation").transform;
        // base.Start runs after the model is parented, so the material and renderer collection
        // includes the model's renderers. The animator it picked up is then replaced with the
        // model's own.
        base.Start();
        ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        _AnimatorController = _theModel.GetComponent<Animator>();
        // BEU_Character.Start calls the base StartObject through the virtual slot, and this class
        // declares its StartObject without override. The enemy-specific reset therefore has to be
        // called explicitly here.
        StartObject();
        NearObjects = new List<BEU_Enemy>();
        accel = new Vector3();
    }

    /// <summary>
    /// Resets attack and death state, turns the collider back on, sets the dissolve amount to 0 and
    /// puts skinned materials back to opaque blending with shadows, which undoes what Damage sets
    /// on death.
    /// </summary>
    public void StartObject()
    {
        base.StartObject();
        _AttackTimer = 0;
        _DoneAttack = true;
        _timeDead = 0;
        _NoGetPoints = false;
        if (_baseCollider)
        {
            _baseCollider.enabled = true;
        }
        if (_theMaterial != null)
        {
            foreach (Material mat in _theMaterial)
            {
                mat.SetFloat("_SliceAmount", 0);
            }
            foreach (SkinnedMeshRenderer renderer in _theRenderer)
            {
                renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                renderer.material.SetInt("_ZWrite", 1);
                renderer.material.DisableKeyword("_ALPHATEST_ON");
                renderer.material.DisableKeyword("_ALPHABLEND_ON");
                renderer.material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                renderer.material.renderQueue = -1;
                renderer.receiveShadows = true;
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
        }
        if (_AnimatorController)
        {
            _AnimatorController.Play("Idle");
        }
    }

    /// <summary>
    /// Rebuilt every physics step from the manager's list; Update then uses it. Dead enemies can
    /// still be listed here, and Update drops them.
    /// </summary>
    void FixedUpdate()
    {
        float dist;
        NearObjects.Clear();

        // Find all nearby object to this prefab by distance and save them in NearObjects list
        for (int i = 0; i < TheManager._EnemyOnField.Count; i++)
        {
            dist = (TheManager._EnemyOnField[i].transform.position - transform.position).magnitude;
            if (dist < NeighDistance && TheManager._EnemyOnField[i] != this)
            {
                NearObjects.Add(TheManager._EnemyOnField[i]);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!Dead)
        {
            // The enemy only acts when less than 3 seconds of stun remain (see Stun's extra 3) and
            // any stagger has expired. Otherwise it idles and any pending attack is cancelled.
            if (Stunned < 3 && StaggerTime < 0)
            {
                int i; float dist;
                Vector3 difference;
                Vector3 goalTarget;
                goalTarget = new Vector3();
                Vector3 avoidance;
                avoidance = new Vector3(0, 0, 0);
                // Starts as the unit direction to the player, and each living neighbour's forward
                // vector is added on top to form the alignment term.
                Vector3 mm = (_ThePlayer.transform.position - transform.position).normalized;


                int count = 0;
                if (NearObjects.Count > 0)
                {
                    // Check whether the elements in Near Objects are dead. If true, than it will be removed from the list
                    for (i = 0; i < NearObjects.Count; i++)
                    {
                        dist = (NearObjects[i].transform.position - transform.position).magnitude;
                        if (NearObjects[i].Dead)
                        {
                            NearObjects.Remove(NearObjects[i]);
                        }
                        else
                        {
                            mm += NearObjects[i].transform.forward;


                            if (dist < DesiredSeper)
                            {
                                // Each close neighbour adds a unit vector scaled by one over its
                                // distance: at distance 1 it adds a full unit, at 2 it adds half.
                                // After averaging, the sum is negated so it points away from the
                                // crowd.
                                avoidance += (NearObjects[i].transform.position - transform.position).normalized / (dist);
                                count++;
                            }
                        }
                    }

                    dist = (goalTarget - this.transform.position).magnitude;

                    avoidance /= count;
                    avoidance *= -1;
                    mm /= NearObjects.Count;
                    avoidance.Normalize();
                }
                mm.Normalize();


                Vector3 goalPosition = _ThePlayer.transform.position;
                goalPosition.y = 0;
                Vector3 posi = transform.position;
                posi.y = 0;

                difference = _ThePlayer.transform.position - transform.position;

                goalTarget = difference;
                goalTarget.Normalize();
                if (difference.magnitude > DistanceAttack)
                {
                    _TheRigidBody.isKinematic = false;
                    accel = mm * AlignmentWeight + goalTarget * CohesionWeight + avoidance * SeperationWeight;
                    // The new steering is added in small steps (ten times deltaTime, about 0.17 at
                    // 60 fps) and then renormalized, so the heading turns gradually instead of
                    // snapping. The base Update then scales it by speed.
                    _movement += accel * Time.deltaTime * 10;
                    _movement.Normalize();
                    _AnimatorController.SetBool("Run", true);
                    _AnimatorController.SetBool("Idle", false);

                }
                else
                {
                    _movement.x = 0;
                    _movement.z = 0;
                    // A kinematic body ignores the velocity written by the base Update, so the
                    // enemy keeps its place while in range.
                    _TheRigidBody.isKinematic = true;
                    _AnimatorController.SetBool("Run", false);
                    _AnimatorController.SetBool("Idle", true);

                    // A new attack needs a living player, an expired cooldown and no active
                    // APRemove.
                    if (!_ThePlayer.Dead && _AttackTimer < 0 && APRemove < 0)
                    {
                        _AnimatorController.SetTrigger("Attack");
                        _AttackTimer = AttackTime;
                        _DoneAttack = false;
                    }

                }

                // Runs once per attack, AttackConnect seconds after the trigger. If the player has
                // left DistanceAttack by then, no damage is dealt, but the attack still counts as
                // done.
                if (_AttackTimer < AttackTime - AttackConnect && !_DoneAttack)
                {
                    if (difference.magnitude < DistanceAttack)
                    {
                        WwiseManager.Instance.PlaySFX(MonsterAttackSound);
                        ThePlayer.Damage(DamageValue, true);
                    }
                    _DoneAttack = true;
                }


                if (_AttackTimer > 0)
                {
                    // While the attack timer is running, the enemy faces the player on the flat
                    // plane (both Y values are zeroed so it does not tilt) and stays in place.
                    difference = goalPosition - posi;
                    transform.rotation = Quaternion.LookRotation(difference);
                    _movement.x = 0;
                    _movement.z = 0;
                }
                _AttackTimer -= Time.deltaTime;
            }
            else
            {
                _movement.x = 0;
                _movement.z = 0;
                _TheRigidBody.isKinematic = true;
                _AnimatorController.SetBool("Run", false);
                _AnimatorController.SetBool("Idle", true);
                _AnimatorController.ResetTrigger("Attack");
                _AttackTimer = 0;
                _DoneAttack = true;
            }
            StaggerTime -= Time.deltaTime;
        }
        else
        {
            // _SliceAmount rises with time since death, reaching 1 after one second, at which
            // point the enemy is removed.
            _timeDead += Time.deltaTime;
            foreach (Material mat in _theMaterial)
            {
                mat.SetFloat("_SliceAmount", _timeDead);
            }
            _movement.x = 0;
            _movement.z = 0;
            if (_timeDead > 1)
            {
                RemoveEnemy();
            }
        }
        base.Update();
    }

    public override void Damage(int dmg, bool damagetype)
    {
        // Hits that do not pass the ChargeOnly check deal no damage. They play the player's clash
        // animation and an impact particle at HitLocation instead.
        if (!ChargeOnly || damagetype)
        {
            if (!StaggerImmune)
            {
                // A stagger cancels the attack in progress and freezes the enemy for 1 second
                // through StaggerTime.
                _AttackTimer = 0;
                _DoneAttack = true;
                _AnimatorController.SetTrigger("Stagger");
                StaggerTime = 1;
            }
            base.Damage(dmg, damagetype);
            TheManager.CreateSlashParticle(HitLocation.position);
        }
        else
        {
            _ThePlayer.ClashAnims();
            TheManager.CreateImpactParticle(HitLocation.position);
        }

        // Checked after every hit, including blocked ones, though only base.Damage sets _Dead. On
        // death the enemy leaves the manager's list so other enemies stop flocking with it, and
        // its materials switch to premultiplied transparency for the dissolve.
        if (_Dead)
        {
            _TheRigidBody.isKinematic = true;
            _baseCollider.enabled = false;
            TheManager.RemoveEnemy(this);
            _AnimatorController.Play("Dead");
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.BEU_MonsterDie);
            foreach (SkinnedMeshRenderer renderer in _theRenderer)
            {
                renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                renderer.material.SetInt("_ZWrite", 0);
                renderer.material.DisableKeyword("_ALPHATEST_ON");
                renderer.material.DisableKeyword("_ALPHABLEND_ON");
                renderer.material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                renderer.material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                renderer.receiveShadows = false;
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            foreach (ParticleSystem partile in ParticleSystems)
            {
                partile.Stop();
            }
        }
    }

    /// <summary>
    /// Clears the status effects still attached, then hands the object to
    /// BattlePoolingSystem.DestroyAPS instead of destroying it directly.
    /// </summary>
    public void RemoveEnemy()
    {
        if (StatusEffectList.Count > 0)
        {
            for (int i = 0; i < StatusEffectList.Count; ++i)
            {
                StatusEffectList[i].RemoveStatus();
            }
            StatusEffectList.Clear();
        }
        BattlePoolingSystem.DestroyAPS(gameObject, true);
    }
}
