/*
 * Runs one timed-button challenge for a battler: a pointer sweeps a full circle in one second of
 * unscaled time, and the player must press the shown button while it is inside a randomly placed
 * Perfect band flanked by two Good bands. setHit or setDef must be called first to store the
 * participants, the mode and the expected button. startTimedHit then lays out the bands,
 * subscribes to battleInput and starts the sweep coroutine. A press is judged in HandleonReqInput
 * and a timeout in DoPhaseOne. Both finish through endHit, which plays feedback, raises the finish
 * events and the OnTimedHit or OnTimedDef callback, and releases the input subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Calberix.core;
using RAIN.Reasoner;
using RAIN.Action;

using System.Collections.Generic;
using UnityEngine.Analytics;
using DG.Tweening;

namespace Calberix.battle
{
    public class TimedHitController : MonoBehaviour
    {
        public delegate void onTimedDef(Battler battler, TimedHitState hitState, int id);
        public delegate void onTimedHit(BattleCommand command, TimedHitState hitState, int id);

        /// <summary>
        /// Raised once from endHit at the end of a run, with the command for attacks or
        /// Defenders[0] for defences. The shown listener removes its handler inside the callback.
        /// </summary>
        public event onTimedDef OnTimedDef;
        public event onTimedHit OnTimedHit;

        /// <summary>
        /// Expected button. In multi-button mode the caller chooses it; in one-button mode it is
        /// forced to 4. HandleonReqInput compares presses against it, and endHit passes it back in
        /// the callback.
        /// </summary>
        public int hitButtonId;
        /// <summary>
        /// Length of one full pointer sweep in unscaled seconds. A run with no accepted press after
        /// this long counts as a Miss.
        /// </summary>
        const float _TimedHitLength = 1f;


        /// <summary>
        /// Index 0 is the attack background and index 1 the defence background, chosen in
        /// startTimedHit.
        /// </summary>
        public Sprite[] TimeHitSprites;
        public RectTransform HitIndicator;

        public Image FirstGoodIndicator;
        public Image SecondGoodIndicator;
        public Image PerfectIndicator;
        /// <summary>
        /// Band widths are fractions of a full turn, so 0.075 is 27 degrees. PerfectIndicatorWidth
        /// is overwritten by the luck roll on every start.
        /// </summary>
        public float GoodIndicatorWidth = 0.075f;
        public float PerfectIndicatorWidth = 0.075f;
        public Image BackgroundImage;
        public Image buttonImage;
        /// <summary>
        /// Source of key presses. Its isTimeHit flag is set for the duration of the sweep.
        /// </summary>
        public BattleInput battleInput;

        private BattleCommand command;
        private Battler Attacker;
        private Battler[] Defenders;
        private TimedType timedType;
        /// <summary>
        /// Range in degrees for the start of the Perfect band when RandomActPosition is on.
        /// Defences mirror it as 360 minus the roll, which gives 72 to 160.
        /// </summary>
        private Vector2 PerfectMinMaxRotation = new Vector2(200, 288);
        private TimedHitState _AttackHitState;
        private TimedHitState _DefendHitState;

        /// <summary>
        /// True from startTimedHit until the end of endHit. Input is judged only while it is set,
        /// and the listener reads it so it does not restart a battler that is already in a run.
        /// </summary>
        private bool onTimed = false;
        public TimedHitState AttackHitState { get { return _AttackHitState; } set { _AttackHitState = value; } }
        public TimedHitState DefendHitState { get { return _DefendHitState; } set { _DefendHitState = value; } }
        public bool OnTimed { get { return onTimed; } set { onTimed = value; } }


        private Animator ani;
        /// <summary>
        /// Band limits are clockwise angles in degrees, stored as (start, end). A press counts when
        /// start &lt;= angle &lt; end.
        /// </summary>
        private Vector2 _PerfectArea;
        private Vector2 _FirstGoodArea;
        private Vector2 _SecondGoodArea;
        public TimeHitPopUp PopUp;
        public ActionPopUp actionPopUp;
        private Tweener _PlayingTween;

        /// <summary>
        /// Set to 1 while the sweep runs and to 0 by endHit; the AnimateTimeHit loop stops at 0.
        /// </summary>
        private int Phase;
        /// <summary>
        /// Set by the first accepted key in a run and cleared in startTimedHit. It stops the sweep
        /// loop and also blocks the timeout Miss.
        /// </summary>
        private bool KeyHasPressed;

        /// <summary>
        /// Analytics payload reused across runs. It is cleared after each send, so only the latest
        /// result key is present.
        /// </summary>
        Dictionary<string, object> a_Dictionary = new Dictionary<string, object>();



        /// <summary>
        /// Applies the default band widths before any run; startTimedHit later replaces the Perfect
        /// width.
        /// </summary>
        void Awake()
        {
            ani = GetComponent<Animator>();
            _AttackHitState = TimedHitState.None;
            _DefendHitState = TimedHitState.None;
            PerfectIndicator.fillAmount = PerfectIndicatorWidth;
            FirstGoodIndicator.fillAmount = GoodIndicatorWidth;
            SecondGoodIndicator.fillAmount = GoodIndicatorWidth;

        }

        /// <summary>
        /// Prepares an attack run and must precede startTimedHit. In multi-button mode btnId is
        /// cast to CommandPos to pick a device-specific prompt sprite. In one-button mode the id
        /// becomes 4, the only key HandleonReqInput then accepts.
        /// </summary>
        public void setHit(Battler attacker, Battler[] defenders, BattleCommand command, int btnId)
        {
            this.command = command;
            this.Attacker = attacker;
            this.Defenders = defenders;
            this.timedType = TimedType.Hit;

            if (!GameSetting.OneButtonAct)
            {
                this.hitButtonId = btnId;
                setButtonImage(GetButtonImage((CommandPos)hitButtonId));
            }
            else
            {
                this.hitButtonId = 4;
                setButtonImage(CalberixBackend.Instance.GetSpriteData(GameSetting.GetTimedHitOneButton()));
            }

        }

        /// <summary>
        /// Prepares a defence run for one defender. The defender is wrapped in a one-element
        /// Defenders array so the shared result code can loop over it.
        /// </summary>
        public void setDef(Battler attacker, Battler defender, int btnId)
        {
            this.Attacker = attacker;
            Defenders = new Battler[1];

            Defenders[0] = defender;
            this.timedType = TimedType.Def;

            if (!GameSetting.OneButtonAct)
            {
                hitButtonId = btnId;
                setButtonImage(GetButtonImage((CommandPos)hitButtonId));
            }
            else
            {
                hitButtonId = 4;
                setButtonImage(CalberixBackend.Instance.GetSpriteData(GameSetting.GetTimedHitOneButton()));
            }
        }

        public void startTimedHit()
        {
            float a_totalRot = 200;

            battleInput.isTimeHit = true;
            onTimed = true;

            // The Perfect band start is a clockwise angle. Attacks roll 200–288 and defences
            // 72–160; because the defence angle falls while the attack angle rises, both land
            // between about 0.56 and 0.8 seconds into the sweep. With random placement off, both
            // start at 180, which is reached at 0.5 seconds.
            if (GameSetting.RandomActPosition)
            {
                if (timedType == TimedType.Hit)
                {
                    a_totalRot = CalberixUtility.Random((PerfectMinMaxRotation.x), PerfectMinMaxRotation.y);
                }

                if (timedType == TimedType.Def)
                {
                    a_totalRot = 360 - CalberixUtility.Random((PerfectMinMaxRotation.x), PerfectMinMaxRotation.y);
                }
            }
            else
            {
                a_totalRot = 180;
            }

            float a_LUC = 0f;

            if (timedType == TimedType.Hit)
            {
                a_LUC = Attacker.GetAttribute(Attribute.LUCK);
            }
            else
            {
                a_LUC = Defenders[0].GetAttribute(Attribute.LUCK);
            }

            // Luck sets the Perfect width. k is rolled between luck−20, clamped to 1–99, and luck;
            // the width is then rolled between 0.01525+0.00025·k and 0.01525+0.00025·luck. For
            // luck 40, k falls in 20–40 and the width in 0.02025–0.02525, about 7.3 to 9.1
            // degrees.
            float k = CalberixUtility.Random(Mathf.Clamp((a_LUC - 20), 1, 99), a_LUC);
            PerfectIndicatorWidth = CalberixUtility.Random(0.01525f + k * 0.00025f, 0.01525f + a_LUC * 0.00025f);

            PerfectIndicator.fillAmount = PerfectIndicatorWidth;

            float a_tempOri = a_totalRot / 360;

            // The Perfect band starts at the rolled angle, the first Good band ends there, and the
            // second Good band starts where Perfect ends. With start 180, Good width 0.075 and
            // Perfect width 0.02025, the bands are Good 153–180, Perfect 180–187.29 and Good
            // 187.29–214.29.
            _PerfectArea = new Vector2(a_tempOri * 360, (a_tempOri + (PerfectIndicatorWidth)) * 360);
            _FirstGoodArea = new Vector2((a_tempOri - (GoodIndicatorWidth)) * 360, (a_tempOri) * 360);
            _SecondGoodArea = new Vector2((a_tempOri + PerfectIndicatorWidth) * 360, (a_tempOri + (GoodIndicatorWidth) + (PerfectIndicatorWidth)) * 360);

            // Each image is rotated by 360 minus its clockwise start angle. HandleonReqInput
            // applies the same conversion to the pointer, so the drawn bands match the judged
            // ones.
            PerfectIndicator.rectTransform.eulerAngles = new Vector3(0, 0, 360 - a_totalRot);
            FirstGoodIndicator.rectTransform.eulerAngles = new Vector3(0, 0, 360 - _FirstGoodArea.x);
            SecondGoodIndicator.rectTransform.eulerAngles = new Vector3(0, 0, 360 - _SecondGoodArea.x);

            // Clears any result triggers still pending from an earlier run and returns the pointer
            // to zero before the new run's trigger is set.
            ani.ResetTrigger("HitPerfect");
            ani.ResetTrigger("HitTrue");
            ani.ResetTrigger("HitFalse");
            HitIndicator.eulerAngles = new Vector3(0, 0, 0);
            // The result starts as Good. A judged press or the timeout replaces it before endHit
            // reads it.
            if (timedType == TimedType.Hit)
            {
                _AttackHitState = TimedHitState.Good;
            }
            else
            {
                _DefendHitState = TimedHitState.Good;
            }
            this.KeyHasPressed = false;
            // Subscribes for this run only and endHit removes the handler. Starting again without
            // an endHit in between would add the handler a second time.
            battleInput.onReqInput += HandleonReqInput;
            // Announces the start of the run; endHit sends the same event with false.
            EventManager.Instance.TriggerEvent(new SetTimeHitStatusEvent(Attacker, Defenders, true));
            switch (timedType)
            {
                case TimedType.Hit:
                    BackgroundImage.sprite = TimeHitSprites[0];
                    ani.SetTrigger("Hit");
                    break;
                case TimedType.Def:
                    BackgroundImage.sprite = TimeHitSprites[1];
                    ani.SetTrigger("Def");
                    break;
            }

            StartCoroutine(AnimateTimeHit());
        }

        /// <summary>
        /// Waits half a real second, then advances the sweep each frame until endHit sets Phase to
        /// 0 or a key is accepted. Unscaled time keeps the sweep at full speed while the listener
        /// has Time.timeScale at 0.05. The timer does not advance while the global PAUSE state is
        /// set.
        /// </summary>
        IEnumerator AnimateTimeHit()
        {
            yield return StartCoroutine(CalberixUtility.WaitForRealTime(.5f));
            Phase = 1;


            var _Timer = 0f;
            var a_totalRot = 0f;

            switch (timedType)
            {
                case TimedType.Hit:
                    // Attacks write negative z angles and defences positive ones. Read back
                    // through 360 − z, the judged angle therefore rises from 0 to 360 for attacks
                    // and falls from 360 to 0 for defences.
                    a_totalRot = -360;
                    break;
                case TimedType.Def:
                    a_totalRot = 360;
                    break;
            }


            while (Phase > 0 && !KeyHasPressed)
            {
                yield return null;

                if (!GlobalGameStatus.Instance.StateStatus[(int)GlobalGameStatus.GameState.PAUSE])
                    _Timer += Time.unscaledDeltaTime;
                switch (Phase)
                {
                    case 1:
                        DoPhaseOne(_Timer, a_totalRot);
                        break;
                }
            }
            // Runs once the loop exits, whether a press or the timeout ended it.
            battleInput.isTimeHit = false;
        }

        /// <summary>
        /// Judges a key press. In one-button mode only key 4 counts; otherwise keys above 3 are
        /// ignored. Ignored keys do not end the run. The first accepted key ends it: the expected
        /// key is judged by pointer angle, and any other accepted key is a Miss.
        /// </summary>
        private void HandleonReqInput(int key)
        {
            if (GameSetting.OneButtonAct)
            {
                if (key != 4)
                    return;
            }
            else
            {
                if (key > 3)
                    return;
            }

            if (onTimed)
            {
                this.KeyHasPressed = true;
                if (hitButtonId == key)
                {

                    var rot = 0f;

                    // With the AlwaysPerfect cheat on, the angle is taken as the Perfect band
                    // start, which lies inside the half-open Perfect range.
                    if (CalberixCheat.Instance != null && CalberixCheat.Instance.AlwaysPerfect)
                    {
                        rot = _PerfectArea.x;
                    }
                    else
                    {
                        // Converts the stored rotation, which Unity reads back in 0–360, to the
                        // bands' clockwise frame. Halfway through an attack z is written as −180
                        // and reads back as 180, so rot is 180.
                        rot = 360 - HitIndicator.eulerAngles.z;
                    }


                    // The Good bands are tested first. Their half-open ranges end and start
                    // exactly at the Perfect limits, so no angle matches both.
                    if ((rot >= _FirstGoodArea.x && rot < _FirstGoodArea.y) ||
                        (rot >= _SecondGoodArea.x && rot < _SecondGoodArea.y))
                    {

                        PopUp.TimeHitPop.Play("Good");

                        a_Dictionary["result"] = timedType.ToString() + " Good";
                        switch (timedType)
                        {

                            case TimedType.Hit:
                                _AttackHitState = TimedHitState.Good;
                                // Battler counters and isPerfect record the outcome; a defence
                                // updates every defender in the array.
                                Attacker.GoodTimeHit++;
                                Attacker.isPerfect = false;
                                break;
                            case TimedType.Def:
                                _DefendHitState = TimedHitState.Good;
                                for (int i = 0; i < Defenders.Length; i++)
                                {
                                    Defenders[i].GoodTimeHit++;
                                    Defenders[i].isPerfect = false;
                                }
                                break;
                        }
                    }
                    else if (rot >= _PerfectArea.x && rot < _PerfectArea.y)
                    {

                        PopUp.TimeHitPop.Play("Perfect");

                        a_Dictionary["result"] = timedType.ToString() + " Perfect";
                        switch (timedType)
                        {
                            case TimedType.Hit:
                                _AttackHitState = TimedHitState.Perfect;
                                Attacker.PrefectTimeHit++;
                                Attacker.isPerfect = true;
                                break;
                            case TimedType.Def:
                                _DefendHitState = TimedHitState.Perfect;
                                for (int i = 0; i < Defenders.Length; i++)
                                {
                                    Defenders[i].PrefectTimeHit++;
                                    Defenders[i].isPerfect = true;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Any angle outside the three bands, before the first Good band or after
                        // the second, is a Miss.
                        a_Dictionary["result"] = timedType.ToString() + " Miss";

                        PopUp.TimeHitPop.Play("Miss");

                        switch (timedType)
                        {
                            case TimedType.Hit:
                                _AttackHitState = TimedHitState.Miss;
                                Attacker.MissTimeHit++;
                                Attacker.isPerfect = false;
                                break;
                            case TimedType.Def:
                                _DefendHitState = TimedHitState.Miss;
                                for (int i = 0; i < Defenders.Length; i++)
                                {
                                    Defenders[i].MissTimeHit++;
                                    Defenders[i].isPerfect = false;
                                }
                                break;
                        }
                    }
                    endHit();
                }
                else
                {
                    //Wrong button

                    PopUp.TimeHitPop.Play("Miss");

                    // A wrong button only sets the Miss state. Unlike an angle Miss, it leaves the
                    // battler counters and isPerfect unchanged.
                    a_Dictionary["result"] = timedType.ToString() + " Wrong Button";

                    switch (timedType)
                    {
                        case TimedType.Hit:
                            _AttackHitState = TimedHitState.Miss;
                            break;
                        case TimedType.Def:
                            _DefendHitState = TimedHitState.Miss;
                            break;
                    }

                    endHit();
                }

                // Sends one analytics event per accepted press, then empties the payload.
                Analytics.CustomEvent("Timed.Hit.Event", a_Dictionary);
                a_Dictionary.Clear();
            }
        }


        void setButtonImage(Sprite s)
        {
            buttonImage.sprite = s;
        }

        /// <summary>
        /// Finishes a run; in this class it is called from the press handler and from the
        /// DoPhaseOne timeout. Setting Phase to 0 stops the sweep loop. The run's state picks the
        /// sound and animator trigger: Perfect adds one to the controller's perfect count, while
        /// Good and Miss reset PerfectRow to 0. The callback fires before the input handler is
        /// removed and onTimed is cleared.
        /// </summary>
        public void endHit()
        {
            Phase = 0;
            EventManager.Instance.TriggerEvent(new SetTimeHitStatusEvent(Attacker, Defenders, false));
            TimedHitState state;
            if (timedType == TimedType.Hit)
            {
                state = _AttackHitState;
            }
            else
            {
                state = _DefendHitState;
            }
            switch (state)
            {
                case TimedHitState.Perfect:
                    WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Time_Hit_Perfect);
                    Battle.Instance.Controller.AddPerfect(1);
                    ani.SetTrigger("HitPerfect");
                    break;
                case TimedHitState.Good:
                    WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Time_Hit_Good);
                    Battle.Instance.Controller.PerfectRow = 0;
                    ani.SetTrigger("HitTrue");
                    break;
                case TimedHitState.Miss:
                    WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Time_Hit_Fail);
                    Battle.Instance.Controller.PerfectRow = 0;
                    ani.SetTrigger("HitFalse");
                    break;
            }

            EventManager.Instance.TriggerEvent(new TimedHitFinishedEvent(Attacker, Defenders));
            if (timedType == TimedType.Hit)
            {
                if (OnTimedHit != null)
                    OnTimedHit(command, _AttackHitState, hitButtonId);
            }
            else
            {
                if (OnTimedDef != null)
                    OnTimedDef(Defenders[0], _DefendHitState, hitButtonId);
            }

            // Removed after the callback. onTimed is cleared here whether or not a subscriber
            // already reset it.
            battleInput.onReqInput -= HandleonReqInput;

            onTimed = false;
        }


        /// <summary>
        /// Sets the pointer to currentTime divided by one second of a full turn, in the rotateTo
        /// direction. Past one second with no press, it records a Miss, sends analytics and calls
        /// endHit. endHit sets Phase to 0, so this happens only once, and the pointer is still
        /// placed slightly past a full turn on that frame.
        /// </summary>
        void DoPhaseOne(float currentTime, float rotateTo = -360)
        {
            if (currentTime > _TimedHitLength)
            {
                if (!KeyHasPressed)
                {
                    a_Dictionary["result"] = timedType.ToString() + " Not Pressed";
                    Analytics.CustomEvent("Timed.Hit.Event", a_Dictionary);
                    a_Dictionary.Clear();

                    PopUp.TimeHitPop.Play("Miss");


                    switch (timedType)
                    {
                        case TimedType.Hit:
                            _AttackHitState = TimedHitState.Miss;
                            break;
                        case TimedType.Def:
                            _DefendHitState = TimedHitState.Miss;
                            break;
                    }
                    endHit();
                }
            }

            var rot = currentTime / _TimedHitLength * rotateTo;
            HitIndicator.eulerAngles = new Vector3(0, 0, rot);
        }

        /// <summary>
        /// Picks the prompt sprite for the expected direction. Gamepads use fixed sprite names per
        /// controller family, with the last name returned for any direction other than Up, Right or
        /// Down. Keyboards build the name from GetBattleKey, mapping Up, Down, Left and Right to
        /// indices 0, 1, 2 and 3.
        /// </summary>
        Sprite GetButtonImage(CommandPos direction)
        {
            
            if (TeamUtility.IO.InputAdapter.inputDevice ==
                    TeamUtility.IO.InputDevice.Joystick)
            {
                //GamePad
                if (!TeamUtility.IO.InputAdapter.IsPs4Controller())
                {
                    if (direction == CommandPos.Up)
                        return CalberixBackend.Instance.GetSpriteData("TimedHitXbox3");
                    if (direction == CommandPos.Right)
                        return CalberixBackend.Instance.GetSpriteData("TimedHitXbox1");
                    if (direction == CommandPos.Down)
                        return CalberixBackend.Instance.GetSpriteData("TimedHitXbox0");
                    return CalberixBackend.Instance.GetSpriteData("TimedHitXbox2");
                }
                else
                {
                    if (direction == CommandPos.Up)
                        return CalberixBackend.Instance.GetSpriteData("TimedHitPS43");
                    if (direction == CommandPos.Right)
                        return CalberixBackend.Instance.GetSpriteData("TimedHitPS42");
                    if (direction == CommandPos.Down)
                        return CalberixBackend.Instance.GetSpriteData("TimedHitPS41");
                    return CalberixBackend.Instance.GetSpriteData("TimedHitPS40");
                }
            }
            else
            {
                //Keyboard

                string s = string.Empty;

                if (direction == CommandPos.Up)
                    s = Calberix.GameSettings.GameSettingHandler.Instance.GetBattleKey(0);
                else if (direction == CommandPos.Right)
                    s = Calberix.GameSettings.GameSettingHandler.Instance.GetBattleKey(3);
                else if (direction == CommandPos.Down)
                    s = Calberix.GameSettings.GameSettingHandler.Instance.GetBattleKey(1);
                else if (direction == CommandPos.Left)
                    s = Calberix.GameSettings.GameSettingHandler.Instance.GetBattleKey(2);

                return CalberixBackend.Instance.GetSpriteData("TimedHit" + s);
                
            }
            
        }
    }
}
