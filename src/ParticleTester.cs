/*
 * Pressing Space crossfades the Animator to "COMBO". The attack events it receives spawn Prefab at
 * Source and launch it at Target with a "Direction" code. OnAttackEvent and OnLastAttackEvent run
 * the same steps, and DoneAttackEvent returns the Animator to "BATTLESTANCE".
 */
using UnityEngine;

public class ParticleTester : MonoBehaviour
{
    public GameObject Prefab;
    public GameObject Source;
    public GameObject Target;
    private Animator _Animator;
    // Use this for initialization
    void Start()
    {
        _Animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            _Animator.CrossFade("COMBO", 0f);
        }
    }

    void OnAttackEvent(string particleData)
    {
        var direction = 0;
        // particleData is comma-separated, and its second field is parsed as the direction. That
        // field must be an integer, or int.Parse throws FormatException; with a single field,
        // direction stays 0.
        var splits = particleData.Split(',');
        if (splits.Length > 1)
        {
            direction = int.Parse(splits[1]);
        }
        Vector3 particleRot = new Vector3();
        // Codes 1 and 2 come from the world side: the object's local +x (direction 1) or -x
        // (direction 2) is turned into world space, and a positive x gives 1 while a negative x
        // gives 2. Unrotated, direction 1 gives code 1; turned 180 degrees about y, it gives code
        // 2. Codes 0 and 3 pass through, and other values give 0.
        if (direction == 0) { particleRot = new Vector3(0, 0, 0); }
        else if (direction == 1)
        {
            particleRot = transform.TransformDirection(new Vector3(1, 0, 0));
            if (particleRot.x > 0) { particleRot = new Vector3(0, 0, 1); }
            else if (particleRot.x < 0) { particleRot = new Vector3(0, 0, 2); }
        }
        else if (direction == 2)
        {
            particleRot = transform.TransformDirection(new Vector3(-1, 0, 0));
            if (particleRot.x > 0) { particleRot = new Vector3(0, 0, 1); }
            else if (particleRot.x < 0) { particleRot = new Vector3(0, 0, 2); }
        }
        else if (direction == 3) { particleRot = new Vector3(0, 0, 3); }
        var tmp = Instantiate(Prefab);
        tmp.transform.position = Source.transform.position;
        // Awake has already built DataHelper when the prefab is active, and the data must be added
        // before Initiate, which reads it.
        var bp = tmp.GetComponent<BattleParticle>();
        if (bp != null)
        {
            bp.AddData("Direction", Mathf.RoundToInt(particleRot.z));
            bp.Initiate(Source, Target);
        }
    }
    void OnLastAttackEvent(string particleData)
    {
        var direction = 0;
        var splits = particleData.Split(',');
        if (splits.Length > 1)
        {
            direction = int.Parse(splits[1]);
        }
        Vector3 particleRot = new Vector3();
        if (direction == 0) { particleRot = new Vector3(0, 0, 0); }
        else if (direction == 1)
        {
            particleRot = transform.TransformDirection(new Vector3(1, 0, 0));
            if (particleRot.x > 0) { particleRot = new Vector3(0, 0, 1); }
            else if (particleRot.x < 0) { particleRot = new Vector3(0, 0, 2); }
        }
        else if (direction == 2)
        {
            particleRot = transform.TransformDirection(new Vector3(-1, 0, 0));
            if (particleRot.x > 0) { particleRot = new Vector3(0, 0, 1); }
            else if (particleRot.x < 0) { particleRot = new Vector3(0, 0, 2); }
        }
        else if (direction == 3) { particleRot = new Vector3(0, 0, 3); }
        var tmp = Instantiate(Prefab);
        tmp.transform.position = Source.transform.position;
        var bp = tmp.GetComponent<BattleParticle>();
        if (bp != null)
        {
            bp.AddData("Direction", Mathf.RoundToInt(particleRot.z));
            bp.Initiate(Source, Target);
        }
    }

    void DoneAttackEvent()
    {
        _Animator.CrossFade("BATTLESTANCE", 0f);
    }
}
