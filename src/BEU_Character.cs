/*
 * Base character for the beat-em-up mode. It keeps health, the death flag and timed status values,
 * and drives a Rigidbody from a movement direction. Subclasses set _movement each frame and then
 * call Update, which applies the current speed, turns the character toward its motion and writes
 * the velocity. Stunned, Slowed and APRemove are countdowns in seconds that Update decrements; any
 * value below zero means the effect is over. Once dead, every queued BEU_RemoveStatusEffect is
 * removed and the list is cleared.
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

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class BEU_Character : MonoBehaviour
{
    // Inspector variables
    public float MovementSpeed;
    public int MaxHealth;

    // Private variables
    protected Material[] _theMaterial;
    protected SkinnedMeshRenderer[] _theRenderer;
    protected bool _Dead;
    public BEU_Manager TheManager;
    protected int _Health;

    protected Animator _AnimatorController;
    protected Rigidbody _TheRigidBody;
    /// <summary>
    /// The effective speed. It equals MovementSpeed, or half of it while the slow is active.
    /// </summary>
    protected float ChangedMovementSpeed;

    protected Vector3 _movement;

    /// <summary>
    /// These three timers start at 0 and drop by Time.deltaTime each frame while the character is
    /// alive.
    /// </summary>
    protected float Stunned = 0;

    protected float APRemove = 0;

    protected float Slowed = 0;

    /// <summary>
    /// Remembers whether the slow is currently applied, so speed and the RunMultiplier animator
    /// value only change when the slow starts or ends, not every frame.
    /// </summary>
    private bool _ConditionSlowed = false;

    [HideInInspector]
    public List<BEU_RemoveStatusEffect> StatusEffectList;

    // Properties

    // Getter for knowing is the character still alive or not
    public bool Dead { get { return _Dead; } }


    // Return the current Health of the character
    public int Health
    {
        get { return _Health; }
        set { _Health = value; }
    }

    protected void Start()
    {
        _AnimatorController = GetComponent<Animator>();
        _TheRigidBody = GetComponent<Rigidbody>();
        _movement = new Vector3();
        StatusEffectList = new List<BEU_RemoveStatusEffect>();
        List<SkinnedMeshRenderer> renderList = new List<SkinnedMeshRenderer>();
        List<MeshRenderer> mrenderList = new List<MeshRenderer>();
        // GetComponentsInChildren includes this object's own Transform. Materials are therefore
        // collected from skinned and plain mesh renderers on the root and on every descendant,
        // while _theRenderer keeps only the skinned ones.
        foreach (Transform child in GetComponentsInChildren<Transform>())
        {
            SkinnedMeshRenderer rend = child.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (rend != null)
            {
                renderList.Add(rend);
            }
            MeshRenderer mrend = child.gameObject.GetComponent<MeshRenderer>();
            if (mrend != null)
            {
                mrenderList.Add(mrend);
            }
        }
        List<Material> theMat = new List<Material>();
        for (int i = 0; i < renderList.Count; ++i)
        {
            theMat.AddRange(renderList[i].materials);
        }
        for (int i = 0; i < mrenderList.Count; ++i)
        {
            theMat.AddRange(mrenderList[i].materials);
        }
        _theMaterial = theMat.ToArray(); ;
        _theRenderer = renderList.ToArray();
        _Dead = false;
        _Health = MaxHealth;
        // Called through the virtual slot. A subclass method that hides StartObject without
        // override does not run from here.
        StartObject();
        Stunned = 0;
        APRemove = 0;
        Slowed = 0;
    }

    public virtual void StartObject()
    {
        _Dead = false;
        _Health = MaxHealth;
        ChangedMovementSpeed = MovementSpeed;
    }

    protected void Update()
    {
        if (!_Dead)
        {
            // A Slowed value of exactly 0 counts as slowed. For example, with MovementSpeed 6,
            // Slow(2) gives a speed of 3 and RunMultiplier 0.5 until about two seconds of frames
            // pass and Slowed goes negative; then 6 and 1 are restored.
            if (Slowed < 0 && _ConditionSlowed)
            {
                ChangedMovementSpeed = MovementSpeed;
                _AnimatorController.SetFloat("RunMultiplier", 1);
                _ConditionSlowed = false;
            }
            else if (Slowed >= 0 && !_ConditionSlowed)
            {
                _ConditionSlowed = true;
                ChangedMovementSpeed = MovementSpeed * 0.5f;
                _AnimatorController.SetFloat("RunMultiplier", 0.5f);
            }
            // Only the horizontal part is scaled by speed. Rotation is skipped for near-zero
            // movement so LookRotation never gets a zero vector, and each frame it turns 30% of
            // the way toward the heading.
            _movement.y = 0;
            _movement *= ChangedMovementSpeed;
            if (_movement.magnitude > 0.1f)
            {
                Quaternion q = Quaternion.LookRotation(_movement);
                transform.rotation = Quaternion.Lerp(transform.rotation, q, 0.3f);
            }
            // Keeps the Rigidbody's current downward velocity so gravity still works, but clamps
            // any upward component to 0. Y is cleared afterwards so the next frame starts from a
            // purely horizontal direction.
            _movement.y = _TheRigidBody.velocity.y;
            if (_movement.y > 0)
            {
                _movement.y = 0;
            }
            _TheRigidBody.velocity = _movement;
            _movement.y = 0;
            Slowed -= Time.deltaTime;
            Stunned -= Time.deltaTime;
            APRemove -= Time.deltaTime;
        }
        else
        {
            // While dead, each pending status effect gets RemoveStatus and the list is emptied, so
            // nothing lingers on a dead character.
            if (StatusEffectList.Count > 0)
            {
                for (int i = 0; i < StatusEffectList.Count; ++i)
                {
                    StatusEffectList[i].RemoveStatus();
                }
                StatusEffectList.Clear();
            }
        }
    }

    // Updated by Health Item
    public void AddHealth(int addedHealth)
    {
        _Health += addedHealth;
        // Health is capped at MaxHealth. The added amount itself is not checked.
        if (_Health > MaxHealth)
        {
            _Health = MaxHealth;
        }
    }

    // Deduct Health Point by dmg. If HP become <= 0, player is dead
    public virtual void Damage(int dmg, bool damagetype)
    {

        // Health can go below zero. _Dead is set here but only cleared again by StartObject.
        _Health -= dmg;
        if (_Health <= 0)
        {
            _Dead = true;
        }

    }

    public void APRemoval(float value)
    {
        APRemove = value;
    }

    public void Stun(float value)
    {
        // A new stun is accepted only once the previous one has fully run out, and 3 seconds are
        // added on top. For example, Stun(2) sets Stunned to 5. BEU_Enemy stays idle while Stunned
        // is 3 or more, so it is frozen for about 2 seconds, and further stuns are ignored for the
        // 3 seconds after that.
        if (Stunned < 0)
        {
            Stunned = value + 3;
        }
    }

    public void Slow(float value)
    {
        // Replaces the remaining slow time instead of adding to it.
        Slowed = value;
    }
}
