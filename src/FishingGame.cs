/*
 * Runs the fishing minigame as a chain of phases. Each phase is started by Phase_OnPhaseChange_F,
 * which launches PhaseRoutine to play that phase's animations and timed steps once. START leads to
 * ONMASH, where the mash result comes back through AutoAddFishData to choose a fish and move on to
 * ONTURN. Bar hits arrive from MoveBar.OnFishHit in OnHitFish, and bar timeouts arrive from
 * FishingBarEvent in FailBarHit. DamageFish then picks the next phase: another bar (ONATTACK), a
 * catch (ONNORMAL) or ONGAMEOVER. Player, fish, the combo values and LimitCount are shared state,
 * reported to listeners through StatusChanged and FishStatusChanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FishingGame : MonoBehaviour
{

    public static FishingGame Instance;
    /// <summary>
    /// onReset is true at start and after misses, and false when points are added.
    /// </summary>
    public delegate void FishOnStatusChanged(FishingPlayer player, int limitCount, int combocount, bool onReset);
    public event FishOnStatusChanged StatusChanged;

    /// <summary>
    /// isChangedArea is true when a new fish is chosen, and isPopuphit is true after a bar hit.
    /// </summary>
    public delegate void FishStatusEvent(Fish fish, AreaType typeArea, bool isChangedArea, bool isPopuphit);
    public event FishStatusEvent FishStatusChanged;

    public delegate void FishMoveEvent();
    /// <summary>
    /// Invoked in ONATTACK without a null check, so it needs a subscriber by then.
    /// FishStatusChanged is used the same way in DamageFish and AutoAddFishData.
    /// </summary>
    public event FishMoveEvent FishMoveChanged;

    //Config
    public List<Fish> Fishes;
    public FishingPlayer Player;
    //Animator
    public List<GameObject> Buttons;
    public List<Animator> FishAnims;
    public List<Animator> CharacterAnimations;
    public Animator CanvasAnims;
    public int RandomButtonId;
    public Fish fish;
    /// <summary>
    /// Counts the remaining mash rounds. ONMASH decrements it on entry, so starting from 5 the
    /// fifth catch finds 0 and the game ends.
    /// </summary>
    public int LimitCount = 5;

    [SerializeField]
    MoveBar moveBarScript;
    [SerializeField]
    RectTransform HitBar;
    [SerializeField]
    RectTransform first;
    [SerializeField]
    RectTransform last;
    public Animator MainCameraFishing;


    //&& Animator
    public Animator BarAnim;
    public Animator InfoFishAnim;
    //FishingUI

    [SerializeField]
    GameObject ButtonObjs;
    [SerializeField]
    GameObject MashingBar;

    [SerializeField]
    GameObject TurnBar;
    [SerializeField]
    GameObject Line;

    public bool isGameOver;
    [SerializeField]
    GameObject StartBoard;

    //&& Logic Game


    int gameTime;
    float comboTime;
    /// <summary>
    /// Starts at 1 and is raised on every second consecutive perfect hit.
    /// </summary>
    float comboMultiplier;
    int comboCount;


    // SetActive Animator
    private Animator FishAnim = new Animator();
    private Animator PlayerAnim = new Animator();



    public bool SoundOn;
    public bool TestCharacter;
    public int CharacterId;
    [HideInInspector]
    public int rndAddFish;
    [HideInInspector]
    public int CharacterNum;


    public PhaseFishing phase;

    public PhasesFishing gamePhases
    {
        get { return phase.PhasesF; }
    }
    private void Start()
    {
        // Instance is set here, not in Awake, so scripts that read it need Start to have run
        // first.
        Instance = this;
    }

    void OnEnable()
    {
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {

        // OnEnable runs before Start on the first enable. Waiting one frame means Start has
        // already set Instance before setup continues.
        yield return null;
        LimitCount = 5;
        comboTime = 0;
        comboMultiplier = 1;
        comboCount = 1;


        Player.Point = 0;
        Player.HP = 100;
        // Subscribes to bar hits each time the object is enabled. OnDisable removes the handler
        // again.
        moveBarScript.OnFishHit += new MoveBar.FishHitEvent(OnHitFish);


        Character_Init();

        if(StatusChanged != null)
        {
            StatusChanged.Invoke(Player, LimitCount, comboCount, true);
        }

        phase = new PhaseFishing();
        phase.PhasesF = PhasesFishing.START;
        // Starting the START phase begins the whole phase chain.
        Phase_OnPhaseChange_F();

    }
    void Character_Init()
    {
        if(TestCharacter)
        {
            CharacterNum = CharacterId;
        }
        else
        {
            // The returned number is used directly as an index into CharacterAnimations, so it
            // must be within that list.
            CharacterNum = PartyManager.Instance.StoryProgression.GetLatestModelSet("0");
        }

        // All character models are hidden first, so only the chosen one stays visible.
        foreach (Animator Anims in CharacterAnimations)
        {
            Anims.gameObject.SetActive(false);

        }
        PlayerAnim = CharacterAnimations[CharacterNum];
        PlayerAnim.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Removing with a new delegate works because C# delegates are equal when they point to the
        // same target and method.
        moveBarScript.OnFishHit -= new MoveBar.FishHitEvent(OnHitFish);
    }

    /// <summary>
    /// Each run handles only the current phase: the switch ends in break and then yield break, so
    /// the while loop never repeats. The next phase starts only when PhasesF is set and
    /// Phase_OnPhaseChange_F is called again.
    /// </summary>
    IEnumerator PhaseRoutine()
    {
        while (true)
        {
            switch (phase.PhasesF)
            {
                case PhasesFishing.START:
                    if (SoundOn)
                    {
                        WwiseManager.Instance.PlayBG(WwiseManager.BGM.Fishing_BGM);
                    }
                    StartBoard.SetActive(true);
                    CanvasAnims.CrossFade("Fishing_StartCanvas", 0.05f);
                    isGameOver = false;
                    PlayerAnim.CrossFade("Idle", 0.1f);
                    MainCameraFishing.CrossFade("Catch_AfterCam", 0.1f);

                    // The start board shows for 2 seconds, and after one more second the first
                    // mash round begins.
                    yield return new WaitForSeconds(2f);
                    StartBoard.SetActive(false);
                    if (StatusChanged != null)
                    {
                        StatusChanged.Invoke(Player, LimitCount, comboCount, true);
                    }

                    yield return new WaitForSeconds(1f);
                    phase.PhasesF = PhasesFishing.ONMASH;
                    Phase_OnPhaseChange_F();

                    break;
                case PhasesFishing.ONTURN:
                    // Hiding the mash bar ends the mash round before the cast animation plays.
                    MashingBar.SetActive(false);

                    if (SoundOn)
                    {
                        WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fishing_CastBait);
                    }

                    FishAnim.CrossFade("Fishing_NoneFish", 0.05f);
                    MainCameraFishing.CrossFade("HitCam", 0.05f);
                    PlayerAnim.CrossFade("BaitCast", 0.1f);

                    yield return new WaitForSeconds(1.5f);
                    Line.SetActive(true);
                    yield return new WaitForSeconds(0.5f);
                    // After a 2-second cast, the timed bar, a random button prompt and the moving
                    // bar appear together.
                    TurnBar.SetActive(true);
                    BarAnim.CrossFade("FishingBarTimed", 0.01f);
                    Addbutton();
                    moveBarScript.gameObject.SetActive(true);
                    break;
                case PhasesFishing.ONATTACK:
                    // This phase follows a hit that did not finish the fish. It restarts the timed
                    // bar with a new button and a new hit-zone position.
                    FishMoveChanged.Invoke();
                    
                        PlayerAnim.CrossFade("IdleHooked", 0.1f);
                        MainCameraFishing.CrossFade("Fishing_Shake", 0.05f);

                    yield return new WaitForSeconds(0.3f);
                    BarAnim.CrossFade("FishingBarTimed", 0.01f);
                    Addbutton();
                    OnBarRandomize();
                    break;
                case PhasesFishing.ONNORMAL:
                    Line.SetActive(false);
                    MainCameraFishing.CrossFade("CatchCam", 0.1f);
                    FishAnim.CrossFade("Fishing_LargeFish", 0.05f);

                    // The catch sounds play on their own coroutine, so their timing does not hold
                    // up this phase.
                    StartCoroutine(DelayGetFish());

                    moveBarScript.gameObject.SetActive(false);
                    TurnBar.SetActive(false);
                    yield return new WaitForSeconds(2f);

                    InfoFishAnim.CrossFade("UI_CatchFishOn", 0.1f);
                    yield return new WaitForSeconds(2f);
                    // LimitCount was already decremented when this round's ONMASH began.
                    if (LimitCount > 0)
                    {
                        phase.PhasesF = PhasesFishing.ONMASH;
                        Phase_OnPhaseChange_F();
                    }
                    else
                    {
                        isGameOver = true;
                        phase.PhasesF = PhasesFishing.ONGAMEOVER;
                        Phase_OnPhaseChange_F();
                    }
                    break;
                case PhasesFishing.ONMASH:
                    // Decremented before the mash, so each round uses up one count even if it ends
                    // in game over.
                    LimitCount--;
                    PlayerAnim.CrossFade("Idle", 0.1f);
                    MainCameraFishing.CrossFade("MashingCam", 0.1f);

                    yield return new WaitForSeconds(1f);
                    MashingBar.SetActive(true);
                    break;
                case PhasesFishing.ONGAMEOVER:
                    Line.SetActive(false);
                    yield return new WaitForSeconds(0.5f);
                    CanvasAnims.CrossFade("Fishing_OffCanvas", 0.05f);
                    MainCameraFishing.CrossFade("CatchCam", 0.1f);
                    moveBarScript.gameObject.SetActive(false);
                    TurnBar.SetActive(false);

                    yield return new WaitForSeconds(4f);
                    // The final score reaches the event system 4.5 seconds after game over starts.
                    EventManager.Instance.TriggerEvent(new CloseMiniGameScoreEvent(Player.Point, MiniGameType.Fishing));
                    break;
            }
            yield break;
        }
    }

    IEnumerator DelayGetFish()
    {
        // The two sounds play 0.5 s and 1.1 s after the catch begins.
        yield return new WaitForSeconds(0.5f);
        if(SoundOn)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fishing_GetFish);
        }
        yield return new WaitForSeconds(0.6f);
        if(SoundOn)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fishing_FishPopup);
        }
    }


    public void Phase_OnPhaseChange_F()
    {
        StartCoroutine(PhaseRoutine());
    }

    void OnBarRandomize()
    {
        // Places the hit zone at a random x between the world positions of first and last, keeping
        // its y and z.
        float rnd = CalberixUtility.Random(first.position.x, last.position.x);
        HitBar.position = new Vector3(rnd, HitBar.position.y, HitBar.position.z);
    }


    /// <summary>
    /// A miss costs 10 HP and resets the combo. Passing AreaType.None makes DamageFish use up all
    /// of the fish's PoorChances, which sends the game to ONGAMEOVER.
    /// </summary>
    public void FailBarHit()
    {
        Player.HP -= 10;
        comboCount = 0;
        comboMultiplier = 1;

        DamageFish(0, 1, AreaType.None);

        if (StatusChanged != null)
        {
            StatusChanged.Invoke(Player, LimitCount, comboCount, true);
        }
        if (Instance.SoundOn)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.Fishing_MissHit);
        }
        Instance.MainCameraFishing.CrossFade("Pull_FishShake", 0.01f);
    }

    void OnHitFish(FishingArea e)
    {
        if (isGameOver)
        {
            return;
        }
        // A press after the combo bar has reached its end state counts as a miss.
        if (BarAnim.GetCurrentAnimatorStateInfo(0).IsName("FishingComboBarEnd"))
        {
            FailBarHit();
        }
        else if (BarAnim.GetCurrentAnimatorStateInfo(0).IsName("FishingBarTimed"))
        {
            // Moving the bar out of the timed state means a second press for the same bar goes to
            // the final else branch and counts as a miss.
            BarAnim.CrossFade("FishingComboBarNone", 0.01f);
            if(e.TypeArea == AreaType.Perfect)
            {
                // Combo example: comboCount 1 becomes 2, which is even, so the multiplier is 1 +
                // 2/2 = 2. At 3 it stays 2, and at 4 it becomes 1 + 2 = 3.
                comboCount += 1;
                if (comboCount % 2 == 0)
                {
                    comboMultiplier = 1;
                    comboMultiplier += (comboCount / 2f) * 1.0f;
                }
            }
            else if (e.TypeArea == AreaType.None)
            {
                // FailBarHit already ended the game, so scoring and DamageFish below are skipped
                // for this hit.
                FailBarHit();
                return;
            }
            else
            {
                // Any hit that is neither Perfect nor None breaks the combo, yet it still scores
                // at multiplier 1 and damages the fish below.
                comboCount = 0;
                comboTime = 0;
                comboMultiplier = 1;
            }


            comboTime = 0;
            // The int point value is turned into a float and scaled, so 10 points at multiplier 2
            // adds 20.
            float point = float.Parse(e.Point.ToString()) * comboMultiplier;
            AddPoint(Mathf.RoundToInt(point));
            DamageFish(e.Damage, e.PoorDamage, e.TypeArea);
        }
        else
        {
            FailBarHit();
        }
    }

    void AddPoint(int point)
    {
        Player.Point += point;

        if (StatusChanged != null)
        {
            StatusChanged.Invoke(Player, LimitCount, comboCount, false);
        }
    }

    /// <summary>
    /// The fish's catch value is added 3 seconds after it is landed, to match the catch animation.
    /// </summary>
    IEnumerator AddPointOnPull(int point)
    {
        yield return new WaitForSeconds(3f);

        Player.Point += point;

        if (StatusChanged != null)
        {
            StatusChanged.Invoke(Player, LimitCount, comboCount, false);
        }
    }

    void DamageFish(int damage, int poorDamage, AreaType typeArea)
    {

        if(typeArea == AreaType.None)
        {
            // A None area sets poorDamage to all of the remaining PoorChances, so PoorChances
            // drops to 0.
            poorDamage = fish.PoorChances;
        }
        fish.PoorChances -= poorDamage;
        fish.HP -= damage;
        FishStatusChanged.Invoke(fish, typeArea, false, true);

        // PoorChances is checked before HP, so a hit that empties both ends the game instead of
        // landing the fish.
        if(fish.PoorChances <= 0)
        {
            isGameOver = true;
            phase.PhasesF = PhasesFishing.ONGAMEOVER;
            Phase_OnPhaseChange_F();
            PlayerAnim.CrossFade("PullFail", 0.5f);
        }
        else if (fish.HP <= 0)
        {
            PlayerAnim.CrossFade("PullSuccess", 0.1f);
            StartCoroutine(AddPointOnPull(fish.Point));
            phase.PhasesF = PhasesFishing.ONNORMAL;
            Phase_OnPhaseChange_F();
        }
        else
        {
            phase.PhasesF = PhasesFishing.ONATTACK;
            Phase_OnPhaseChange_F();
        }
    }

    /// <summary>
    /// Adds one to comboTime each second until game over, by restarting itself after every tick.
    /// </summary>
    IEnumerator ComboTimeTick()
    {
        yield return new WaitForSeconds(1);

        if (!isGameOver)
        {
            comboTime++;
            StartCoroutine(ComboTimeTick());
        }
    }

    public void AutoAddFishData(float value)
    {
        // Mash value bands after clamping: up to 0.25 picks fish 0, up to 0.5 picks from
        // CalberixUtility.Random(0, 2), up to 0.9 adds 1 to that, and above 0.9 picks fish 3.
        // Fishes and FishAnims therefore need at least four entries.
        value = Mathf.Clamp(value, 0, 1f);
        if (value <= 0.25f)
        {
            rndAddFish = 0;
        }
        else if (value > 0.25f && value <= 0.5f)
        {
            rndAddFish = CalberixUtility.Random(0, 2);
        }
        else if (value > 0.5f && value <= 0.9f)
        {
            rndAddFish = CalberixUtility.Random(0, 2) + 1;
        }
        else if (value > 0.9f && value <= 1f)
        {
            rndAddFish = 3;
        }


        // The fish is copied, so HP and PoorChances losses during the round leave the configured
        // entry unchanged.
        fish = new Fish(Fishes[rndAddFish]);
        FishStatusChanged.Invoke(fish, AreaType.None, true, false);

        foreach (Animator anim in FishAnims)
        {
            anim.gameObject.SetActive(false);
        }
        FishAnim = FishAnims[rndAddFish];
        // Turning the object off and back on restarts its Animator even if that fish was already
        // shown.
        FishAnim.gameObject.SetActive(false);
        FishAnim.gameObject.SetActive(true);

        phase.PhasesF = PhasesFishing.ONTURN;
        Phase_OnPhaseChange_F();
        StartCoroutine(ComboTimeTick());
    }


    void Addbutton()
    {

        // The button index comes from CalberixUtility.Random(0, 4) and must be within Buttons. All
        // other buttons are hidden.
        RandomButtonId = CalberixUtility.Random(0, 4);

        foreach (GameObject ui in Buttons)
        {
            ui.SetActive(false);
        }
        Buttons[RandomButtonId].SetActive(true);
    }
}

/// <summary>
/// Holds the current phase value that PhaseRoutine switches on.
/// </summary>
[System.Serializable]
public class PhaseFishing
{
    private PhasesFishing phase;
    public PhasesFishing PhasesF
    {
        get { return phase; }
        set { phase = value; }
    }

    public PhaseFishing()
    {

    }
}
