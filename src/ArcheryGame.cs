/*
 * Runs a timed four-lane target minigame in which each directional key hits the target in its
 * lane, and holding a key long enough turns the release into a charged hit. PhaseRoutine is a
 * state machine that handles one phase per run and is started again through Phase_OnPhaseChange
 * after each phase change, while Update turns key presses and releases into calls to
 * OnChangedStatus. A hit updates the lane's target and the player through OnPlayerSttChanged. It
 * then either locks input briefly (ONATTACK) or ends the turn through OnChangedTurn, whose ONTURN
 * pass settles the combo and lays out new targets. ComboTimeTick counts the clock down once per
 * second and forces ONGAMEOVER at zero, and the UI follows along through the public events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Calberix.GameSettings;

public class ArcheryGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance; ArcheryOnTimeEnd
    /// reaches the game through it.
    /// </summary>
    public static ArcheryGame Instance;

    public event ArcheryEnd OnEnd;
    public event TargetEvent OnChanged;
    public event AStatusEvent OnStatusChanged;
    public event APopupEvent OnPopupChanged;
    public event ATimeEvent OnTimeChanged;
    public event APowerupEvent OnPowerupChanged;

    /// <summary>
    /// When set, OnChangedTurn runs PowerUpActivation on every turn, not just on the turn numbered
    /// randomPowerUp.
    /// </summary>
    [SerializeField] bool TestPowerUp;

    //Player
    [SerializeField] List<Animator> CharacterAnimations;
    Animator playerAnim;
    [SerializeField] ArcheryPlayer Player;

    //Target
    [SerializeField] List<ArcheryTargetStatus> Targets;
    /// <summary>
    /// Rebuilt by TargetRandomize and indexed by lane (0–3) in OnChangedStatus, so it needs at
    /// least as many entries as there are lanes in use, or the hit indexing goes out of range.
    /// </summary>
    [SerializeField] List<ArcheryTargetStatus> TargetOnField;
    /// <summary>
    /// Each entry is applied when the roll in PowerUpActivation falls in its [MinChance, MaxChance)
    /// range, so overlapping ranges apply more than one power-up.
    /// </summary>
    [SerializeField] List<PowerUpStatus> APowerup;
    [SerializeField] Break breakscript;

    /// <summary>
    /// Starts at 1 and is incremented after each ONTURN is started, so the first turn that ends
    /// makes it 2.
    /// </summary>
    int gameTurn;
    /// <summary>
    /// Rolled once per game in START and compared with gameTurn to fire a single power-up.
    /// </summary>
    int randomPowerUp;
    [SerializeField] int MaxTargetOnField;

    bool isGetInput;
    bool isEnemyFound;
    int comboTime;
    int comboCount;
    /// <summary>
    /// Multiplies points in OnPlayerSttChanged. It resets to 1 and grows on every fifth consecutive
    /// cleared turn by comboCount/5 × 0.25, e.g. 1 → 1.25 at combo 5, then 1.75 at 10, then 2.5 at
    /// 15.
    /// </summary>
    float comboMultiplier;

    public bool isGameover;
    /// <summary>
    /// While true, Update ignores all lane keys; the START, ONTURN and ONATTACK passes hold it true
    /// across their waits.
    /// </summary>
    bool onInputDelay;

    public Animator targetAnim;
    [SerializeField] Animator cameraAnim;

    //Target Grid Position
    [SerializeField] List<GameObject> Areas;
    [SerializeField] List<GameObject> AreaRandom;
    [SerializeField] List<GameObject> HitMarks;
    [SerializeField] GameObject dagger;
    [SerializeField] GameObject daggerFin;
    [SerializeField] DaggerController _testdagger;
    //0,1,2,3 = Left, Down, Right, Up

    //Popup Info
    [SerializeField] GameObject PopupPoint;
    [SerializeField] TextMesh PopupPointText;

    //Scene Phase
    [SerializeField] GameObject gameover;
    [SerializeField] GameObject startgame;

    [SerializeField] GameObject SlashParticle;
	[SerializeField] GameObject ChargeBar;
    [SerializeField] Animator BarAnim;

    //Camera Player
    [SerializeField] List<Camera> cameras;
    [SerializeField] List<GameObject> Canvases;

    //Timer
    int gameTime = 120;

    [SerializeField] ParticleSystem chargeParticle;
    [SerializeField] ParticleSystem chargeParticle2;
    [SerializeField] bool HasEnabled;

    //KeyboardHold
    bool isHold;
    /// <summary>
    /// One timer shared by all four lane keys. It accumulates Time.deltaTime while any lane key is
    /// down and is zeroed on each release, so holding two keys adds both frames' time into the same
    /// value.
    /// </summary>
    float keyHoldTime;

    KeyCode upButtonString;
    KeyCode downButtonString;
    KeyCode leftButtonString;
    KeyCode rightButtonString;
    /// <summary>
    /// Captured in Awake, before anything moves the target, so each START can put the target back
    /// at its scene position.
    /// </summary>
    Vector3 targetPos;
    bool onCharge;
    private void Awake()
    {
        Instance = this;
        targetPos = targetAnim.transform.localPosition;
    }

    public bool SoundOn;
    public int CharacterNumTest;
    public bool testCharacter;
    
    public Image CharacterImage;

    
    public PhaseArchery phase;
    /// <summary>
    /// Read-only view of the phase stored in the PhaseArchery wrapper.
    /// </summary>
    public PhasesArchery gamePhases
    {
        get { return phase.PhasesA; }
    }

    /// <summary>
    /// Each enable subscribes to controller changes and starts a fresh game, so disabling and
    /// re-enabling the component restarts the minigame.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.AddListener<ChangeController>(SetKeyCode);
        StartGame();
    }
    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<ChangeController>(SetKeyCode);
    }
    /// <summary>
    /// The event payload is ignored. Setting slots 0–3 fill up, down, left and right, which is not
    /// the lane order Update uses (left 0, down 1, right 2, up 3).
    /// </summary>
    private void SetKeyCode(ChangeController e)
    {
        upButtonString = GameSettingHandler.Instance.GetArcheryBattleKeyCode(0);
        downButtonString = GameSettingHandler.Instance.GetArcheryBattleKeyCode(1);
        leftButtonString = GameSettingHandler.Instance.GetArcheryBattleKeyCode(2);
        rightButtonString = GameSettingHandler.Instance.GetArcheryBattleKeyCode(3);
    }
    /// <summary>
    /// Resets player, combo and clock state and then enters START; keys are read here too because
    /// SetKeyCode otherwise runs only when a ChangeController event arrives.
    /// </summary>
    private void StartGame()
    {
        HasEnabled = true;
        Character_Init();
        SetKeyCode(new ChangeController(ControllerType.Keyboard));
        OnComboReset();
        gameTurn = 1;
        // The backend value is truncated to whole seconds.
        gameTime = (int)CalberixBackend.Instance.GetConstantValueFormula("KniveThrowingGametime");
        onInputDelay = true;
        daggerFin.SetActive(true);
        Player.HP = 100; Player.Point = 0;
        isGetInput = false;
        isEnemyFound = false;
        phase = new PhaseArchery();
        phase.PhasesA = PhasesArchery.START;
        Phase_OnPhaseChange();
    }

    /// <summary>
    /// The chosen model set is used as an index into CharacterAnimations, so it must lie within
    /// that list. Every other character model is hidden first, leaving only one active.
    /// </summary>
    private void Character_Init()
    {
        int latestModelSet;
        if (testCharacter)
        {
            latestModelSet = CharacterNumTest;
        }
        else
        {
            latestModelSet =PartyManager.Instance.StoryProgression.GetLatestModelSet("0");    
        }
        
        foreach (Animator item in CharacterAnimations)
        {
            item.gameObject.SetActive(false);    
        }

        playerAnim = CharacterAnimations[latestModelSet];
        playerAnim.gameObject.SetActive(true);
        CharacterImage.sprite = PartyManager.Instance.GetCharacter("0").GetAvatar();
    }

    /// <summary>
    /// Each run handles the current phase once and ends at the trailing yield break; the loop never
    /// repeats. ONNORMAL and ONDAMAGED do nothing, so the game then waits for input or the clock.
    /// </summary>
    IEnumerator PhaseRoutine()
    {
        while (true)
        {
            switch (phase.PhasesA)
            {
                case PhasesArchery.START:
                    if (SoundOn) { WwiseManager.Instance.PlayBG(WwiseManager.BGM.TargetHit_BGM); }
                    targetAnim.gameObject.SetActive(false);
                    cameras[0].gameObject.SetActive(true);
                    cameras[1].gameObject.SetActive(false);
                    // The intro takes 4.5 s plus the 2 s start banner below, so input is enabled
                    // 6.5 s after START begins.
                    yield return new WaitForSeconds(4.5f);
                    Canvases[0].SetActive(true);
                    if (OnStatusChanged != null) { OnStatusChanged(Player, comboCount); }
                    playerAnim.CrossFade("PlayerNone", 0.01f);
                    gameover.SetActive(false); startgame.SetActive(true);
                    foreach (GameObject item in Areas) { item.SetActive(true); }
                    targetAnim.transform.localPosition = targetPos;
                    targetAnim.gameObject.SetActive(true);
                    yield return new WaitForSeconds(2f);
                    isGameover = false;
                    startgame.SetActive(false);
                    if (OnStatusChanged != null) { OnStatusChanged(Player, comboCount); }
                    TargetRandomize(Targets);
                    onInputDelay = false;
                    // The game clock starts only here, after the intro, so the intro does not use
                    // up game time.
                    StartCoroutine(ComboTimeTick());
                    randomPowerUp = CalberixUtility.Random(10, 14);
                    BarAnim.CrossFade("ComboBar", 0.1f);
                    phase.PhasesA = PhasesArchery.ONNORMAL;
                    Phase_OnPhaseChange();

                    break;

                // Ending a turn while the bar is still in ComboBar counts as a cleared turn and
                // raises the combo. If the bar has reached ComboBarEnd, the player loses 10 HP and
                // the combo resets.
                case PhasesArchery.ONTURN:
                    comboTime = 0;
                    onInputDelay = true;
                    if (BarAnim.GetCurrentAnimatorStateInfo(0).IsName("ComboBar"))
                    {
                        BarAnim.CrossFade("ComboBarNone", 0.01f);
                        comboTime = 0;
                        comboCount += 1;
                        // The multiplier only grows when the new count is a multiple of 5; counts
                        // in between leave it unchanged.
                        if (comboCount % 5 == 0)
                        {
                            comboMultiplier += ((float)comboCount / 5f * 0.25f);
                        }
                    }
                    else if (BarAnim.GetCurrentAnimatorStateInfo(0).IsName("ComboBarEnd"))
                    {
                        if (isHold)
                        {
                            chargeParticle.Stop();
                            chargeParticle2.Stop();
                            isHold = false;
                            keyHoldTime = 0f;
                            WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge);
                            if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                        }

                        // This subtraction does not go through OnPlayerSttChanged, so reaching
                        // zero HP here is checked below and the value is not clamped.
                        Player.HP = Player.HP - 10;
                        OnPopupChanged(-10);
                        playerAnim.CrossFade("PlayerHit", 0.1f);
                        cameraAnim.CrossFade("CameraArcheryShake", 0.1f);
                        StartCoroutine(ParticleActive(0, 0.1f));
                        comboCount = 0;
                        comboMultiplier = 1f;
                        OnStatusChanged(Player, comboCount);
                        // Stops before the relayout so the game-over pass, started here, is the
                        // only one still running.
                        if (Player.HP <= 0) { phase.PhasesA = PhasesArchery.ONGAMEOVER; Phase_OnPhaseChange(); yield break; }
                    }

                    // Subscribers receive a null player here, with only the combo count changed.
                    OnStatusChanged(null, comboCount);

                    // Input stays blocked for 0.8 s plus the 0.4 s target wake below, 1.2 s in
                    // all, while the old marks are cleared and targets and areas are rerolled.
                    yield return new WaitForSeconds(0.8f);
                    
                    chargeParticle.Stop();
                    chargeParticle2.Stop();
                    foreach (GameObject mark in HitMarks)
                    {
                        mark.SetActive(false);
                    }
                    TargetRandomize(Targets);
                    RandomTargetArea();
                    targetAnim.CrossFade("TargetWake", 0.1f);
                    yield return new WaitForSeconds(0.4f);
                    onCharge = false;
                    onInputDelay = false;
                    daggerFin.SetActive(true);
                    phase.PhasesA = PhasesArchery.ONNORMAL;
                    Phase_OnPhaseChange();
                    // The master list is shuffled after the field is built, which changes which
                    // enemy the next TargetRandomize picks first.
                    Targets = ShuffleList(Targets);
                    break;

                // Follows a hit that left the target standing: it locks input for 0.4 s and
                // returns to ONNORMAL without changing targets.
                case PhasesArchery.ONATTACK:
                    onInputDelay = true;
                    yield return new WaitForSeconds(0.4f);
                    onInputDelay = false;
                    daggerFin.SetActive(true);
                    foreach (GameObject mark in HitMarks)
                    {
                        mark.SetActive(false);
                    }
                    phase.PhasesA = PhasesArchery.ONNORMAL;
                    Phase_OnPhaseChange();

                    break;

                case PhasesArchery.ONNORMAL:
                    break;

                case PhasesArchery.ONDAMAGED:
                    break;

                // The ending runs 1 + 1 + 3 + 3 = 8 s before the final points are sent out in the
                // close event.
                case PhasesArchery.ONGAMEOVER:
                    isGameover = true;
                    if (OnEnd != null) { OnEnd(); }
                    yield return new WaitForSeconds(1f);
                    playerAnim.CrossFade("PlayerWinBattle", 0.1f);
                    yield return new WaitForSeconds(1f);
                    Canvases[0].SetActive(false);
                    cameras[0].gameObject.SetActive(false);
                    cameras[1].gameObject.SetActive(true);
                    yield return new WaitForSeconds(3f);
                    gameover.SetActive(true);
                    yield return new WaitForSeconds(3f);
                    EventManager.Instance.TriggerEvent(new CloseMiniGameScoreEvent(Player.Point, MiniGameType.KniveThrowing));
                    break;
            }
            yield break;
        }
    }

    /// <summary>
    /// The coroutine is started by name so that ComboTimeTick can stop it with
    /// StopCoroutine("PhaseRoutine") when time runs out.
    /// </summary>
    public void Phase_OnPhaseChange()
    {
        StartCoroutine("PhaseRoutine");
    }

    void Update()
    {
        // After game over, the hold state is cleared every frame so that no charge survives.
        if (phase.PhasesA == PhasesArchery.ONGAMEOVER)
        {
            isHold = false;
            keyHoldTime = 0f;
            return;
        }

        // Lane input is read only while global status flag 2 is false, the game is running, and no
        // phase pass has input locked.
        if (!GlobalGameStatus.Instance.StateStatus[2] && !isGameover && !onInputDelay)
        {
            if (Input.GetKey(leftButtonString))
            {
                // A hold that is between 0.5 and 0.6 s shows the charge bar, plays the counter
                // pose and starts the charge sound; the other three lanes use the same thresholds.
                if (keyHoldTime > 0.5f && keyHoldTime < 0.6f)
                {
                    if (!ChargeBar.activeSelf)
                    {
                        ChargeBar.SetActive(false);
                        ChargeBar.SetActive(true);
                    }
                    playerAnim.CrossFade("PlayerCounter", 0.05f);
                    if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                }
                else if (keyHoldTime > 0.6f)
                {
                    // Beyond 1.8 s the full-charge particle plays, and from 0.6 to 1.8 s the
                    // partial one plays.
                    if (keyHoldTime > 1.8f) { chargeParticle.Play(); }
                    else { chargeParticle2.Play(); }
                }

                isHold = true;
                keyHoldTime += Time.deltaTime;
            }

            // Releases under 0.2 s and from 0.2 to under 1.8 s both deal 1 damage; 1.8 s or more
            // deals 30 and earns five times the points. For example, a 2.0 s hold on the left lane
            // calls OnChangedStatus(0, 30).
            if (Input.GetKeyUp(leftButtonString))
            {
                if (SoundOn) { WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                if (!onInputDelay && keyHoldTime < 0.2f)
                {
                    OnChangedStatus(0, 1); //Short Tab
                    StartCoroutine(MarksInactivated(0)); 
                }
                else if(!onInputDelay && keyHoldTime >= 1.8f)
                {
                    OnChangedStatus(0, 30); //Long Tab
                    StartCoroutine(MarksInactivated(0));
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                }
                else if (!onInputDelay && keyHoldTime >= 0.2f && keyHoldTime < 1.8f)
                {
                    chargeParticle.Stop();
                    chargeParticle2.Stop();
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                    OnChangedStatus(0, 1); //Medium Tab
                    StartCoroutine(MarksInactivated(0));
                }

                isHold = false;
                keyHoldTime = 0f;
            }

            // Lane 1, handled exactly like lane 0.
            if (Input.GetKey(downButtonString))
            {
                if (keyHoldTime > 0.5f && keyHoldTime < 0.6f)
                {
                    if (!ChargeBar.activeSelf)
                    {
                        ChargeBar.SetActive(false);
                        ChargeBar.SetActive(true);
                    }
                    playerAnim.CrossFade("PlayerCounter", 0.05f);
                    if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                }
                else if (keyHoldTime > 0.6f)
                {
                    if (keyHoldTime > 1.8f) { chargeParticle.Play(); }
                    else { chargeParticle2.Play(); }
                }

                isHold = true;
                keyHoldTime += Time.deltaTime;
            }

            if (Input.GetKeyUp(downButtonString))
            {
                if (SoundOn) { WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                if (!onInputDelay && keyHoldTime < 0.2f)
                {
                    OnChangedStatus(1, 1); //Short Tab
                    StartCoroutine(MarksInactivated(1));
                }
                else if (!onInputDelay && keyHoldTime >= 1.8f)
                {
                    OnChangedStatus(1, 30); //Long Tab
                    StartCoroutine(MarksInactivated(1));
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                }
                else if (!onInputDelay && keyHoldTime >= 0.2f && keyHoldTime < 1.8f)
                {
                    chargeParticle.Stop();
                    chargeParticle2.Stop();
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                    OnChangedStatus(1, 1); //Medium Tab
                    StartCoroutine(MarksInactivated(1));
                }

                isHold = false;
                keyHoldTime = 0f;
            }

            // Lane 2, handled exactly like lane 0.
            if (Input.GetKey(rightButtonString))
            {
                if (keyHoldTime > 0.5f && keyHoldTime < 0.6f)
                {
                    if (!ChargeBar.activeSelf)
                    {
                        ChargeBar.SetActive(false);
                        ChargeBar.SetActive(true);
                    }
                    playerAnim.CrossFade("PlayerCounter", 0.05f);
                    if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                }
                else if (keyHoldTime > 0.6f)
                {
                    if (keyHoldTime > 1.8f) { chargeParticle.Play(); }
                    else { chargeParticle2.Play(); }
                }

                isHold = true;
                keyHoldTime += Time.deltaTime;

            }

            if (Input.GetKeyUp(rightButtonString))
            {
                if (SoundOn) { WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                if (!onInputDelay && keyHoldTime < 0.2f)
                {
                    OnChangedStatus(2, 1); //Short Tab
                    StartCoroutine(MarksInactivated(2));
                }
                else if (!onInputDelay && keyHoldTime >= 1.8f)
                {
                    OnChangedStatus(2, 30); //Long Tab
                    StartCoroutine(MarksInactivated(2));
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                }
                else if (!onInputDelay && keyHoldTime >= 0.2f && keyHoldTime < 1.8f)
                {
                    chargeParticle.Stop();
                    chargeParticle2.Stop();
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                    OnChangedStatus(2, 1); //Medium Tab
                    StartCoroutine(MarksInactivated(2));
                }

                isHold = false;
                keyHoldTime = 0f;
            }

            // Lane 3, handled exactly like lane 0.
            if (Input.GetKey(upButtonString))
            {
                if (keyHoldTime > 0.5f && keyHoldTime < 0.6f)
                {
                    if (!ChargeBar.activeSelf)
                    {
                        ChargeBar.SetActive(false);
                        ChargeBar.SetActive(true);
                    }
                    playerAnim.CrossFade("PlayerCounter", 0.05f);
                    if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                }
                else if (keyHoldTime > 0.6f)
                {
                    if (keyHoldTime > 1.8f) { chargeParticle.Play(); }
                    else { chargeParticle2.Play(); }
                }

                isHold = true;
                keyHoldTime += Time.deltaTime;
            }

            if (Input.GetKeyUp(upButtonString))
            {
                if (SoundOn) { WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge); }
                if (!onInputDelay && keyHoldTime < 0.2f)
                {
                    OnChangedStatus(3, 1); //Short Tab
                    StartCoroutine(MarksInactivated(3));
                }
                else if (!onInputDelay && keyHoldTime >= 1.8f)
                {
                    OnChangedStatus(3, 30); //Long Tab
                    StartCoroutine(MarksInactivated(3));
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                }
                else if (!onInputDelay && keyHoldTime >= 0.2f && keyHoldTime < 1.8f)
                {
                    chargeParticle.Stop();
                    chargeParticle2.Stop();
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                    OnChangedStatus(3, 1); //Medium Tab
                    StartCoroutine(MarksInactivated(3));
                }

                isHold = false;
                keyHoldTime = 0f;
            }
        }

        // Hides the charge bar whenever no key is being held, including after game over.
        if(!isHold && ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
    }      

    //Change Target HP, Change Player HP, ReCount Target Entering, ChangeComboCount
    void OnChangedStatus(int value, int hpDec)
    {
        // The whole hit is discarded while the combo bar sits in ComboBarEnd, leaving the turn to
        // end through OnChangedTurn.
        if (!BarAnim.GetCurrentAnimatorStateInfo(0).IsName("ComboBarEnd"))
        {
			// TargetOnField holds copies, so this damage never changes the configured Targets
			// entries.
			TargetOnField[value].HP = TargetOnField[value].HP - hpDec; //Left = 0, Down = 1, Right = 2, Up = 3

            // Dis is added to player HP. A charged hit multiplies the base points by 5 before the
            // combo multiplier, e.g. 10 points × 5 × 1.25 = 62.5, which Mathf.RoundToInt rounds to
            // the even 62.
            if (hpDec > 1) { OnPlayerSttChanged(TargetOnField[value].Dis, TargetOnField[value].point * 5); }
            else { OnPlayerSttChanged(TargetOnField[value].Dis, TargetOnField[value].point); }

            //Player
            if (TargetOnField[value].Dis < 0)
            {
				if (isHold)
                {
                    chargeParticle.Stop();
                    chargeParticle2.Stop();
                    isHold = false;
                    keyHoldTime = 0f;
                    WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge);
                    if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                }

                OnComboReset();
                playerAnim.CrossFade("PlayerHitAttack", 0.05f);
                if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_KnifeThrowing); }
                cameraAnim.CrossFade("CameraArcheryShake", 0.1f);
                StartCoroutine(ParticleActive(0, 0.3f));
                breakscript.OnBreakActive(value);
                if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_Explode); }
                OnChangedTurn();
            }
            else
            {
                //Player
                playerAnim.CrossFade("PlayerNone", 0.01f);
                playerAnim.CrossFade("PlayerLightAttack", 0.05f);
                if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_KnifeThrowing); }

                // The turn ends only when the enemy's HP reaches zero; otherwise ONATTACK gives a
                // short lockout and the same field stays.
                if (TargetOnField[value].HP <= 0)
                {
                    BarAnim.CrossFade("ComboBarNone", 0.01f);
                    breakscript.OnBreakActive(value);
                    if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_Explode); }
                    OnChangedTurn();
                }
                else
                {
                    phase.PhasesA = PhasesArchery.ONATTACK;
                    Phase_OnPhaseChange();
                }
            }

            //Using New Dagger Code
            dagger.SetActive(true);
            daggerFin.SetActive(false); 
            _testdagger.MoveTowardsObj(Areas[value]);
        }
    }

    /// <summary>
    /// Adds hp to the player and shows a popup only for losses. Points are scaled by the combo
    /// multiplier, then Point is clamped to at least 0 and HP to at most 100. HP is not clamped at
    /// 0; reaching 0 or less starts game over.
    /// </summary>
    void OnPlayerSttChanged(int hp, int point)
    {
        Player.HP += hp;
        if (hp < 0) { OnPopupChanged(hp); }

        // Turns the integer points into a float so the multiplier can scale them.
        float temp = float.Parse(point.ToString()) * comboMultiplier;
        Player.Point += Mathf.RoundToInt(temp);

        if (Player.Point <= 0) { Player.Point = 0; }
        if (Player.HP >= 100) { Player.HP = 100; }
        if (Player.HP <= 0) { phase.PhasesA = PhasesArchery.ONGAMEOVER; Phase_OnPhaseChange(); }

        OnStatusChanged(Player, comboCount);
    }

    /// <summary>
    /// Ignored once game over has begun. Starting ONTURN runs that pass at once up to its first
    /// wait, so HP loss there can switch to ONGAMEOVER before the power-up check below.
    /// </summary>
    public void OnChangedTurn()
    {
        if (phase.PhasesA != PhasesArchery.ONGAMEOVER)
        {
            isEnemyFound = false;
            phase.PhasesA = PhasesArchery.ONTURN;
            Phase_OnPhaseChange();
            gameTurn++;
            // With randomPowerUp between 10 and 14, the power-up fires on the turn end that brings
            // gameTurn to that number; later turns pass it, so it fires once per game unless
            // TestPowerUp is set.
            if ((gameTurn == randomPowerUp || TestPowerUp) && phase.PhasesA != PhasesArchery.ONGAMEOVER) { PowerUpActivation(); }
        }        
    }

    //List of PowerUp Activation
    void PowerUpActivation()
    {
        // Rolls once, and every entry whose range contains the roll is applied; if no range
        // matches, nothing happens.
        int randomChancePowerUp = CalberixUtility.Random(0, 250);

        foreach (PowerUpStatus item in APowerup)
        {
            if (randomChancePowerUp >= item.MinChance && randomChancePowerUp < item.MaxChance)
            {
                // The message names only the first non-zero of HP, Point and Time in that order,
                // yet all three values are applied below.
                string temptext = string.Empty;
                if (item.HP > 0)
                {
                    temptext = CalberixBackend.Instance.GetLanguageData("Archery_HPAdd", false) + " " + item.HP;
                }
                else if (item.HP < 0)
                {
                    temptext = CalberixBackend.Instance.GetLanguageData("Archery_HPReduce", false) + " " + item.HP;
                }
                else if (item.Point > 0)
                {
                    temptext = CalberixBackend.Instance.GetLanguageData("Archery_PointAdd", false) + " " + item.Point;
                }
                else if (item.Point < 0)
                {
                    temptext = CalberixBackend.Instance.GetLanguageData("Archery_PointReduce", false) + " " + item.Point;
                }
                else if (item.Time > 0)
                {
                    temptext = CalberixBackend.Instance.GetLanguageData("Archery_TimeAdd", false) + " " + item.Time;
                }
                else if (item.Time < 0)
                {
                    temptext = CalberixBackend.Instance.GetLanguageData("Archery_TimeReduce", false) + " " + item.Time;
                }

                if (temptext.Length > 0) { OnPowerupChanged(temptext); }
                // HP and Point go through OnPlayerSttChanged, so the points are scaled by the
                // combo multiplier and an HP loss can end the game; Time is added to the clock
                // directly.
                OnPlayerSttChanged(item.HP, item.Point);
                gameTime += item.Time;
            }
        }
    }

    //Timer Combo and GamePlay
    IEnumerator ComboTimeTick()
    {
        // isGameover is checked before the 1 s wait, not after it. Each tick starts the next one,
        // so exactly one chain runs per game, ending when the game is over or the clock reaches 0.
        if (!isGameover)
        {
            yield return new WaitForSeconds(1);
            gameTime--;
            comboTime++;
            TimeDivide(gameTime);

            if (gameTime > 0)
            {
                StartCoroutine(ComboTimeTick());
            }
            else
            {
                // Stops any running phase pass, such as an ONTURN wait, and then starts the
                // game-over pass so that only it runs.
                phase.PhasesA = PhasesArchery.ONGAMEOVER;
                BarAnim.CrossFade("ComboBarNone", 0.01f);
                WwiseManager.Instance.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge);
                chargeParticle.Stop();
                chargeParticle2.Stop();
                playerAnim.CrossFade("PlayerNone", 0.05f);
                if (ChargeBar.activeSelf) { ChargeBar.SetActive(false); }
                StopCoroutine("PhaseRoutine");
                Phase_OnPhaseChange();
            }
        }
    }

    /// <summary>
    /// Splits seconds for display, e.g. 125 gives 2 minutes and 5 seconds.
    /// </summary>
    void TimeDivide(int e)
    {
        int temp_min = e / 60;
        int temp_sec = e % 60;
        OnTimeChanged(temp_min, temp_sec);
    }

    //Target Position
    void TargetRandomize(List<ArcheryTargetStatus> targets)
    {
        // An index of -1 shows no hit mark and only plays the hit sound.
        StartCoroutine(MarksInactivated(-1));
        TargetOnField.Clear();
        isEnemyFound = false;

        // Takes only the first Easy, Medium or Prostege entry in list order as the single enemy
        // for the field.
        for (int i = 0; i < targets.Count; i++)
        {
            if (!isEnemyFound)
            {
                if (targets[i].type == ArcheryTargetType.Easy || targets[i].type == ArcheryTargetType.Medium || targets[i].type == ArcheryTargetType.Prostege)
                {
                    ArcheryTargetStatus getEnemy = new ArcheryTargetStatus(targets[i]);
                    TargetOnField.Add(getEnemy);
                    isEnemyFound = true;
                }
            }
        }

        // Fills the remaining slots up to MaxTargetOnField with NPC or Player entries in list
        // order; entries of other types are skipped. If no enemy was found, every slot is a
        // non-enemy.
        for (int i = 0; i < targets.Count; i++)
        {
            if (TargetOnField.Count < MaxTargetOnField)
            {
                if (targets[i].type == ArcheryTargetType.NPC || targets[i].type == ArcheryTargetType.Player)
                {
                    ArcheryTargetStatus getUnEnemy = new ArcheryTargetStatus(targets[i]);
                    TargetOnField.Add(getUnEnemy);
                }
            }
        }

        // Shuffled so the enemy's lane changes from turn to turn.
        TargetOnField = ShuffleList(TargetOnField);

        if (OnChanged != null) { OnChanged(TargetOnField); }
    }

    /// <summary>
    /// Fisher–Yates shuffle done in place; it returns the same list it was given. The modulo keeps
    /// k below n whether or not Random's upper bound is inclusive.
    /// </summary>
    List<ArcheryTargetStatus> ShuffleList(List<ArcheryTargetStatus> targets)
    {
        int n = targets.Count;
        while (n > 1)
        {
            int k = (CalberixUtility.Random(0, n) % n);
            n--;
            ArcheryTargetStatus temp = targets[k];
            targets[k] = targets[n];
            targets[n] = temp;
        }

        return targets;
    }

    /// <summary>
    /// Places each area at its matching AreaRandom anchor, offset by up to ±1.5 on x and z, so
    /// AreaRandom needs at least as many entries as Areas.
    /// </summary>
    void RandomTargetArea()
    {
        foreach(GameObject item in Areas) { item.SetActive(true); }

        for (int i = 0; i < Areas.Count; i++)
        {
            float randomPosX = CalberixUtility.Random(-1.5f, 1.5f);
            float randomPosY = CalberixUtility.Random(-1.5f, 1.5f);

            Areas[i].transform.position = new Vector3(AreaRandom[i].transform.position.x + randomPosX, 0, AreaRandom[i].transform.position.z + randomPosY);
            // The local y is zeroed after the world placement, so each area sits flat in its
            // parent's plane.
            Areas[i].transform.localPosition = Vector3.Scale(Areas[i].transform.localPosition, new Vector3(1, 0, 1));
        }
    }

    /// <summary>
    /// Shows the popup 2 units above the given lane's area after 0.5 s.
    /// </summary>
    IEnumerator ActvPopupPoint(int value)
    {
        yield return new WaitForSeconds(0.5f);
        PopupPoint.gameObject.SetActive(true);
        PopupPoint.transform.position = new Vector3(Areas[value].transform.position.x, Areas[value].transform.position.y + 2, Areas[value].transform.position.z);
    }

    /// <summary>
    /// Returns the combo to zero with a multiplier of 1 and resets the bar animation.
    /// </summary>
    void OnComboReset()
    {
        comboTime = 0; comboCount = 0; comboMultiplier = 1f;
        BarAnim.CrossFade("ComboBarNone", 0.01f);
    }

    /// <summary>
    /// Shows the lane's hit mark after 0.05 s; the marks are hidden again by the ONTURN and
    /// ONATTACK passes.
    /// </summary>
    IEnumerator MarksInactivated(int i)
    {
        yield return new WaitForSeconds(0.05f);
        if (i > -1) { HitMarks[i].SetActive(true); }
        if (SoundOn) { WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.TargetHit_StoneHit); }
        yield return new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// Enables the slash effect after the given delay.
    /// </summary>
    IEnumerator ParticleActive(int id, float time)
    {
        yield return new WaitForSeconds(time);
        SlashParticle.SetActive(true);
    }

    public delegate void APopupEvent(int hp);
    public delegate void APowerupEvent(string poweruptext);
    public delegate void AStatusEvent(ArcheryPlayer playerStatus, int comboCount);
    public delegate void ATimeEvent(int m, int s);
    public delegate void ArcheryEnd();
    public delegate void TargetEvent(List<ArcheryTargetStatus> e);
}

[System.Serializable]
public class PhaseArchery
{
    /// <summary>
    /// Wraps the current phase so that reads and writes of it go through one object.
    /// </summary>
    private PhasesArchery phase;
    public PhaseArchery() { }
    public PhasesArchery PhasesA { get { return phase; } set { phase = value; } }
}
