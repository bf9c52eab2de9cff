/*
 * Moves a character in a cutscene either from live player input or by replaying recorded input.
 * With PlayAutomatic off, each physics step reads the control axes and LeftShift and adds a
 * downward push when no ground is found. Move then drives the Rigidbody and appends each step with
 * horizontal input to MovementData. With PlayAutomatic on, nothing moves until StartCutscene is
 * called; after that, each physics step replays one MovementData entry, its speed included, until
 * the list runs out.
 */
using Calberix.GameSettings;
using System.Collections.Generic;
using TeamUtility.IO;
using UnityEngine;

/// <summary>
/// Script สำหรับให้ตัวละครเดินในซีนของ Cutscene ที่ต้องควบคุมด้วย Keyboard/Gamepad ของ Player ภายในฉาก.
/// </summary>
public class CutscenePlayerController : MonoBehaviour
{
	public float walkSpeed;
	public float runSpeed;

	[System.Serializable]
	public class CutscenePlayerData
    {
		public Vector3 Movement;
		public float Speed;

		public CutscenePlayerData(Vector3 move, float speed)
        {
			Movement = move;
			Speed = speed;
        }
	}

	/// <summary>
	/// Recorded steps, one entry per physics step that had non-zero horizontal input, so replay
	/// advances at the fixed timestep rate. It must be non-null in manual mode, because Move adds
	/// to it there.
	/// </summary>
	public List<CutscenePlayerData> MovementData;

	public bool PlayAutomatic;

	private float _moveSpeed;

	private float _blendAnimTime;
	private Vector3 _targetMovement;
	private float _turnSmoothing = 15f;

	private Rigidbody _rigidBody;
	private CapsuleCollider _capsuleCollider;
	private Animator _anim;
	private RaycastHit _hitInfo;
	private Transform _BIP;
	/// <summary>
	/// Index of the next MovementData entry to replay; the code only ever increments it.
	/// </summary>
	private int _CurrentFrameIndex;

	[SerializeField]
	private bool _CutsceneStarted;

	private void Awake()
	{
		_anim = GetComponent<Animator>();
		_rigidBody = GetComponent<Rigidbody>();
		_capsuleCollider = GetComponent<CapsuleCollider>();
		GetBIP();
	}

	private void OnEnable()
	{
		// Both components are added only when neither exists. The sizes give an upright capsule
		// about 1.7 units tall, since direction 1 is the Y axis.
		if (_rigidBody == null && _capsuleCollider == null)
		{
			_rigidBody = gameObject.AddComponent<Rigidbody>();
			_rigidBody.freezeRotation = true;

			_capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
			_capsuleCollider.center = new Vector3(0, 0.85f, 0f);
			_capsuleCollider.radius = 0.4f;
			_capsuleCollider.height = 1.7f;
			_capsuleCollider.direction = 1;
		}
	}

	private void OnDisable()
	{
		// Both components are removed even when they were present before enabling. Once destroyed
		// they compare equal to null, so the next OnEnable builds new ones.
		if (_rigidBody != null && _capsuleCollider != null)
		{
			Destroy(_rigidBody);
			Destroy(_capsuleCollider);
		}
	}

	public void GetBIP()
	{
		_BIP = transform.Search("Bip001");
	}

	private void FixedUpdate()
	{
		if (!PlayAutomatic)
        {
			float h = GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal");
			float v = 0f;
			float z = GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical");

			if (InputManager.GetKey(KeyCode.LeftShift))
			{
				// Holding LeftShift eases the speed toward walkSpeed, otherwise toward runSpeed.
				// runSpeed also sets the easing rate: runSpeed 5 at a 0.02 s step closes 10% of
				// the gap per step.
				_moveSpeed = Mathf.Lerp(_moveSpeed, walkSpeed, runSpeed * Time.deltaTime);
			}
			else
			{
				_moveSpeed = Mathf.Lerp(_moveSpeed, runSpeed, runSpeed * Time.deltaTime);
			}

			if (_BIP != null)
			{
				// The character falls only when both a 1-unit downward ray from the bone and a
				// 2-unit forward ray miss the Ground layer. The push is 40 per second, about -0.8
				// per 0.02 s step, and Move clamps it together with the input.
				if (!Physics.Raycast(
					new Ray(_BIP.position, Vector3.down),
					out _hitInfo, 1,
					LayerMask.GetMask("Ground")) &&
					!Physics.Raycast(
						new Ray(transform.position, transform.forward),
						out _hitInfo, 2,
						LayerMask.GetMask("Ground")))
				{
					print("not touching ground");
					v = v - (40 * Time.deltaTime);
				}
			}

			Move(h, v, z);
		}
		else if (_CutsceneStarted)
        {
			// Replay stops once the recorded list is exhausted, leaving the Rigidbody as it was.
			if (_CurrentFrameIndex >= MovementData.Count)
				return;
			_moveSpeed = MovementData[_CurrentFrameIndex].Speed;
			Move(MovementData[_CurrentFrameIndex].Movement.x, MovementData[_CurrentFrameIndex].Movement.y, MovementData[_CurrentFrameIndex].Movement.z);
			_CurrentFrameIndex += 1;
        }
	}

	private void Move(float horizontalX, float verticalY, float horizontalZ)
	{
		_targetMovement.Set(horizontalX, verticalY, horizontalZ);
		// Keeps diagonal input from being faster: (1, 0, 1) becomes about (0.71, 0, 0.71).
		_targetMovement = Vector3.ClampMagnitude(_targetMovement, 1);
		// Steps with no horizontal input are neither recorded nor applied, so a fall value in v
		// alone moves nothing.
		if (horizontalX != 0f || horizontalZ != 0f)
		{
			if (!PlayAutomatic)
				MovementData.Add(new CutscenePlayerData(
					new Vector3(horizontalX, verticalY, horizontalZ), _moveSpeed));

			// When a Wall-layer ray hits within 1 unit ahead, the body is given a velocity instead
			// of a MovePosition, so the collision response decides how far it travels.
			if (_BIP != null && MoveAgainstWall(
				_BIP.position,
				new Vector3(_targetMovement.x, 0f, _targetMovement.z), 1f))
			{
				_rigidBody.velocity = _targetMovement * _moveSpeed;
			}
			else
			{
				// Inside FixedUpdate, Time.deltaTime equals the fixed step, so speed 3 at 0.02 s
				// moves 0.06 units per step.
				_rigidBody.MovePosition(transform.position + (_targetMovement * _moveSpeed * Time.deltaTime));
			}
			Rotate(new Vector3(_targetMovement.x, 0f, _targetMovement.z));
		}
	}

	private void Rotate(Vector3 direction)
	{
		Quaternion target = Quaternion.LookRotation(direction);
		// Each call turns a 15 × step fraction of the way toward the target, 0.3 at a 0.02 s step,
		// so facing catches up over several steps.
		Quaternion newRotation = Quaternion.Lerp(transform.rotation, target, _turnSmoothing * Time.deltaTime);
		transform.rotation = newRotation;
	}

	#region Public Method

	/// <summary>
	/// Check ด้านหน้าว่าติดกำแพงไหม
	/// </summary>
	private bool MoveAgainstWall(Vector3 position, Vector3 desiredDirection, float distance)
	{
		var ray = new Ray(position, desiredDirection);
		RaycastHit hit;
		var temp = Physics.Raycast(ray, out hit, distance, LayerMask.GetMask("Wall"));
		return temp;
	}

	public void StartCutscene()
    {
		_CutsceneStarted = true;
    }
	#endregion
}
