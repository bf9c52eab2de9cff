/*
 * Walks an NPC across the XZ plane to a target point and turns it, with its own ground snapping
 * and gravity. SetMovement arms a target, which FixedUpdate approaches each physics step through
 * Move. Reaching the stop distance, or calling SetLookAt or SetRotation, goes through StopMove,
 * which fires the one-shot Done callback. Each physics step, moving or not, first snaps the height
 * to the ground below the reference transform and applies gravity by hand. Explicit look and
 * rotation requests turn the NPC with DOTween tweens, while walking with isLookForward turns it
 * with a per-step lerp.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Script สำหรับเพิ่มใส่ใน NPC GameObject ไว้ใช้ตอนควบคุมการเดินของ NPC ภายใน Cutscene และอื่น ๆ.
/// </summary>
public class NPCMovementController : MonoBehaviour
{
	/// <summary>
	/// Default arrival radius in world units, used by the three-argument SetMovement.
	/// </summary>
	private const float _DefaultDistanceStop = 0.04f;

	public delegate void MoveDone();

	/// <summary>
	/// Name of the child transform used as the reference point for ground and obstacle casts; when
	/// it is empty, the NPC's own transform is used.
	/// </summary>
	public string Base = string.Empty;

	/// <summary>
	/// Target in world XZ: x maps to world x and y maps to world z.
	/// </summary>
	private Vector2 _targetPosition;
	private bool _isMove;
	private bool _isLookForward;
	private Vector3 _targetMovement;
	private Rigidbody _rigidBody;
	private CapsuleCollider _capsuleCollider;

	private float _moveSpeed;
	private float _turnSmoothing = 15f;

	private RaycastHit _hitInfo;
	private Transform _BIP;
	private float _DistanceStop;

	public MoveDone Done;
	/// <summary>
	/// Active look or rotate tween. It is killed before a new one starts and whenever walking takes
	/// over the facing.
	/// </summary>
	private Tween _RotationTween;

	private void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
		_capsuleCollider = GetComponent<CapsuleCollider>();
		_isMove = false;
		GetBIP();
	}

	private void OnEnable()
	{
		// Each component is added only when missing. The added Rigidbody has its own gravity off
		// because FixedUpdate applies gravity itself.
		if (_rigidBody == null)
		{
			_rigidBody = gameObject.AddComponent<Rigidbody>();
			_rigidBody.useGravity = false;
			_rigidBody.freezeRotation = true;
		}

		if (_capsuleCollider == null)
        {
			_capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
			_capsuleCollider.center = new Vector3(0, 1f, 0f);
			_capsuleCollider.radius = 0.5f;
			_capsuleCollider.height = 2;
			_capsuleCollider.direction = 1;
		}
	}

	public void ClearEndMovementListener()
	{
		Done = null;
	}

	public void SetMovement(Vector2 target, float speed, bool isLookForward)
	{
		_targetPosition = target;
		_isMove = true;
		_moveSpeed = speed;
		_isLookForward = isLookForward;
		_DistanceStop = _DefaultDistanceStop;
	}

	public void SetMovement(Vector2 target, float speed, bool isLookForward, float distanceStop)
	{
		_targetPosition = target;
		_isMove = true;
		_moveSpeed = speed;
		_isLookForward = isLookForward;
		_DistanceStop = distanceStop;
	}

	public void SetLookAt(Vector3 target, float time)
    {
		// Walking is cancelled first, which also fires and clears Done. Any running tween is then
		// replaced by a turn about Y only that lasts time seconds.
		StopMove();

		if (_RotationTween != null)
        {
			_RotationTween.Kill();
			_RotationTween = null;
		}
		_RotationTween = transform.DOLookAt(target, time, AxisConstraint.Y, null);
	}

	public void SetRotation(float Y, float speed)
    {
		StopMove();
		var euler = transform.rotation.eulerAngles;
		euler.y = Y;

		if (_RotationTween != null)
		{
			_RotationTween.Kill();
			_RotationTween = null;
		}
		// The duration is 360 / speed whatever the actual angle, so speed 180 always takes 2
		// seconds. RotateMode.Fast takes the shortest way round.
		_RotationTween = transform.DORotate(euler, 360 / speed, RotateMode.Fast);
    }

	private void OnDisable()
	{
		Done = null;
	}

	public void GetBIP()
	{
		if(!string.IsNullOrEmpty(Base))
			_BIP = transform.Search(Base);
		// Falls back to the NPC's own transform so the casts in FixedUpdate always have a point to
		// use.
		if (_BIP == null)
			_BIP = transform;
	}

	public void StopMove()
	{
		_isMove = false;

		// Done is cleared before it is invoked, so a callback can assign a new listener or start
		// another move without that being wiped afterwards.
		if (Done != null)
		{
			MoveDone done = Done;
			Done = null;
			done();
		}
	}

	private void FixedUpdate()
	{
		//Check Ground Type
		if (CheckHitCollider(_BIP.position + Vector3.up * 10, -_BIP.up, 10, "Ground", out _hitInfo))
		{
			// The down ray starts 10 units above the reference point and reaches it. On a Moving
			// Ground object, the NPC is pinned to the hit height and follows it up or down.
			if(_hitInfo.transform.tag == "Moving Ground")
				transform.position = new Vector3(transform.position.x, _hitInfo.point.y, transform.position.z);
		}

		// The capsule runs from the collider's top height to its centre height at the reference XZ
		// and is swept 1 unit down. On ordinary ground it only ever snaps the NPC downward.
		if (CapsuleCheckHitCollider(_BIP.position, -_BIP.up, _capsuleCollider.radius, 1, "Ground", out _hitInfo))
		{
			if (_hitInfo.transform.tag != "Moving Ground")
			{
				if (_hitInfo.point.y < transform.position.y)
				{
					transform.position = new Vector3(transform.position.x, _hitInfo.point.y, transform.position.z);
				}
			}
		}

		// Upward velocity is cut to zero before gravity is added, so vertical velocity ends each
		// step at zero or below. At 9.81, that is about -0.196 per 0.02 s step.
		_rigidBody.velocity = new Vector3(_rigidBody.velocity.x, Mathf.Clamp(_rigidBody.velocity.y, float.MinValue, 0), _rigidBody.velocity.z);
		//Apply Gravity
		_rigidBody.velocity = _rigidBody.velocity + -9.81f * Vector3.up * Time.fixedDeltaTime;

		if (!_isMove)
			return;

		// Distance is measured in XZ only, with height ignored: target (3, 4) seen from the origin
		// gives distance 5 and direction (0.6, 0.8).
		Vector2 pos2D = _targetPosition - new Vector2(transform.position.x, transform.position.z);
		float distance = pos2D.magnitude;

		// Once within _DistanceStop, movement ends and Done fires; this check also keeps the
		// division below from using a zero distance.
		if (distance < _DistanceStop)
		{
			StopMove();
			return;
		}

		Vector2 direction = pos2D / distance;

		Move(direction.x, direction.y);
	}

	private void Move(float horizontalX, float horizontalZ)
	{
		_targetMovement.Set(horizontalX, 0, horizontalZ);
		_targetMovement = Vector3.ClampMagnitude(_targetMovement, 1);
		if (horizontalX != 0f || horizontalZ != 0f)
		{
			// A Ground-layer hit within 1.5 units ahead zeroes the velocity, including any
			// built-up fall, before the position step.
			if (CheckHitCollider(_BIP.position, new Vector3(_targetMovement.x, 0f, _targetMovement.z), 1.5f, "Ground"))
			{
				_rigidBody.velocity = Vector3.zero;
			}

			// The position still moves speed × step per call even after the velocity is zeroed:
			// speed 2 at 0.02 s gives 0.04 units, the same as the default stop radius.
			_rigidBody.MovePosition(transform.position + (_targetMovement * _moveSpeed * Time.deltaTime));

			if (_isLookForward)
			{
				// Walking with isLookForward takes over the facing, so any tween from SetLookAt or
				// SetRotation is killed first.
				if (_RotationTween != null)
				{
					_RotationTween.Kill();
					_RotationTween = null;
				}

				Rotate(new Vector3(_targetMovement.x, 0f, _targetMovement.z));
			}
		}
	}

	private void Rotate(Vector3 direction)
	{
		Quaternion target = Quaternion.LookRotation(direction);
		// Each call turns 15 × step of the way toward the target, about 30% per 0.02 s step.
		Quaternion newRotation = Quaternion.Lerp(transform.rotation, target, _turnSmoothing * Time.deltaTime);
		transform.rotation = newRotation;
	}

	private bool CheckHitCollider(Vector3 position, Vector3 desiredDirection, float distance, string maskName)
	{
		var ray = new Ray(position, desiredDirection);
		RaycastHit hit;
		var temp = Physics.Raycast(ray, out hit, distance, LayerMask.GetMask(maskName));
		return temp;
	}

	private bool CheckHitCollider(Vector3 position, Vector3 desiredDirection, float distance, string maskName, out RaycastHit hit)
	{
		var ray = new Ray(position, desiredDirection);
		var temp = Physics.Raycast(ray, out hit, distance, LayerMask.GetMask(maskName));
		return temp;
	}

	/// <summary>
	/// sourceDirection is treated as a position: only its x and z are used, and the heights come
	/// from the collider bounds.
	/// </summary>
	private bool CapsuleCheckHitCollider(Vector3 sourceDirection, Vector3 desiredDirection, float radius, float distance, string maskName, out RaycastHit hit)
	{
		var temp = Physics.CapsuleCast(
			new Vector3(sourceDirection.x, _capsuleCollider.bounds.max.y, sourceDirection.z), 
			new Vector3(sourceDirection.x, _capsuleCollider.bounds.center.y, sourceDirection.z),
			radius,
			desiredDirection, out hit, distance, LayerMask.GetMask(maskName));
		return temp;
	}
}
