/*
 * Moves the world-map avatar on the 2D physics plane from two sets of analogue axes, turns it
 * toward its movement and drives the Speed animator parameter. In Normal state, Confirm or a left
 * click raises EnterTrigger and Menu opens the in-game menu; in Transition state, input is ignored
 * and the animation eases to a stop. The physics bodies are added on enable and removed on
 * disable.
 */
using Calberix.GameSettings;
using Rewired;
using UnityEngine;

/// <summary>
/// 目前只是 xTileMap 上的 WorldMapPlayerController 的复制版本
/// 
/// 区别是，没有 area 切换，不处理 sequence 的 PlayerState 切换，也不处理 中间结点（ intermediateGameObject ）
/// 
/// </summary>
public class WorldMapPlayerController : MonoBehaviour
{
    public enum WorldMapPlayerControllerState
    {
        Normal,
        Transition,
    }

    public WorldMapPlayerControllerState controllerState;

    public float moveSpeed = 1.5f;
    private float _blendAnimTime;
    private float turnSmoothing = 15f;

    private Vector3 _targetMovement;

    private Rigidbody2D _rigidBody2d;
    private CircleCollider2D _circleCollider2d;
    private Animator _anim;
    private GameObject _collider3dObject;

    private void OnEnable()
    {
        // Awake runs before the first OnEnable and picks up an existing body; only when there is
        // none are the 2D body, the circle collider and a child with a 3D body and capsule
        // created.
        if (_rigidBody2d == null)
        {
            _rigidBody2d = gameObject.AddComponent<Rigidbody2D>();
            _rigidBody2d.gravityScale = 0;
            _rigidBody2d.freezeRotation = true;

            _circleCollider2d = gameObject.AddComponent<CircleCollider2D>();
            _circleCollider2d.radius = 0.4f;

            _collider3dObject = new GameObject("Collider3d");
            _collider3dObject.transform.parent = transform;
            _collider3dObject.transform.localPosition = Vector3.zero;
            _collider3dObject.transform.localRotation = Quaternion.identity;
            // The child carries this tag and a Y-axis capsule 1.7 high centred at 0.85, so the
            // capsule spans from the pivot up to 1.7.
            _collider3dObject.tag = "PartyLeader";

            var rigidbody3d = _collider3dObject.AddComponent<Rigidbody>();
            rigidbody3d.useGravity = false;
            rigidbody3d.freezeRotation = true;

            var capsuleCollider3d = _collider3dObject.AddComponent<CapsuleCollider>();
            capsuleCollider3d.center = new Vector3(0, 0.85f, 0);
            capsuleCollider3d.radius = 0.4f;
            capsuleCollider3d.height = 1.7f;
            capsuleCollider3d.direction = 1;
        }
    }

    private void OnDisable()
    {
        // All three are destroyed together, so once destruction completes the next OnEnable finds
        // _rigidBody2d null and builds them again.
        if (_rigidBody2d != null && _circleCollider2d != null && _collider3dObject != null)
        {
            Destroy(_rigidBody2d);
            Destroy(_circleCollider2d);
            Destroy(_collider3dObject);
        }
    }

    private void Awake()
    {
        _anim = GetComponent<Animator>();
        _rigidBody2d = GetComponent<Rigidbody2D>();
        _circleCollider2d = GetComponent<CircleCollider2D>();

        controllerState = WorldMapPlayerControllerState.Normal;
    }

    private void FixedUpdate()
    {
        if (controllerState == WorldMapPlayerControllerState.Normal)
        {
            float horizontal = GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal");
            float vertical = GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical");

            float horizontalAlt = GameSettingHandler.Instance.ControlPlayer.GetAxis("AltHorizontal");
            float verticalAlt = GameSettingHandler.Instance.ControlPlayer.GetAxis("AltVertical");

            // Each axis takes whichever input has the larger magnitude; for example, Horizontal
            // 0.3 and AltHorizontal -0.8 give -0.8.
            var h = (Mathf.Abs(horizontal) > Mathf.Abs(horizontalAlt)) ? horizontal : horizontalAlt;
            var v = (Mathf.Abs(vertical) > Mathf.Abs(verticalAlt)) ? vertical : verticalAlt;

            _blendAnimTime = Mathf.Clamp01(new Vector2(h, v).magnitude);

            Move(h, v);
        }
        else
        {
            // Damped over 0.15 seconds so the walk blends down instead of snapping to idle.
            _anim.SetFloat("Speed", 0, 0.15f, Time.deltaTime);
        }
    }

    void Update()
    {
        if (controllerState == WorldMapPlayerControllerState.Normal)
        {
            if (!GlobalGameStatus.Instance.IsStateNormal())
            {
                return;
            }

            // && binds before ||, so a click counts only when MouseSupport is on, while Confirm
            // always counts.
            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") ||
                GameSetting.MouseSupport && Input.GetMouseButtonDown(0))
            {
                ActivatePortal();
            }

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu"))
            {
                EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
            }
        }
    }

    private void Move(float horizontal, float vertical)
    {
        // Movement lies in the x-y plane to match the 2D rigidbody; clamping keeps diagonals at
        // unit length, so (1,1) becomes about (0.71,0.71).
        _targetMovement.Set(horizontal, vertical, 0f);
        _targetMovement = Vector3.ClampMagnitude(_targetMovement, 1f);

        if (horizontal != 0f || vertical != 0f)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so moveSpeed is in units
            // per second.
            _rigidBody2d.MovePosition(transform.position + _targetMovement * moveSpeed * Time.deltaTime);
            Rotate(_targetMovement);
            _anim.SetFloat("Speed", _blendAnimTime * moveSpeed);
        }
        else
        {
            _anim.SetFloat("Speed", 0);
        }
    }

    private void ActivatePortal()
    {
        EventManager.Instance.TriggerEvent(new EnterTrigger());
    }

    private void Rotate(Vector3 direction)
    {
        // 这里需要的是将 z轴 转到角色正前方
        direction = transform.InverseTransformDirection(direction);
        // Atan2 gives the signed yaw error in radians, which is scaled by turnSmoothing and
        // applied as degrees. For example, a 90 degree error gives about 1.57 × 15 ≈ 23.6 degrees
        // this step, and less as the avatar lines up.
        float angle = Mathf.Atan2(direction.x, direction.z);
        transform.Rotate(0, angle * turnSmoothing, 0);
    }

    /// <summary>
    /// dir receives the destination's position, not a direction, or zero when dest is null.
    /// </summary>
    private void GetPointPath(out Vector3 dir, GameObject dest)
    {
        dir = Vector3.zero;

        if (dest != null)
        {
            dir = dest.transform.position;
        }
    }

    /// <summary>
    /// True when the avatar is within 0.1 units of the point.
    /// </summary>
    private bool CheckPlayerRange(GameObject currentPoint)
    {
        if (Vector3.Distance(transform.position, currentPoint.transform.position) <= 0.1f)
        {
            return true;
        }

        return false;
    }
}
