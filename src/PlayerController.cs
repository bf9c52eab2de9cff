/*
 * Drives a physics-based third-person character. Each physics step, FixedUpdate does several
 * things: it snaps the body onto ground, undoes moves that end inside walls, applies gravity, and
 * reads keyboard and pad axes into Move. Move slides along walls, turns the body, drives the
 * animator's Speed value and sends the player back to the current portal after two seconds off the
 * ground. Update handles button presses only while the controller state is Normal, the global
 * status is normal and the screen faders are clear. Talk and sequence events switch
 * ControllerState, and OnEnable and OnDisable create and destroy the physics components and swap
 * the active audio listener.
 */
using Calberix.GameSettings;
using System.Collections;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Signature for onMoving handlers; Move passes _moveSpeed times the frame delta as steps.
    /// </summary>
    public delegate void _onMoving(float steps);

    public event _onMoving onMoving;
    public float walkSpeed;
    public float runSpeed;
    /// <summary>
    /// Seconds passed in the StartTimerEvent that Move raises on every physics step without input.
    /// </summary>
    public float ZoomOutTime = 10f;
    // force walk
    public bool ForceWalk;
    /// <summary>
    /// While true, FixedUpdate returns at once, so no ground snapping, gravity, input or fall
    /// recovery runs; _SkipDetection stays set so the wall check ignores the position jump when
    /// flying ends.
    /// </summary>
    public bool OnFly;
    
    /// <summary>
    /// Target speed, eased toward walkSpeed or runSpeed each physics step; Move eases _Velocity
    /// toward it in turn.
    /// </summary>
    private float _moveSpeed;	
	public float Gravity = 9.81f;
    /// <summary>
    /// Input stick length clamped to 0..1, multiplied by _moveSpeed into the animator's Speed
    /// value.
    /// </summary>
    private float _blendAnimTime;
    /// <summary>
    /// Set when movement starts so FirstStep and the breath event fire only on the first moving
    /// step; cleared by the first step without input.
    /// </summary>
    private bool _IsLastFrameMoving;
    /// <summary>
    /// Lerp factor per second for turning; at a 0.02 s step a Rotate call covers 30% of the
    /// remaining angle.
    /// </summary>
    private float _turnSmoothing = 15.0f;
    /// <summary>
    /// Seconds accumulated in Move since the ground probe last hit; once it passes 2 after
    /// _HadTouchGround is set, the player returns to the portal.
    /// </summary>
    private float _NotOnGroundTime = 0;
    /// <summary>
    /// Planar speed actually used for the move, eased toward _moveSpeed.
    /// </summary>
    private float _Velocity;
    /// <summary>
    /// Portal indicator on/off state, flipped per press and broadcast each time.
    /// </summary>
    private bool _togglePortalButton;
    /// <summary>
    /// Stays false until the first ground hit after InitPhysicParam, so a player placed in the air
    /// is not sent to the portal before landing.
    /// </summary>
    private bool _HadTouchGround;
    
    #region private
    //Initial status after enable and before disable is in Awake function.

    private Vector3     _LastOnGroundPosition;
    /// <summary>
    /// Input direction with y zeroed, clamped to length 1.
    /// </summary>
    private Vector3	    _targetMovement;
    private Rigidbody   _rigidBody;
    private CapsuleCollider _capsuleCollider;
    private Animator _anim;
	private PlayerControllerState PreviousControllerState;
	private PlayerControllerState _ControllerState;

    /// <summary>
    /// Set true only when Move calls MovePosition; reset before the wall check and on every early
    /// return.
    /// </summary>
    private bool is_Move;

    /// <summary>
    /// When true, the next FixedUpdate skips comparing the current position with last_Position. It
    /// is set after teleports, flying and non-normal states where that anchor is stale, and is
    /// cleared after one step.
    /// </summary>
    private bool _SkipDetection;

    /// <summary>
    /// Position before the latest Move; FixedUpdate sweeps from it to the current position and puts
    /// the player back here if a Wall lies between.
    /// </summary>
    private Vector3 last_Position;

	new private StepListener StepListener;
    
    /// <summary>
    /// Transform named "Pivot"; every ground ray and capsule sweep starts at its position and
    /// points along its down axis.
    /// </summary>
    private Transform _BIP;

    /// <summary>
    /// Disabled while this player is enabled so only one listener is active, then re-enabled on
    /// disable.
    /// </summary>
    private AkAudioListener _WorldListener;
    private AkAudioListener _ThisListener;

    #endregion

	/// <summary>
	/// Every set records the old value in PreviousControllerState, even when unchanged. It also
	/// mutes footstep sound in Sequence and Pause and enables it in Normal and Cutscene.
	/// </summary>
	public PlayerControllerState ControllerState
	{
		get{ return _ControllerState; }
		set
		{
			PreviousControllerState = _ControllerState;
			_ControllerState = value;
			if(StepListener != null)
			{
				if(_ControllerState == PlayerControllerState.Sequence ||
					_ControllerState == PlayerControllerState.Pause)
				{
					StepListener.SoundActive = false;
				}else{
					StepListener.SoundActive = true;
				}
			}
		}
	}

    /// <summary>
    /// Handlers registered here stay registered while the object is disabled and are removed only
    /// in OnDestroy. Setting ControllerState runs its setter, so the step sound starts enabled.
    /// </summary>
    private void Awake() {

        if (WorldSceneManager._Instance) {
            _WorldListener = WorldSceneManager._Instance.GetComponent<AkAudioListener>();
        }

        _ThisListener = GetComponent<AkAudioListener>();

        StepListener  = GetComponent<StepListener>();
        _anim         = GetComponent<Animator>();
        _rigidBody    = GetComponent<Rigidbody>();
        _capsuleCollider = GetComponent<CapsuleCollider>();
        ControllerState = PlayerControllerState.Normal;

        EventManager.Instance.AddListener<TalkToPlayerEvent>(HearNPCTalking);
        EventManager.Instance.AddListener<SequenceEvent>(PlaySequence);
        EventManager.Instance.AddListener<MenuInGameEvent>(InGameMenu);
        EventManager.Instance.AddListener<PauseEvent>(Pause);
        EventManager.Instance.AddListener<UnPauseEvent>(UnPause);

        GetBIP();
    }

    private void OnEnable() {

        // OnDisable destroys both physics components, and destroyed Unity objects compare equal to
        // null. A re-enable therefore rebuilds them here with a fixed capsule: 1.7 tall, radius
        // 0.48, centred 0.85 up on the Y axis (direction 1). Nothing is added if only one of the
        // two is missing.
        if (_rigidBody == null && _capsuleCollider == null) {
            _rigidBody = gameObject.AddComponent<Rigidbody>();
            _rigidBody.freezeRotation = true;
            _capsuleCollider = this.gameObject.AddComponent<CapsuleCollider>();
            _capsuleCollider.center = new Vector3(0, 0.85f, 0);
            _capsuleCollider.radius = 0.48f;
            _capsuleCollider.height = 1.7f;
            _capsuleCollider.direction = 1;
        }

        EventManager.Instance.TriggerEvent(new CheckEncumberedEvent());
        EventManager.Instance.TriggerEvent(new PlayerEnabled(true));

        if (_ThisListener) {
            _ThisListener.enabled = true;
        }

        if (_WorldListener) {
            _WorldListener.enabled = false;
        }

        // Resets the fall timer and wall-check anchor, so a player re-enabled somewhere new is
        // neither sent to a portal nor pulled back to where it was disabled.
        InitPhysicParam();
    }

    /// <summary>
    /// Reseats last_Position at the current position and clears the fall timer, landed flag and
    /// movement flags; unlike the skip paths, the next wall check still runs.
    /// </summary>
    public void InitPhysicParam() {
        _NotOnGroundTime = 0.0f;
        _HadTouchGround = false;
        last_Position = transform.position;
        is_Move = false;
        _SkipDetection = false;
    }

	/// <summary>
	/// Broadcasts the hidden idle UI, no encumbrance and a disabled player, but only when
	/// EventManager.Instance exists. It then destroys the physics components for OnEnable to
	/// rebuild and hands audio back to the world listener.
	/// </summary>
	private void OnDisable() {
        if (EventManager.Instance != null) {
            EventManager.Instance.TriggerEvent(new SetVisisibleIdleUIEvent(false, true));
            EventManager.Instance.TriggerEvent(new SetEncumberedEvent(false));
            EventManager.Instance.TriggerEvent(new PlayerEnabled(false));
        }

        if (_rigidBody != null && _capsuleCollider != null) {
            Destroy(_rigidBody);
            Destroy(_capsuleCollider);
        }

        if (_ThisListener) {
            _ThisListener.enabled = false;
        }

        if (_WorldListener) {
            _WorldListener.enabled = true;
        }
    }

	private void OnDestroy()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<TalkToPlayerEvent>(HearNPCTalking);
            EventManager.Instance.RemoveListener<SequenceEvent>(PlaySequence);
            EventManager.Instance.RemoveListener<MenuInGameEvent>(InGameMenu);
            EventManager.Instance.RemoveListener<PauseEvent>(Pause);
            EventManager.Instance.RemoveListener<UnPauseEvent>(UnPause);
        }
    }

	public void GetBIP()
	{
        // Must succeed before the first FixedUpdate, since every movement path dereferences _BIP.
        _BIP = transform.Search("Pivot");
    }

	/// <summary>
	/// The paths are exclusive. Flying skips everything, and a non-normal global status or a
	/// Sequence or Pause state winds the animator down and skips the next wall check. Normal runs
	/// the full step, and Cutscene with a normal global status does nothing here.
	/// </summary>
	void FixedUpdate()
    {
        //Override Movement when in fly
        if (this.OnFly) {
            _SkipDetection = true;
            is_Move = false;
            return;
        }

		if(!GlobalGameStatus.Instance.IsStateNormal()){

            RaycastHit hit;
            // The ray starts 10 units above the pivot and reaches 10 down, finding Ground no lower
            // than the pivot. On a Moving Ground hit the height is set to the hit, so the player
            // rides the platform even while input is blocked.
            if (CheckHitCollider(_BIP.position + Vector3.up * 10, -_BIP.up, 10, "Ground", out hit)) { //Position for moving ground
                if (hit.transform.tag == "Moving Ground") {
                    transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                }
            }

			// Damps Speed toward 0 with 0.15 s smoothing, then snaps it to 0 below 0.2 so the idle
			// blend is reached exactly.
			_anim.SetFloat("Speed", 0, 0.15f, Time.deltaTime );

			if (_anim.GetFloat("Speed") < 0.2f) {
				_anim.SetFloat("Speed", 0);
			}

            is_Move = false;
            _SkipDetection = true;
            return;
		}
        
        if (ControllerState == PlayerControllerState.Normal)
        {
            RaycastHit hit;
            if (CheckHitCollider(_BIP.position + Vector3.up * 10, -_BIP.up, 10, "Ground", out hit)) { //Position for moving ground
                if (hit.transform.tag == "Moving Ground") {
                    transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                }
            }

            // Sweeps a capsule of the collider's radius 1 unit down from the pivot. On static
            // ground it only lowers the player to the hit and never lifts it.
            if (CapsuleCheckHitCollider(_BIP.position, -_BIP.up, _capsuleCollider.radius, 1.0f, "Ground", out hit)) {
                if (hit.transform.tag != "Moving Ground") {
                    if (hit.point.y < transform.position.y) {
                        transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                    }
                }
            }

            // Sweeps from last_Position toward the current position over the distance moved; if a
            // Wall lies between, the step carried the player through it and the old position is
            // restored.
            if (!_SkipDetection) {
                Vector3 diff = transform.position - last_Position;
                float distance = Vector3.Distance(transform.position, last_Position);
                Vector3 translation = diff / Vector3.Magnitude(diff);
                is_Move = false;
                if (CapsuleCheckHitCollider(last_Position, translation, _capsuleCollider.radius, distance, "Wall", out hit)) {
                    transform.position = last_Position;
                }
            }
            // Cleared here so a skip lasts exactly one step.
            _SkipDetection = false;

            // Upward velocity is cut to 0 before gravity is added, so the body never rises from
            // physics pushes. With Gravity 9.81 and a 0.02 s step, each step adds 0.196 downward.
            _rigidBody.velocity = new Vector3(_rigidBody.velocity.x, Mathf.Clamp(_rigidBody.velocity.y, float.MinValue, 0), _rigidBody.velocity.z);
            _rigidBody.velocity += -Gravity * Vector3.up * Time.fixedDeltaTime;

            //Get Key horizontal


            float KeyHorizontalXBoard = GameSettingHandler.Instance.ControlPlayer.GetAxis("Horizontal");
            float KeyVerticalYBoard = GameSettingHandler.Instance.ControlPlayer.GetAxis("Vertical");
            float KeyHorizontalXPad = GameSettingHandler.Instance.ControlPlayer.GetAxis("AltHorizontal");
            float KeyVerticalYPad = GameSettingHandler.Instance.ControlPlayer.GetAxis("AltVertical");
            
            //Decide which Input length is longer, and then take it.
            float KeyHorizontalX = Mathf.Abs(KeyHorizontalXBoard) > Mathf.Abs(KeyHorizontalXPad) ? KeyHorizontalXBoard : KeyHorizontalXPad;
            float KeyHorizontalY = 0; // Not support jump yet.
            // On each axis the larger magnitude wins and ties go to the pad: keyboard 0.3 against
            // pad -0.8 gives -0.8.
            float KeyHorizontalZ = Mathf.Abs(KeyVerticalYBoard) > Mathf.Abs(KeyVerticalYPad) ? KeyVerticalYBoard : KeyVerticalYPad; 
            
            // Diagonal keyboard input (1,1) has length 1.414 and is clamped to 1; (0.6,0.8) gives
            // exactly 1.
            _blendAnimTime = Mathf.Clamp01(new Vector2(KeyHorizontalX, KeyHorizontalZ).magnitude);

			//Reset Speed
			if(InputManager.GetKey(KeyCode.LeftShift) || PartyManager.Instance.Inventory.IsOverWeight || ForceWalk ) {
                // The lerp factor is runSpeed times the step, so runSpeed 5 at 0.02 s closes 10%
                // of the gap per step; Mathf.Lerp clamps the factor at 1.
                _moveSpeed = Mathf.Lerp(_moveSpeed, walkSpeed, runSpeed * Time.fixedDeltaTime);
            }
            else {
                _moveSpeed = Mathf.Lerp(_moveSpeed, runSpeed, runSpeed * Time.fixedDeltaTime);
            }

            //Move Character
            Move(KeyHorizontalX, KeyHorizontalY, KeyHorizontalZ);

        }
		else if(ControllerState != PlayerControllerState.Cutscene)
		{
            is_Move = false;
            _SkipDetection = true;
            _anim.SetFloat("Speed", 0, 0.15f, Time.deltaTime);

            if (_anim.GetFloat("Speed") < 0.2f) {
                _anim.SetFloat("Speed", 0);
            }
        }

    }

    /// <summary>
    /// Builds a planar displacement from the clamped input and _Velocity. It then moves straight,
    /// slides along a wall found by a capsule sweep, or stays put if the slide is blocked too. With
    /// input it turns, sets Speed and fires step events, and without input it zeroes Speed. Ground
    /// contact and fall recovery are tracked last.
    /// </summary>
    private void Move(float horizontalX, float verticalY, float horizontalZ)
	{
		_targetMovement.Set(horizontalX, 0f, horizontalZ);
        _targetMovement = Vector3.ClampMagnitude(_targetMovement, 1f);
        _Velocity = Mathf.Lerp(_Velocity, _moveSpeed, _moveSpeed * Time.deltaTime);

        // Recorded before moving, so the next FixedUpdate wall check sweeps exactly this step's
        // travel.
        last_Position = transform.position;

        if (horizontalX != 0 || horizontalZ!=0)
        {
            // Ground within 1.5 units ahead of the pivot along the input drops all velocity,
            // including accumulated fall speed.
            if (CheckHitCollider(_BIP.position, new Vector3(_targetMovement.x, 0, _targetMovement.z), 1.5f, "Ground")) {
                _rigidBody.velocity = Vector3.zero;
            }

            RaycastHit hit;
            Vector3 desireMoveDirection = _targetMovement * _Velocity;
            // Equals the length of desireMoveDirection times fixedDeltaTime; for example, speed 5
            // at 0.02 s gives 0.1.
            float desireMoveDistance = Vector3.Distance(transform.position + desireMoveDirection * Time.fixedDeltaTime, transform.position);
            if (CapsuleCheckHitCollider(new Vector3(_targetMovement.x, 0, _targetMovement.z), _capsuleCollider.radius, desireMoveDistance, "Wall", out hit)) {
                RaycastHit hitCenter;
                // A ray from the player's position to the capsule's contact point gives the wall
                // normal seen from the centre.
                CheckHitCollider(transform.position, hit.point - transform.position, Vector3.Distance(hit.point, transform.position), "Wall", out hitCenter);
                Vector3 collisionNormal;
                // If the capsule's normal differs from the centre ray's by more than 5 degrees,
                // the capsule normal is used; otherwise the centre normal is used.
                if (Vector3.Angle(hit.normal, hitCenter.normal) > 5.0f) {
                    collisionNormal = hit.normal;
                }
                else {
                    collisionNormal = hitCenter.normal;
                }
                // For a unit normal n, the two cross products give n × (d × n) = d − n(n·d), which
                // removes the part of the move pointing into the wall. For example, d (1,0,1)
                // against n (−1,0,0) becomes (0,0,1), a slide along the wall.
                Vector3 newDirection = Vector3.Cross(desireMoveDirection, collisionNormal);
                newDirection = Vector3.Cross(collisionNormal, newDirection);

                desireMoveDistance = Vector3.Distance(transform.position + newDirection * Time.fixedDeltaTime, transform.position);
                Vector3 translation2 = newDirection / Vector3.Magnitude(newDirection);
                // The slide is taken only if a second sweep along it finds no Wall; otherwise the
                // player stays where it is this step.
                if (!CapsuleCheckHitCollider(new Vector3(translation2.x, 0, translation2.z), _capsuleCollider.radius, desireMoveDistance, "Wall", out hit)) {
                    is_Move = true;
                    _rigidBody.MovePosition(transform.position + newDirection * Time.fixedDeltaTime);
                }
            }
            else {
                is_Move = true;
               
                _rigidBody.MovePosition(transform.position + desireMoveDirection * Time.fixedDeltaTime);
            }
            //Rotation
            this.Rotate(new Vector3(_targetMovement.x, 0f, _targetMovement.z));

            // Written directly, without damping, while moving.
            _anim.SetFloat("Speed", _blendAnimTime * _moveSpeed);

			if(onMoving != null )
				onMoving(_moveSpeed * Time.deltaTime );

            //get the first step fire event for playing audio
            if (_IsLastFrameMoving == false)
            {
                EventManager.Instance.TriggerEvent(new FirstStep());
                EventManager.Instance.TriggerEvent(new BreathEvent(BreathEvent.Status.breathrepeating, gameObject));
                _IsLastFrameMoving = true;
            }
        }
        else {
			// Raised on every idle physics step, not once per stop.
			EventManager.Instance.TriggerEvent (new StartTimerEvent(ZoomOutTime));
            _anim.SetFloat("Speed", 0);
            _IsLastFrameMoving = false;
        }
        if (!this.OnFly) {
            RaycastHit hit;
            // Same downward capsule probe as FixedUpdate; a hit stores the position, marks the
            // player as landed and resets the off-ground timer.
            if (this.CapsuleCheckHitCollider(_BIP.position, -_BIP.up, this._capsuleCollider.radius, 1.0f, "Ground", out hit)) {
                _LastOnGroundPosition = this.transform.position;
                _HadTouchGround = true;
                _NotOnGroundTime = 0.0f;
            }
            else {
                _NotOnGroundTime += Time.fixedDeltaTime;
                // After ground has been touched once, more than 2 seconds off ground (about 100
                // steps at 0.02 s) moves the player to the current room's current portal plus its
                // arrival offset. Velocity and the wall check are then cleared so the jump is not
                // undone.
                if (_HadTouchGround && _NotOnGroundTime > 2) {
                    PortalTrigger portal = AreaController.Instance.CurrRoom.GetPortalTrigger(AreaController.Instance.CurrPortal);
                    transform.position = portal.arriveOffset + portal.transform.position;
                    _NotOnGroundTime = 0.0f;
                    last_Position = transform.position;
                    is_Move = false;
                    _SkipDetection = true;
                    _rigidBody.velocity = Vector3.zero;
                }
            }
        }
        else {
            _HadTouchGround = false;
            _NotOnGroundTime = 0.0f;
        }
    }
    
    private void Rotate(Vector3 direction)
	{
		Quaternion desireRotation = Quaternion.LookRotation(direction);
		// Each call closes _turnSmoothing times the delta of the remaining angle; Lerp clamps the
		// factor at 1.
		Quaternion rot = Quaternion.Lerp(transform.rotation, desireRotation,  _turnSmoothing * Time.deltaTime);  
		transform.rotation = rot;
	}
	
	public void TriggerAnimation(string anim)
	{
		_anim.SetTrigger (anim);
	}

    public void PlayFallEnd() {
        _anim.SetTrigger("FallEnd");
    }

	/// <summary>
	/// Input is read only in Normal state with a normal global status, and only while both the area
	/// and world faders have alpha exactly 0.
	/// </summary>
	void Update(){

		if(ControllerState == PlayerControllerState.Normal && GlobalGameStatus.Instance.IsStateNormal()) {
			if (AreaController.Instance.ScreenFader.GetCurrentColor().a == 0.0f/*Indicate that Fading is done*/) {

				if (WorldSceneManager._Instance.ScreenFader.GetCurrentColor().a == 0.0f) {

					if (InputManager.GetKeyDown(KeyCode.Tab) || InputManager.GetKeyDown(KeyCode.Z)) {
						EventManager.Instance.TriggerEvent(new SetVisisibleIdleUIEvent(true, true));
					}

                    // Confirm, or a left click when mouse support is on, fires FirstStep, Interact
                    // with this object and EnterTrigger, in that order.
                    if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm")
                        || (GameSetting.MouseSupport && Input.GetMouseButtonDown(0))) {
                        EventManager.Instance.TriggerEvent(new FirstStep());
                        EventManager.Instance.TriggerEvent(new Interact(this.gameObject));
                        EventManager.Instance.TriggerEvent(new EnterTrigger()); //Enter without trigger - Using F/A button
                    }

                    // Opening the menu also needs the scene manager's fader to report a normal
                    // condition, along with the other two.
                    if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu") 
						&& SceneManager.GetScreenFader().IsNormalCondition() 
						&& AreaController.Instance.ScreenFader.IsNormalCondition()
						&& WorldSceneManager._Instance.ScreenFader.IsNormalCondition()) {
                        EventManager.Instance.TriggerEvent(new MenuInGameEvent(true));
                    }

                    if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Portal Toggle")) {
                        _togglePortalButton = !_togglePortalButton;
                        EventManager.Instance.TriggerEvent(new TogglePortalIndicatorEvent(_togglePortalButton));
                    }
				}
			}
		}
	}
	

	/// <summary>
	/// Talking holds the player in Sequence until FinishTalking arrives, which returns to Normal
	/// whatever the state was before.
	/// </summary>
	private void HearNPCTalking(TalkToPlayerEvent e){

		if(e.FinishTalking)
		{
			ControllerState = PlayerControllerState.Normal;
		}else
		{
			ControllerState = PlayerControllerState.Sequence;
		}

	}

	private void PlaySequence(SequenceEvent e){
		if(e.IsSequenceFinished)
		{
			ControllerState = PlayerControllerState.Normal;
		}else{
			ControllerState = PlayerControllerState.Sequence;
		}
	}

	/// <summary>
	/// Pause and UnPause only toggle the animator; ControllerState is left unchanged.
	/// </summary>
	private void Pause(PauseEvent p)
	{
		_anim.enabled = false;
	}
	
	private void UnPause(UnPauseEvent p)
	{
		_anim.enabled = true;
	}

	private void InGameMenu(MenuInGameEvent p)
	{	
	}

	public void MyAnimationEventCallback(AnimationEvent evt)
	{
		if(evt.animatorClipInfo.weight>0.5)
		{
		}
	}

    /// <summary>
    /// Both raycast overloads hit only the single named layer; this one discards the hit data.
    /// </summary>
    private bool CheckHitCollider(Vector3 position, Vector3 desiredDirection, float distance, string maskName) {
        Ray ray = new Ray(position, desiredDirection);
        RaycastHit hit;
        return Physics.Raycast(ray, out hit, distance, LayerMask.GetMask(new string[] { maskName }));
    }
    private bool CheckHitCollider(Vector3 position, Vector3 desiredDirection, float distance, string maskName, out RaycastHit hit) {
        Ray ray = new Ray(position, desiredDirection);
        return Physics.Raycast(ray, out hit, distance, LayerMask.GetMask(new string[] { maskName }));
    }
    /// <summary>
    /// This capsule spans the collider's full height at the current x and z. The next overload's
    /// capsule runs from the collider's top only down to its centre, at the given point's x and z,
    /// and ignores its y.
    /// </summary>
    private bool CapsuleCheckHitCollider(Vector3 desiredDirection, float radius, float distance, string maskName, out RaycastHit hit) {
        return Physics.CapsuleCast(new Vector3(transform.position.x, this._capsuleCollider.bounds.max.y, transform.position.z), new Vector3(transform.position.x, this._capsuleCollider.bounds.min.y, transform.position.z), radius, desiredDirection, out hit, distance, LayerMask.GetMask(new string[] { maskName }));
    }
    private bool CapsuleCheckHitCollider(Vector3 sourceDirection, Vector3 desiredDirection, float radius, float distance, string maskName, out RaycastHit hit) {
        return Physics.CapsuleCast(new Vector3(sourceDirection.x, this._capsuleCollider.bounds.max.y, sourceDirection.z), new Vector3(sourceDirection.x, this._capsuleCollider.bounds.center.y, sourceDirection.z), radius, desiredDirection, out hit, distance, LayerMask.GetMask(new string[] { maskName }));
    }

    /// <summary>
    /// Normal is the only state that allows movement and Update's input. Sequence and Pause also
    /// mute footsteps, and Cutscene skips FixedUpdate's idle wind-down.
    /// </summary>
    public enum PlayerControllerState
    {
		Normal,
		Sequence,
		Pause,
		Cutscene
	}

    private void SetNormalState()
    {
        ControllerState = PlayerControllerState.Normal;
    }

    private void SetSequenceState()
    {
        ControllerState = PlayerControllerState.Sequence;
    }

    private void SetCutsceneState()
    {
        ControllerState = PlayerControllerState.Cutscene;
    }

	//Walk thorough portal
	public IEnumerator PortalWalking(WorldTrigger trigger)
	{
		// Turns the player to the trigger's yaw plus 180 and walks it forward at _moveSpeed each
		// physics step. The Slerp factor starts at 0.1 and rises 0.05 per step, reaching 1 after
		// 18 steps. The loop has no exit, so it runs until the coroutine is stopped or the object
		// deactivated.
		Quaternion CurrentRotation = transform.rotation;
		Quaternion TargetRotation = transform.rotation;
		float rotationPercentByTime = 0.1f;

		// calculate target rotation
		TargetRotation = Quaternion.Euler (transform.rotation.x,1.0f*trigger.transform.rotation.eulerAngles.y+180,transform.rotation.z);

		while (true) {
			// rotate player
			transform.rotation = Quaternion.Slerp(CurrentRotation, TargetRotation, rotationPercentByTime);
			rotationPercentByTime += 0.05f;
			transform.Translate (Vector3.forward * Time.deltaTime * _moveSpeed,Space.Self);

			_anim.SetFloat("Speed", _moveSpeed );

			yield return new WaitForFixedUpdate();
		}
	}

    /// <summary>
    /// Clears Speed and the eased move speed, so the next movement ramps up from zero.
    /// </summary>
    public void ResetStat()
    {
        _anim.SetFloat("Speed", 0);
        _moveSpeed = 0.0f;
    }

}
