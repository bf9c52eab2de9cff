//-------------------------------------------------
// Battle Controller
// this will controll every battle script
//-------------------------------------------------

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calberix.core;
using Calberix.database;
using Calberix.GameSettings;
using System.Linq;

namespace Calberix.battle
{
	/// <summary>
	/// Runs one battle as a phase machine. A coroutine calls phaseSwitcher every 0.2 seconds while
	/// onPrep is true and onBattle is false, and each phase handler sets the next phase. Players
	/// enter commands one character at a time into commandList, and the AI adds enemy commands.
	/// Commands then run slot by slot, ordered by commandTurn. Battler callbacks remove finished
	/// commands, which restarts the polling. When the list is empty, speeds are regenerated and the
	/// cycle returns to Init. A win, a loss or a forced end leads to the result, game-over or lose
	/// screen, and BattleEnd then tears the battle down.
	/// </summary>
	public class BattleController : MonoBehaviour {
        private BattlePoolingSystem poolingSystem;
        public BattlePhase phase;
        /// <summary>
        /// battlerList holds every active battler, charList the player side and encounterList the
        /// enemies. initBattle takes all three from Battle.Instance, and DoneInitSpeed, reInitSpeed
        /// and DoneChange later replace battlerList or charList with lists returned by the turn
        /// controller or the Battle.
        /// </summary>
        protected List<Battler> battlerList = new List<Battler>();
        protected List<Battler> charList = new List<Battler>();
        protected List<Battler> encounterList = new List<Battler>();
        /// <summary>
        /// Targets picked for the command being built. collectCommand copies them into the new
        /// command and then clears this list.
        /// </summary>
        protected List<Battler> selectedTarget = new List<Battler>();
        /// <summary>
        /// commandList holds the queued commands of the current turn. Entries are removed as they
        /// finish, die or are skipped, and an empty list ends the execution part of the turn.
        /// nonBattleCom is the subset run during the NonBattleCommand phase.
        /// </summary>
        List<BattleCommand> commandList = new List<BattleCommand>();
        List<BattleCommand> nonBattleCom = new List<BattleCommand>();
        List<CommandData> encounterCommand = new List<CommandData>();
        /// <summary>
        /// Grid positions of the selected targets. collectCommand copies them into each command's
        /// GridTarget, and nextChar compares them with confused attackers' positions.
        /// </summary>
        List<Vector2> _GridTarget = new List<Vector2>();

        /// <summary>
        /// A non-empty list makes previewHandler trigger a camera preview instead of going straight
        /// to the Init phase.
        /// </summary>
        [HideInInspector]
        public List<Battler> EncounterFirstMeet = new List<Battler>();
        public List<BaseAction> GlobalActionSeq = new List<BaseAction>();
        public List<BattleCommand> CommandList {get{return commandList;}}
        Battle battle;
        private BattleAICommand AICommandData;
        private CommandData commandData;
        protected CommandInputController commandControl;
        private TargetController targetController;
        protected TurnController turnController;
        private BattleEventListener eventListener;
        private TimedHitListener timedHitListener;
        [HideInInspector]
        public BattleInput battleInput;
        /// <summary>
        /// iChar indexes charList while commands are entered. iCommand is the execution slot now
        /// running and is compared with each command's commandTurn. iTurn counts turns and is
        /// raised once per turn in CheckStatusBattler.
        /// </summary>
        int iChar, iEnemy, iCommand, iTurn;
        /// <summary>
        /// onPrep together with onBattle gates the polling loop. onInput is a one-shot request to
        /// open the command panel for charList[iChar]. collected stops AI commands from being
        /// gathered twice in a turn. onDialog holds the Init phase while a battle dialog is open.
        /// onChangeCamera limits the command-camera stop to once per input round.
        /// </summary>
        bool onPrep, onInput, onBattle, fleeAble, collected, onDialog, onChangeCamera;
        [HideInInspector]
        public TransitionData transData;
        /// <summary>
        /// Guards the lose, game-over and winning paths so each end sequence starts only once.
        /// </summary>
        private bool _BattleEnd;
        public ResultScreenController ResultScreen;
        public ScreenFader BattleFader;
        private CollectDamage _collectDamage;
        private GameObject _CharacterSelectPointer;
        [HideInInspector]
        public BattlePosition PlayerBattlePos, EnemyBattlePos;
        /// <summary>
        /// The Init phase does not move on until CameraFirstMove is true. While OnTutorial is true,
        /// the TutorialBattle phase holds until the tutorial pop-up closes.
        /// </summary>
        [HideInInspector]
        public bool CameraFirstMove, OnTutorial;
        private string _TutorialName;
        /// <summary>
        /// PrevSequence makes previewHandler act only once per battle. While waitForCinematic is
        /// true, endPhaseHandler does not finish a win or a forced end; EndLose clears it.
        /// </summary>
        public bool PrevSequence;
        public bool waitForCinematic;
        /// <summary>
        /// _CalledOnce makes CameraStartBattle fire only on the first non-tutorial Init. _OnCheck
        /// limits the turn-start checks to one run per turn, and battlePhaseHandler clears it.
        /// </summary>
        private bool _CalledOnce;
        private bool _OnCheck;
        /// <summary>
        /// batCombination is stored as batPartner in the next collected command and is then reset
        /// to null. BattlerTemp is the ally behind the character now entering input; it is snapped
        /// back onto its own plane whenever input moves to another character.
        /// </summary>
        private Battler batCombination, BattlerTemp;
        /// <summary>
        /// A fixed amount added to the result experience. With -1 only the encounters' own
        /// experience counts.
        /// </summary>
        [HideInInspector]
        public int ExperienceGain;
        /// <summary>
        /// Maps an item ID to the stack count still free to use this turn. Init fills it from the
        /// inventory, choosing an item lowers it, and re-entering a character's command gives the
        /// item back.
        /// </summary>
        private Dictionary<string, int> _PlayersItems;
        /// <summary>
        /// Per-turn facts about every battler, stored under string keys and matched against dialog
        /// rules in CheckDialogQuery.
        /// </summary>
        private Dictionary<string, double> _BattlerData;
        private IDictionary<string, object> _AnalyticQuery;
        private List<Fact> ListOfFact;
        /// <summary>
        /// Ambush state for the first turn. CheckStatusBattler paralyzes players or enemies
        /// accordingly and then resets it to Normal, so it affects one turn only.
        /// </summary>
        public InitBuff StatusInitBattle;
        private float _BattleStartTime;
        public WwiseManager.BGM BattleSong;
        /// <summary>
        /// Every set also writes the value to the achievement data. Because initBattle seeds the
        /// field from that data, the streak carries over from one battle to the next.
        /// </summary>
        public int PerfectRow
        {
            get
            {
                return _PerfectRow;
            }
            set
            {
                _PerfectRow = value;
                PartyManager.Instance.AchievementData.SetPerfectRowCount(_PerfectRow, true);
            }
        }
        private int _PerfectRow;
        public int Interrupt
        {
            get
            {
                return _Interrupt;
            }
            set
            {
                _Interrupt = value;
            }
        }
        private int _Interrupt;
        public int WeaknessExploit
        {
            get
            {
                return _WeaknessExploit;
            }
            set
            {
                _WeaknessExploit = value;
            }
        }
        private int _WeaknessExploit;
        public int ITurn
        {
            get
            {
                return iTurn;
            }
        }
        #region Unity Methods
        /// <summary>
        /// Needs BattleAICommand and TimedHitListener on the same GameObject. The AI command list
        /// is read from the first of these.
        /// </summary>
        void Awake()
        {
            _AnalyticQuery = new Dictionary<string, object>();
            AICommandData = this.GetComponent<BattleAICommand>();
            timedHitListener = this.GetComponent<TimedHitListener>();
            encounterCommand = AICommandData.AICommandList;
        }

        /// <summary>
        /// Returns counters, flags and working lists to their starting values, so a re-enabled
        /// controller starts its next battle from the initial state.
        /// </summary>
        void OnDisable()
        {
            iChar = 0;
            iEnemy = 0;
            iCommand = 0;
            iTurn = 0;
            onPrep = false;
            onInput = false;
            onBattle = false;
            fleeAble = false;
            collected = false;
            onDialog = false;
            onChangeCamera = false;
            EncounterFirstMeet = new List<Battler>();
            GlobalActionSeq = new List<BaseAction>();
            commandList = new List<BattleCommand>();
            nonBattleCom = new List<BattleCommand>();
            encounterCommand = new List<CommandData>();
            _GridTarget = new List<Vector2>();
            CameraFirstMove = false;
            OnTutorial = false;
            _TutorialName = string.Empty;
            PrevSequence = false;
            waitForCinematic = false;
            _CalledOnce = false;
            _OnCheck = false;
        }
        /// <summary>
        /// The null check lets this run when EventManager no longer exists, for example during
        /// scene teardown.
        /// </summary>
        void OnDestroy()
        {
            if(EventManager.Instance!=null)
                EventManager.Instance.RemoveListener<MoveBattlerEvent>(HandleMoveBattler);
            if(_CharacterSelectPointer!=null)
            {
                _CharacterSelectPointer.DestroyBattleAPS();
            }
        }
        #endregion
        /// <summary>
        /// Entry point for a battle; Battle.Instance must already hold the battler lists, the
        /// transition data and the result UI. The method sets up input, targeting and turn control,
        /// then starts speed initialization. The battle itself opens only after turnController
        /// reports done and an OpenBattleEvent arrives.
        /// </summary>
        public virtual void initBattle() {
            _BattleEnd = false;
            battle = Battle.Instance;
            _BattleStartTime = Time.unscaledTime;
            battlerList = battle.battlerList;
            transData = battle.transData;
            fleeAble = battle.fleeAble;
            charList = battle.charList;
            encounterList = battle.encounterList;
            PlayerBattlePos = new BattlePosition();
            EnemyBattlePos = new BattlePosition();
            
            poolingSystem = BattlePoolingSystem.Instance;
            
            battleInput = battle.BattleInputController;
            // The result controller sits on a child of the Battle's result screen, and the fader
            // is taken from that controller.
            ResultScreen = battle.ResultScreen.GetComponentInChildren<ResultScreenController>();
            BattleFader = ResultScreen.ScreenFade;

            battleInput.startListen();
            timedHitListener.startListener();

            commandControl = new CommandInputController(battleInput);
            targetController = new TargetController();
            targetController.SetInput(battleInput);
            eventListener = new BattleEventListener();
            turnController = new TurnController();
            _CharacterSelectPointer = BattlePoolingSystem.Instance.InstantiateAPS("CharacterCursor");
            _CharacterSelectPointer.SetActive(false);
            // A tutorial rule matches on the TutorialEvent concept plus this encounter party. On a
            // match, the response name is kept and the pop-up waits for BattleTransitionDone.
            ResponsiveQuery q = new ResponsiveQuery();
            q.Add("Concept", CalberixUtility.GetUniqueSymbol("TutorialEvent"));
            q.Add("IdParty", CalberixUtility.GetUniqueSymbol(battle.encounterPartyID));
            if(q.Match())
            {
                RuleResult x = DynamicSystemController._Instance.RuleDB.GetLatestResult();
                OnTutorial = true;
                _TutorialName = x.ResponseName;
                EventManager.Instance.AddListenerOnce<BattleTransitionDone>(CallPopUp);
            }
            
            // Every battle begins in TutorialBattle, so tutorialHandler runs first and holds there
            // while OnTutorial is true.
            phase = BattlePhase.TutorialBattle;
            // Subscribing before initSpeed is called means callbacks raised during that call are
            // still received.
            turnController.onInited += turnControllerInited;
            turnController.onDone += DoneInitSpeed;
            turnController.initSpeed(battlerList);
            _Interrupt = 0;
            _WeaknessExploit = 0;
            // Interrupt and weakness counters start at zero for each battle, but PerfectRow
            // continues from the stored achievement value.
            _PerfectRow = PartyManager.Instance.AchievementData.PerfectRowCount;
            EventManager.Instance.AddListener<BattlerBuffEvent>(HandleBattlerBuffEvent);
        }
        /// <summary>
        /// Runs updateSpeed as a coroutine on this component. Its completion arrives through onDone
        /// in DoneInitSpeed.
        /// </summary>
        void turnControllerInited()
        {
            StartCoroutine(turnController.updateSpeed());
            
        }
        /// <summary>
        /// Unsubscribes itself, so later onDone events raised after regenerateSpeed go only to
        /// reInitSpeed. It then adopts the returned battler list and announces that the battle is
        /// prepared.
        /// </summary>
        void DoneInitSpeed(List<Battler> list) {
            turnController.onDone -= DoneInitSpeed;
            battlerList = list;
            EventManager.Instance.AddListener<OpenBattleEvent>(OpenBattle);
            EventManager.Instance.TriggerEvent(new BattleDonePrepared());
            
        }

        /// <summary>
        /// One-shot handler: it starts the battle music, stops listening for further
        /// OpenBattleEvents and starts the polling loop with onPrep set.
        /// </summary>
        void OpenBattle(OpenBattleEvent e) {
            onPrep = true;
            WwiseManager.Instance.PlayBG(BattleSong);
            if(Battle.Instance.FightUwil)
            {
                WwiseManager.Instance.SetSoundBeggarUwilRTPCValue(100);
            }

            EventManager.Instance.RemoveListener<OpenBattleEvent>(OpenBattle);
            
            StartCoroutine(callSwicther());
        }
        /// <summary>
        /// Resumes polling without touching phase, so whatever phase the caller has set is handled
        /// on the next tick.
        /// </summary>
        public void ForceEndPhase()
        {
            onPrep = true;
            onBattle = false;
            StartCoroutine(callSwicther());
        }
        #region Battle Phases
        /// <summary>
        /// Each call starts its own loop. All running loops stop once onPrep turns false or
        /// onBattle turns true, and each loop waits 0.2 seconds between calls to phaseSwitcher.
        /// </summary>
        IEnumerator callSwicther() {
            while(onPrep && !onBattle) {
                phaseSwitcher();
                yield return new WaitForSeconds(0.2f);
            }
            
        }
        /// <summary>
        /// The three end phases share endPhaseHandler. Phases with no case here, such as
        /// CalculateResult and ResultScreen, do nothing while polled.
        /// </summary>
        protected virtual void phaseSwitcher() {
            switch(phase) {
                case BattlePhase.Init:
                    initPhaseHandler();
                    break;
                case BattlePhase.Command:
                    commandPhaseHandler();
                    break;
                case BattlePhase.NonBattleCommand:
                    nonBattleHandler();
                    break;
                case BattlePhase.AICommand:
                    AICommandHandler();
                    break;
                case BattlePhase.Battle:
                    battlePhaseHandler();
                    break;
                case BattlePhase.EndWin:
                    endPhaseHandler();
                    break;
                case BattlePhase.EndLose:
                    endPhaseHandler();
                    break;
                case BattlePhase.ForceEnd:
                    endPhaseHandler();
                    break;
                case BattlePhase.PreviewEncounter:
                    previewHandler();
                    break;
                case BattlePhase.TutorialBattle:
                    tutorialHandler();
                    break;
            }
        }

        /// <summary>
        /// Waits here until HandleOnEndPopUp clears OnTutorial, then moves to the encounter
        /// preview.
        /// </summary>
        protected void tutorialHandler()
        {
            if(!OnTutorial)
            {
                phase = BattlePhase.PreviewEncounter;
            }
        }

        /// <summary>
        /// Shows the tutorial pop-up named by the matched rule. HandleOnEndPopUp later unsubscribes
        /// itself and clears OnTutorial.
        /// </summary>
        void CallPopUp(BattleTransitionDone b)
        {
            EventManager.Instance.RemoveListener<BattleTransitionDone>(CallPopUp);
            PopUpUI.OnEndPopUp += HandleOnEndPopUp;
            PopUpUI.CallTutorialPopUp(_TutorialName,false);
        }

        void HandleOnEndPopUp(bool p)
        {
            PopUpUI.OnEndPopUp -= HandleOnEndPopUp;
            OnTutorial = false;
        }
        /// <summary>
        /// Acts only once per battle. With first-meet encounters, it raises the camera preview
        /// event and leaves phase unchanged. Otherwise it turns off the second camera and goes to
        /// Init.
        /// </summary>
        public void previewHandler()
        {
        
            if(!PrevSequence)
            {
                PrevSequence = true;
                if(EncounterFirstMeet.Count>0)
                {
                    EventManager.Instance.TriggerEvent(new CameraPreviewEncounter());
                }else
                {
                    battle.BattleCameraController._SecondCamera.SetActive(false);
                    battle.BattleCameraController._SecondCamera.GetComponent<BattleSecondCameraController>().Activate(false);
                    phase = BattlePhase.Init;
                }
            }
        }
        /// <summary>
        /// Runs on every tick while phase is Init. It resets the input index, AI collection and
        /// camera flag, and rebuilds the item counts each time.
        /// </summary>
        protected void initPhaseHandler() {
            iChar = iEnemy = iCommand = 0;
            collected = false;
            onChangeCamera = false;
            _PlayersItems = new Dictionary<string,int>();
            // Counts each item ID once, using the shared inventory stack. For example, if two
            // characters both carry an item whose stack is 5, the map holds one entry of 5 for
            // both of them.
            foreach(var b in charList.Concat(battle.reserveList).ToArray())
            {
                MainCharacter _MainChar = b.Character as MainCharacter;
                for(var i=0;i<_MainChar.Items.Count;i++)
                {
                    if(_MainChar.Items[i]!=null && _MainChar.Items[i].ItemMaster!=null && !_PlayersItems.ContainsKey(_MainChar.Items[i].ItemMaster._ID))
                    {
                        _PlayersItems.Add(_MainChar.Items[i].ItemMaster._ID,PartyManager.Instance.Inventory.GetStackItem(_MainChar.Items[i].ItemMaster));
                    }
                }
            }

            if(!OnTutorial && !_CalledOnce)
            {
                _CalledOnce = true;
                EventManager.Instance.TriggerEvent(new CameraStartBattle());
            }
            
            // Stays in Init until the opening camera move sets CameraFirstMove.
            if(CameraFirstMove && phase != BattlePhase.ForceEnd)
            {
                // Turn-start work runs only once per turn, even though this branch runs on every
                // tick.
                CheckStatusBattler();
                
                if(phase!=BattlePhase.ForceEnd)
                {
                    // Requests the panel only for a first character who can act. If a dialog has
                    // opened, phase stays Init until HandleOnDialogFinish sets Command.
                    if(!charList[iChar].Health.IsDead && !charList[iChar].IsSkip &&!onDialog)
                    {
                        onInput = true;
                    }
                    if(!onDialog)
                    {
                        phase = BattlePhase.Command;
                    }
                }
            }
            
        }
        #region Command Phase
        /// <summary>
        /// Dead or skipped characters are passed straight to nextChar. BattleChecker can switch to
        /// an end phase before the panel opens. showCommandPanel acts only while onInput is set, so
        /// repeated ticks do not reopen it.
        /// </summary>
        protected void commandPhaseHandler() {
            charList[iChar].ItemEvent = BuffEvent.ON_TURN_START;
            if(!charList[iChar].Health.IsDead && !charList[iChar].IsSkip) {
                BattleChecker();
                showCommandPanel();
            } else {
                nextChar();
            }
        }
        /// <summary>
        /// Runs only the non-battle commands, such as those for moving or swapping, before the AI
        /// picks its actions.
        /// </summary>
        protected void nonBattleHandler() {
            execNonBattleCommand();
            battle.BattleCameraController.StopCommandCharacter();
        }
        #endregion
        /// <summary>
        /// Enemy decisions are made once per turn; initPhaseHandler clears collected again.
        /// </summary>
        protected void AICommandHandler() {
            if(!collected) {
                collected = true;
                for(int i = 0; i < encounterList.Count; i++) {
                    SetAIAction(encounterList[i]);
                }
            }
            phase = BattlePhase.Battle;
        }
        /// <summary>
        /// A living enemy that is not skipping gets an AI decision. A skipping enemy runs the skip
        /// action with value 100 and the paralysis label. A dead enemy gets nothing.
        /// </summary>
        void SetAIAction(Battler bat) {
            bat.ItemEvent = BuffEvent.ON_TURN_START;
            if( (bat.BattlerState != BattlerState.Dead)&& !bat.IsSkip) {
                AICommandData.Decision(bat);

            } else if(bat.IsSkip) {
                bat.IsSkip = true;
                ItemController._Instance.ItemActionSkip(bat,100,"L_Paralyze");
            }
        }
        #region Battle Phase
        /// <summary>
        /// Clearing _OnCheck lets the next Init phase run the turn-start checks again.
        /// </summary>
        protected void battlePhaseHandler() {
            _OnCheck=false;
            checkCondition();
        }

        #endregion
        /// <summary>
        /// Hides all command UI and health bars. A loss ignores waitForCinematic; a win or forced
        /// end waits until it is false before checkBattleEnd runs.
        /// </summary>
        protected void endPhaseHandler()
        {
            commandControl.hideAll();
            commandControl.DisabledInfo();
            foreach(Battler bat in charList.Concat(battle.reserveList))
            {
                bat.HealthBar.gameObject.SetActive(false);
            }
            if(phase == BattlePhase.EndLose)
            {
                waitForCinematic = false;
            }
            if(!waitForCinematic)
            {
                checkBattleEnd();
            }
            
        }
        /// <summary>
        /// Records, per battler ID, an "Is" flag of 1, current health, the health ratio, grid x and
        /// y, one flag per active buff or debuff ID, and for enemies the party symbol.
        /// </summary>
        void sendBattlerData(Battler bat)
        {
            if(!_BattlerData.ContainsKey(bat.Character._ID))
            {
                _BattlerData["Is"+bat.Character._ID] = 1;
                _BattlerData[bat.Character._ID+"Health"] = bat.Health.Value;
                _BattlerData[bat.Character._ID+" Health%"] = bat.Health.Value / bat.Health.MaxValue;
                _BattlerData[bat.Character._ID+"PositionX"] = bat.BattlePosition.x;
                _BattlerData[bat.Character._ID+"PositionY"] = bat.BattlePosition.y;
                if(bat.BuffDebuffStat.Count>0)
                {   
                    for(int i=0;i<bat.BuffDebuffStat.Count;i++)
                    {
                        _BattlerData[bat.Character._ID+"Is"+bat.BuffDebuffStat[i]._ID] = 1;
                    }
                }
                if(bat.BattlerType==BattlerType.Enemy)
                {
                    _BattlerData["EnemyPartyID"] = CalberixUtility.GetUniqueSymbol((bat.Character as Encounter).PartyID);
                }
            }
        }
        /// <summary>
        /// Reserves are flagged with -1 instead of 1, and positions of -1 mark them as off the
        /// grid.
        /// </summary>
        void sendReserveData(Battler bat)
        {
            MainCharacter x = bat.Character as MainCharacter;
            if(!_BattlerData.ContainsKey(bat.Character.GetName()))
            {
                _BattlerData["Is"+bat.Character._ID] = -1;
                _BattlerData[bat.Character._ID+"Health"] = x.Health.Value;
                _BattlerData[bat.Character._ID+"PositionX"] = -1;
                _BattlerData[bat.Character._ID+"PositionY"] = -1;
            }
        }
        /// <summary>
        /// Moves input to the next character and skips those marked IsSkip by recursion. After the
        /// last character, it resolves confusion across all collected commands and closes the input
        /// round.
        /// </summary>
        void nextChar() {
            charList[iChar].HealthBar.unSelected();
            for(int i = 0; i < charList.Count; i++) {
                charList[i].StopShaderSequence();
            }
            _CharacterSelectPointer.SetActive(false);
            iChar++;
            if(iChar < charList.Count) {
                if(!charList[iChar].IsSkip) {
                    onInput = true;
                } else {
                    nextChar();
                }
            } else {
                onInput = false;
                List<Vector2> conTarget = new List<Vector2>();
                List<BattleCommand> conCommand = new List<BattleCommand>();
                // Item users stop being confused. Healing items that cure Confuse collect their
                // grid targets, and every other confused attacker's command is held for checking.
                for(int i = 0; i < commandList.Count; i++)
                {
                    if(commandList[i].commandData.CommandType == (int)CommandTypes.Item)
                    {
                        commandList[i].attacker.isConfuse = false;
                        Consumable p = commandList[i].attacker.GetItem(commandList[i].commandData.CommandValue) as Consumable;
                        if(p.ConsumableType == Consumable.ConsumeType.Healing)
                        {
                            ConsumableHealing f = (ConsumableHealing)p;
                            var _Condition = f.CuredStatuses;
                            if(_Condition.Contains(Status.Confuse))
                            {
                                conTarget.AddRange(commandList[i].GridTarget);
                                
                            }
                        }
                        
                    }else if(commandList[i].attacker.isConfuse)
                    {
                        conCommand.Add(commandList[i]);
                    }
                }
                // A confused attacker standing on a cured cell keeps its own command. For example,
                // if a Confuse-curing item targets (1,0) and a confused ally stands at (1,0), that
                // ally's isConfuse is cleared.
                if(conTarget.Count>0)
                {
                    for(int j = 0;j<conCommand.Count;j++)
                    {
                        if(conCommand[j].attacker.isConfuse)
                        {
                            bool _Done = false;
                            for(int l = 0;l<conTarget.Count && !_Done;l++)
                            {
                                if(conCommand[j].attacker.BattlePosition.x == conTarget[l].x)
                                {
                                    if(conCommand[j].attacker.BattlePosition.y == conTarget[l].y)
                                    {
                                        conCommand[j].attacker.isConfuse = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // Every command whose attacker is still confused is replaced by the command the
                // item controller builds for confusion.
                for(int i = 0; i < commandList.Count; i++)
                {
                    if(commandList[i].attacker.isConfuse)
                    {
                        commandList[i] = ItemController._Instance.ConfuseCommand(commandList[i].attacker);
                    }
                }
                
                // The command camera is stopped at most once per input round.
                if(!onChangeCamera)
                {
                    onChangeCamera = true;
                    battle.BattleCameraController.StopCommandCharacter();
                }
                EndEntercommand();
            }
        }
        /// <summary>
        /// Hides the command UI and hands over to the non-battle command phase. Subclasses can
        /// override this to change what follows input.
        /// </summary>
        protected virtual void EndEntercommand()
        {
            commandControl.hideAll();
            commandControl.DisabledInfo();
            phase = BattlePhase.NonBattleCommand;
        }
        /// <summary>
        /// Steps input back one character. A Move the earlier character had chosen is undone: its
        /// target plane is freed and its own plane reserved again.
        /// </summary>
        void prevChar() {
            if(BattlerTemp!=null)
            {
                BattlerTemp.transform.position = BattlerTemp.MyPlane.transform.position;
            }
            commandControl.hideAll();
            commandControl.DisabledInfo();
            commandData = null;
            charList[iChar].HealthBar.unSelected();
            for(int i = 0; i < charList.Count; i++) {
                charList[i].StopShaderSequence();
            }
            _CharacterSelectPointer.SetActive(false);
            iChar--;
            if(iChar < 0) {
                iChar = 0;
            }
            if(charList[iChar].TargetPosition != null) {
                charList[iChar].TargetPosition.placeAble = true;
                charList[iChar].MyPlane.placeAble = false;
                charList[iChar].TargetPosition = null;
            }
            // Walks further back past dead or skipped characters. At index 0 it turns forward
            // through nextChar instead.
            if(charList[iChar].BattlerState != BattlerState.Dead && !charList[iChar].IsSkip) {
                onInput = true;
            } else if(iChar == 0) {
                nextChar();
            } else {
                prevChar();
            }
        }

        /// <summary>
        /// Consumes onInput, so the panel opens once per request. It highlights the character,
        /// moves the camera and places the selection pointer before showing the panel.
        /// </summary>
        void showCommandPanel() {
            if(onInput) {
                onInput = false;
                charList[iChar].HealthBar.selected();
                if(BattlerTemp!=null)
                {
                    BattlerTemp.transform.position = BattlerTemp.MyPlane.transform.position;
                }
                battle.BattleCameraController.OnCommandCharacter(charList[iChar]);
                BattlerTemp = charList[iChar].GetAllyBehind(charList[iChar], true);
                if(_CharacterSelectPointer!=null)
                {
                    _CharacterSelectPointer.SetActive(true);
                    // The mesh bounds height plus 0.1 is used directly as the pointer's world y.
                    SkinnedMeshRenderer _CharacterSkinMesh = CalberixUtility.GetComponentInChildren<SkinnedMeshRenderer>(charList[iChar].gameObject,1);
                    _CharacterSelectPointer.transform.position = new Vector3(
                        charList[iChar].transform.position.x,
                        _CharacterSkinMesh.bounds.size.y + 0.1f,
                        charList[iChar].transform.position.z
                        );
                }
                Transform characterPosition = charList[iChar].GetComponent<Transform>();
                MainCharacter commandChar = charList[iChar].Character as MainCharacter;
            
                // The panel is told whether any attack target exists.
                bool validTarget = targetController.getAttackTarget(charList[iChar]).Length>0?true:false;
                // Drops any command this character entered before, so re-entering never queues two
                // commands for one battler.
                removeOnInputCommand(charList[iChar].BattleID);
                commandControl.showMainPanel(validTarget, fleeAble, charList[iChar], _PlayersItems);
		        // Subscribed on every panel opening; GetCommand and CancelCommand remove these
		        // handlers again.
		        commandControl.OnCommandInput += GetCommand;
		        commandControl.OnCommandCancel += CancelCommand;
            }
        }
        /// <summary>
        /// Copies the button data, so editing commandData cannot change the button. Earlier target
        /// callbacks are cleared before subscribing, so only this selection reaches the handlers.
        /// </summary>
        void GetCommand(CommandButton commandButton)
        {
            removeCommandHandler();
            Battler myBat = charList[iChar];
            MainCharacter myChar = myBat.Character as MainCharacter;
            commandData = CommandData.Copy(commandButton.commandButtonData);
            targetController.ClearOnSelectTarget();
            targetController.ClearOnCancel();
            targetController.OnSelectTarget += HandleOnSelectTarget;
            targetController.OnCancel += HandleOnCancel;
            // BattleTurn becomes the execution slot in checkCommands. Item, Move, Guard, Change
            // and Skill use 0, SkillUlti 1, Magic 2, Attack 3 and Flee 9; Info sets no slot.
            switch((CommandTypes)commandData.CommandType)
            {
                case CommandTypes.Attack:
                    myBat.BattleTurn = 3;
                    targetController.selectAttackTarget(myBat);
                    EventManager.Instance.TriggerEvent(new CameraRandomView());

                    break;
                case CommandTypes.Magic:
                    myBat.isCasting = false;
                    myBat.BattleTurn = 2;
                    targetController.selectMagicTarget(myBat,commandData.CommandValue);
                    EventManager.Instance.TriggerEvent(new CameraRandomView());
                    break;
                case CommandTypes.SkillUlti:
                    myBat.BattleTurn = 1;
                    targetController.selectSkillUltiTarget(myBat,myChar.BattleOffensiveSkill.SkillType);
                    EventManager.Instance.TriggerEvent(new CameraRandomView());
                    break;
                case CommandTypes.Item:
                    // Only a non-healing item that targets enemies counts as a debuff; healing
                    // items are always treated as buffs.
                    bool positive = false;
                    myBat.BattleTurn = 0;
                    Consumable item = myBat.GetItem(commandData.CommandValue) as Consumable;
                    if(item.ConsumableType != Consumable.ConsumeType.Healing)
                        positive = (item as ConsumableMagic).TargetFormation == TargetFormation.Enemy ? true : false;
                    if(positive)
                    {
                        myBat.BattleStateCondition = BattleStateCondition.ItemDebuff;
                    }else
                    {
                        myBat.BattleStateCondition = BattleStateCondition.ItemBuff;
                    }
                    targetController.ClearOnSelectItemTarget();
                    targetController.OnSelectItemTarget += HandleOnItemSelected;
                    targetController.selectItemTarget(myBat,commandData.CommandValue);
                    EventManager.Instance.TriggerEvent(new CameraRandomView());
                    break;
                case CommandTypes.Move:
                    myBat.BattleTurn = 0;
                    targetController.OnSelectPos += HandleOnSelectPos;
                    targetController.selectMoveTarget(myBat);
                    EventManager.Instance.TriggerEvent(new CameraRandomView());
                    break;
                case CommandTypes.Guard:
                    myBat.BattleTurn = 0;
                    doneCommand();
                    break;
                case CommandTypes.Flee:
                    myBat.BattleTurn = 9;
                    doneCommand();
                    break;
                case CommandTypes.Change:
                    myBat.BattleTurn = 0;
                    targetController.OnSelectReserve += HandleOnReserve;
                    targetController.ChanceCharacter(myBat);
                    break;
                case CommandTypes.Skill:
                    myBat.BattleTurn = 0;
                    targetController.selectNormalSkillTarget(myBat,commandData.CommandValue);
                    EventManager.Instance.TriggerEvent(new CameraRandomView());
                    break;
                case CommandTypes.Info:
                    targetController.selectMonsterInfo(myBat);
                    break;
                default:
                    CancelCommand();
                    break;
            }
        }
        void removeCommandHandler() {
            commandControl.OnCommandInput -= GetCommand;
		    commandControl.OnCommandCancel -= CancelCommand;
        }
        void removeTargetHandler()
        {
            targetController.OnSelectTarget -= HandleOnSelectTarget;
            targetController.OnSelectPos -= HandleOnSelectPos;
            targetController.OnCancel -= HandleOnCancel;
            targetController.OnSelectReserve -= HandleOnReserve;
            
            
        }

        /// <summary>
        /// On the first character this does nothing, and the panel handlers stay subscribed.
        /// </summary>
        void CancelCommand() {
            if(iChar != 0) {
                prevChar();
                removeCommandHandler();
            }
        }
        Battler batReserveTemp;
        int reserveId;
        /// <summary>
        /// Starts a swap with a reserve. The reserve is parented to this controller, takes the
        /// active character's grid cell and begins entering battle. The command itself finishes in
        /// DoneChange.
        /// </summary>
        void HandleOnReserve(Battler batReserve, int resvId)
        {
            
            Battler bat = charList[iChar];
            commandData = null;
            batReserveTemp = batReserve;
            reserveId = resvId;
            bat.HealthBar.unSelected();
            _CharacterSelectPointer.SetActive(false);
            batReserve.transform.SetParent(this.transform);
            bat.SwitchCharacter(batReserve);
            batReserve.ReserveOnBattle(bat,iChar,batReserve,resvId);
            PlayerBattlePos.Position[(int)bat.BattlePosition.x,(int)bat.BattlePosition.y] = batReserve;
            battle.BattleCameraController.ChangeCharCamera();
        }
        /// <summary>
        /// Swaps the characters in the Battle, refreshes the local lists and the turn controller,
        /// then sets onInput so that the same slot, now the reserve, gets the command panel again.
        /// </summary>
        public void DoneChange(Battler main,int mainID,Battler reserve,int reserveID)
        {
            battle.swapCharacter(main,mainID,reserve,reserveID);
            reserve.transform.position = reserve.MyPlane.transform.position;
            battlerList = battle.battlerList;
            charList = battle.charList;
            batReserveTemp.onChangeCommand = true;
            removeTargetHandler();
            turnController.SetBattlerList(battlerList);
            onInput = true;
        }

        /// <summary>
        /// Goes back to the panel of the same character; no command is recorded.
        /// </summary>
        void HandleOnCancel() {
            removeTargetHandler();
            onInput = true;
        }
        /// <summary>
        /// The chosen plane is claimed and the character's current plane freed at once, so no one
        /// else can pick either plane this turn.
        /// </summary>
        void HandleOnSelectPos(BattlePlane plane) {
            removeTargetHandler();
            charList[iChar].TargetPosition = plane;          
            charList[iChar].TargetPosition.placeAble = false;
            charList[iChar].MyPlane.placeAble = true;
            doneCommand();
        }

        /// <summary>
        /// An empty selection records nothing and input does not advance.
        /// </summary>
        void HandleOnSelectTarget(List<Battler> lists) {
            removeTargetHandler();
            selectedTarget.Clear();
            _GridTarget.Clear();
            selectedTarget = lists;
            if(selectedTarget.Count > 0) {
				for(int i = 0; i < selectedTarget.Count; i++) {
					_GridTarget.Add(selectedTarget[i].BattlePosition); 
				}
                doneCommand();
            }
        }
        /// <summary>
        /// Reserves one unit of the item locally; removeOnInputCommand gives it back if the command
        /// is re-entered.
        /// </summary>
        void HandleOnItemSelected(string itemID)
        {
            targetController.OnSelectItemTarget -= HandleOnItemSelected;
            _PlayersItems[itemID]-- ;
        }

        /// <summary>
        /// Stores the command, then moves input to the next character.
        /// </summary>
        void doneCommand() {
            if(iChar < charList.Count) {
                collectCommand(charList[iChar]);
                nextChar();
            }
        }

        #region other methods
        /// <summary>
        /// Builds a command from the pending selection. It is used both for player input and,
        /// through AddSelectedTarget and SetAICommand, for AI choices. The targets are copied into
        /// a new list because the shared selection list is cleared at the end.
        /// </summary>
        public void collectCommand(Battler battler) {
            BattleCommand bc = new BattleCommand();
            ItemController._Instance.CheckConfuseEffect (battler);
            bc.attacker = battler;
            bc.commandTurn = battler.BattleTurn;
            bc.target = new List<Battler>(selectedTarget);
            bc.targetPos = battler.TargetPosition;
            bc.isCasting = battler.isCasting;
            bc.batPartner = batCombination;
            bc.commandData = commandData;
        
            for(int i = 0; i < _GridTarget.Count; i++) {
                bc.GridTarget.Add(_GridTarget[i]);
            }
            // Player commands are stored as chosen, since confusion for players is resolved in
            // nextChar. A confused enemy's command is replaced at once.
            if ((battler.BattlerType == BattlerType.Enemy && battler.isConfuse == false) || battler.BattlerType == BattlerType.Player)
                commandList.Add (bc);
            else if (battler.BattlerType == BattlerType.Enemy && battler.isConfuse == true)
                commandList.Add (ItemController._Instance.ConfuseCommand(battler));
            batCombination = null;
            selectedTarget.Clear();
            _GridTarget.Clear();
            commandData = null;
        }

        /// <summary>
        /// Stops polling and runs the commands whose type is one of the four listed values. If none
        /// exist, it goes straight to AI commands, or to EndLose when every character is dead, and
        /// restarts polling.
        /// </summary>
        void execNonBattleCommand() 
        {
            onPrep = false;
            int[] ct = new int[]{4,7,6,10};
            nonBattleCom.Clear();
            nonBattleCom = commandList.FindAll(x => ct.Contains(x.commandData.CommandType));
            if (nonBattleCom.Count > 0) 
            {
                for (int i = 0; i < nonBattleCom.Count; i++) {
                    executeCommand (nonBattleCom [i], 1);
                }
            } else {
                if(charList.Count>0)
                {
                    if(charList.All(x => x.BattlerState == BattlerState.Dead))
                    {
                        phase = BattlePhase.EndLose;
                    }else
                    {
                        phase = BattlePhase.AICommand;
                    }
                }else
                {
                    phase = BattlePhase.AICommand;
                }
                
                onPrep = true;
                StartCoroutine (callSwicther ());
            }
         }

        /// <summary>
        /// The list is kept as the pending selection, so the next collectCommand copies it into the
        /// AI's command.
        /// </summary>
        public void AddSelectedTarget(Battler enc, List<Battler> targetsList)
        {
            List<Battler> selectedAICommandTarget = targetsList;
            selectedTarget = selectedAICommandTarget;
        }

        /// <summary>
        /// Sets the pending command data for the next collectCommand.
        /// </summary>
        public void SetAICommand(Battler enc, CommandData getAICommand)
        {
            commandData = getAICommand;
        }
        #endregion
        #endregion
        #region Turn Start
        /// <summary>
        /// Turn start, once per turn. It rebuilds both position grids, reserves each battler's
        /// plane, applies ambush paralysis and buff ticks, rolls skips, resets per-turn flags,
        /// heals reserves and gathers dialog facts before checking for a battle dialog.
        /// </summary>
        void CheckStatusBattler()
        {
            if(!_OnCheck)
            {
                
                _OnCheck = true;
                iTurn++;
                _BattlerData = new Dictionary<string, double>();
                _BattlerData["PartyID"] = CalberixUtility.GetUniqueSymbol(battle.encounterPartyID);
                _BattlerData["BattleTurn"] = iTurn;
                
                
                //ulang player position dan enemybattlerposition
                PlayerBattlePos = new BattlePosition();
                EnemyBattlePos = new BattlePosition();

                // All planes are first marked free; each battler then reserves its own plane
                // below.
                for(int i = 0; i < battle.playerPlanes.Count; i++) {
                    battle.playerPlanes[i].placeAble = true;
                }
                for(int i = 0; i < battle.enemyPlanes.Count; i++) {
                    battle.enemyPlanes[i].placeAble = true;
                }
                
                for(int i = 0; i < battlerList.Count; i++) {
                    
                    // ON_INIT is the event under which buffs run here.
                    battlerList[i].ItemEvent = BuffEvent.ON_INIT;
                    battlerList[i].ActivateBattler(true);
                    if(battlerList[i].ParticleGuard!=null)
                    {
                        battlerList[i].ParticleGuard.DestroyBattleAPS();
                    }
                    if(battlerList[i].BattlerType == BattlerType.Player) {
                        PlayerBattlePos.Add(battlerList[i].BattlePosition,battlerList[i]);
                        if(StatusInitBattle==InitBuff.CharacterParalyzed)
                        {
                            SetParalyzed(battlerList[i]);
                        }
                        battlerList[i].HealthBar.ResetScaleBar();
                    } else {
                        EnemyBattlePos.Add(battlerList[i].BattlePosition,battlerList[i]);
                        if(StatusInitBattle==InitBuff.EnemyParalyzed)
                        {
                            SetParalyzed(battlerList[i]);
                        }
                    }
                    if(battlerList[i].BattlerState != BattlerState.Dead && battlerList[i].BattlerState!=BattlerState.Preview) {
                        battlerList[i].BattlerState = BattlerState.Idle;
                    }

                    if(battlerList[i].TimedHit!=null)
                    {
                        battlerList[i].TimedHit.gameObject.SetActive(false);
                        battlerList[i].TimedHit.DefendHitState = TimedHitState.None;
                        battlerList[i].TimedHit.AttackHitState = TimedHitState.None;
                    }

                    // A buff tick can kill. If that ends the battle, the method returns at once,
                    // which leaves later battlers and the dialog query unprocessed.
                    if(battlerList[i].BuffDebuffStat.Count>0)
                    {
                        ItemController._Instance.CheckBuffCondition(battlerList[i],true);
                        ItemController._Instance.ExecBuff(battlerList[i],(battlerList[i].ItemEvent));
                        if(battlerList[i].BattlerState == BattlerState.Dead)
                        {                        
                            BattleChecker();
                            if(phase == BattlePhase.EndWin || phase == BattlePhase.EndLose)
                            {
                                return;
                            }
                        }
                    }
                    if(battlerList[i].MyPlane!=null)
                    {
                        battlerList[i].MyPlane.placeAble = false;
                    }
                    
                    // SkipChance is a percentage against a draw between 0 and 100. With a
                    // SkipChance of 30, a draw of 12.5 causes a skip and a draw of 47 does not. On
                    // an ambush turn a successful roll does not set IsSkip.
                    if(battlerList[i].SkipChance > 0 && (CalberixUtility.Random(0.0f,100.0f)<battlerList[i].SkipChance))
                    {
                        if(StatusInitBattle == InitBuff.Normal)
                        {
                            
                            battlerList[i].IsSkip=true;
                            ItemController._Instance.ItemActionSkip(battlerList[i],100,string.Empty);
                        }
                    }else
                    {
                        battlerList[i].IsSkip = false;
                    }
                    
                    battlerList[i].CheckBossOnEachTurn();
                    // The interrupt tutorial pop-up appears only while the progress data has no
                    // Interrupt entry.
                    if (battlerList[i].isInterrupt)
                    {
                        if (!PartyManager.Instance.TutorialProgress.ContainsKey("Interrupt"))
                        {
                            //first time tutorial pop up
                            PopUpUI.CallTutorialPopUp("Interrupt", false);
                        }
                    }
                    battlerList[i].isInterrupt = false;
                    battlerList[i].onChangeCommand = false;
                    battlerList[i].BattleStateCondition = BattleStateCondition.None;
                    battlerList[i].isTimeHit = false;
                    sendBattlerData(battlerList[i]);
                }
                
                // Reserves regain 5 percent health each turn.
                for(int i = 0; i < battle.reserveList.Count; i++)
                {
                    battle.reserveList[i].Character.GetHealth().IncreaseByPercentage(5);
                    if(battle.reserveList[i].BuffDebuffStat.Count>0)
                    {
                        ItemController._Instance.CheckBuffCondition(battle.reserveList[i],false);
                    }
                    sendReserveData(battle.reserveList[i]);
                }
                // The facts gathered this turn form the dialog query.
                ResponsiveQuery q = new ResponsiveQuery();
                q.Add(_BattlerData);
                CheckDialogQuery(q);
                // Reset here, so the ambush applies only to the first turn.
                StatusInitBattle = InitBuff.Normal;
            }
        }
        /// <summary>
        /// Adds a two-turn action-skip paralysis debuff with value 100 and marks the battler as
        /// skipping at once.
        /// </summary>
        public void SetParalyzed(Battler bat)
        {
            bool Done=false;
            Buff p = new Buff();
            p._ID = 3;
            p.Name = "L_Ambush";
            p.Type = BuffType.ACTION_SKIP;
            p.EventType = BuffEvent.ON_TURN_START;
            p.Turns = 2;
            p.value = 100;
            p.ActionsBuffEnum.Add(CommandTypes.Attack);
            p.StatusBuff = Status.Paralyze;
            p.StatusType = StatusType.Debuff;
            bat.BuffDebuffStat.Add(p);
            bat.IsSkip=true;
            ItemController._Instance.SearchBuffAction(bat,p,out Done,true);
        }
        #endregion
        #region Execute Command
        /// <summary>
        /// Checks for a win or loss before running more commands, and destroys any casting effects
        /// still attached to commands when the battle ends.
        /// </summary>
        void checkCondition() {
            // All needs every enemy to be dead and to have an ID other than CB-01. An enemy with
            // that ID therefore blocks this win check, and an empty encounterList counts as a win.
            if(encounterList.All(b => b.BattlerState == BattlerState.Dead && b.Character._ID!="CB-01")) {
                RemoveParticleActive();
                phase = BattlePhase.EndWin;
            } else if(charList.All(b => b.BattlerState == BattlerState.Dead)) {
                RemoveParticleActive();
                phase = BattlePhase.EndLose;
            } else {
                checkCommands();
            }
        }
        void RemoveParticleActive()
        {
            if(commandList.Count>0)
            {
                for(int i = 0;i < commandList.Count;i++ )
                {
                    if(commandList[i].magicCasted!=null)
                    {
                        commandList[i].magicCasted.DestroyBattleAPS();
                    }
                }
            }
        }
        /// <summary>
        /// Runs the commands whose commandTurn equals iCommand and sets onBattle, which stops
        /// polling until a command finishes. A slot with no pending commands is skipped by raising
        /// iCommand. An empty list ends the execution part of the turn.
        /// </summary>
        void checkCommands() {
            if(commandList.Count>0)
            {
                if(commandList.Any(x => x.commandTurn == iCommand)) {
                    onBattle = true;
                    int index = 0;
                    List<BattleCommand> validCommand = commandList.Where(x => x.commandTurn == iCommand && !x.isExecuted).ToList();
                    if(validCommand.Count > 0) {
                        // Slots 0, 2 and 3 start all their commands together with priorities 0, 1,
                        // 2 and so on. Every other slot runs one command at a time, the first that
                        // is not yet executed.
                        switch(iCommand) {
                            case 0:
                            case 2:
                            case 3:
                                for(int id = 0; id < validCommand.Count; id++) {
                                    executeCommand(validCommand[id], index);
                                 index++;
                                }
                                break;
                            case 1:
                                executeCommand(validCommand.First(), 0);
                                break;
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                executeCommand(validCommand.First(), 0);
                                break;
                            case 9:
                                executeCommand(validCommand.First(), 0);
                                break;
                            default:
                                executeCommand(validCommand.First(), 0);
                                break;
                        }
                    } else {
                        nextCommand();
                    }
                } else {
                    nextCommand();
                }
            }else
            {
                EndBattlePhase();
            }
        }

        /// <summary>
        /// Speeds are regenerated for the next turn, and reInitSpeed continues from there.
        /// Subclasses can override this.
        /// </summary>
        protected virtual void EndBattlePhase() {
            turnController.regenerateSpeed(battlerList);
            turnController.onDone += reInitSpeed;
        }

        /// <summary>
        /// Timed-hit objects are shown for all battlers. A live, non-skipping attacker starts its
        /// action, and callbacks for shift, done and death are attached. A dead or skipping
        /// attacker's command is dropped, together with any casting effect.
        /// </summary>
        void executeCommand(BattleCommand bc, int prior) {
            bc.attacker.ItemEvent = BuffEvent.ON_BATTLE_START;
            for(int b = 0; b < battlerList.Count; b++) {
                if(battlerList[b].TimedHit != null)
                    battlerList[b].TimedHit.gameObject.SetActive(true);
            }     
            if(!bc.attacker.BattlerState.Equals(BattlerState.Dead) && !bc.isExecuted && !bc.attacker.IsSkip) {
                bc.isExecuted = true;
                bc.attacker.OnDead += HandleOnDead;
                bc.attacker.OnShiftAction += HandleOnShiftAction;
                bc.attacker.OnDoneAction += HandleOnDoneAction;
                bc.attacker.ActionController.initAct(bc,prior);
            } else if( (bc.attacker.BattlerState.Equals(BattlerState.Dead) && !bc.isExecuted)|| bc.attacker.IsSkip) {
                if(bc.magicCasted!=null)
                {
                    bc.magicCasted.DestroyBattleAPS();
                }
                removeCommand(bc);
            }
        }
        
        /// <summary>
        /// A spell that enters casting moves its command to a later slot.
        /// </summary>
        void HandleOnShiftAction(Battler battler) {
            battler.OnShiftAction -= HandleOnShiftAction;
            BattleCommand bc = getCommandByID(battler.BattleID);
            shiftCasterCommand(bc);
        }

        /// <summary>
        /// Detaches the action callbacks and removes the finished command, which advances
        /// execution. OnDead is unsubscribed here only when no command remains for the battler.
        /// </summary>
        void HandleOnDoneAction(Battler battler) {

            BattleCommand bc = getCommandByID(battler.BattleID);
            if(bc!=null)
            {
                if(bc.isExecuted)
                {
                    
                }
            }else
            {
                battler.OnDead -= HandleOnDead;
            }
            battler.OnShiftAction -= HandleOnShiftAction;
            battler.OnDoneAction -= HandleOnDoneAction;
            if(bc!=null)
            {
                removeCommand(bc);
            }
        }

        /// <summary>
        /// A dying battler is removed from every other battler's Targeted list, and its command is
        /// dropped.
        /// </summary>
        void HandleOnDead(Battler battler) {
            battler.OnDead -= HandleOnDead;
            battler.OnShiftAction -= HandleOnShiftAction;
            battler.OnDoneAction -= HandleOnDoneAction;
            RemoveTargetedBy(battler);
            BattleCommand bc = getCommandByID(battler.BattleID);
            if(bc!=null)
            {
                removeCommand(bc);
            }
        }

        #region other method
        /// <summary>
        /// A critical hit uses the stronger, longer shake.
        /// </summary>
        public void cameraShake(bool crit) {
            CameraShakeInstance c = null;
            if(crit)
            {

                c = CameraShaker.Instance.ShakeOnce(13,9,0.8f,1);
            }
            else
            {
                c = CameraShaker.Instance.ShakeOnce(5,5,0.7f,0.9f);
            }   
        }

        /// <summary>
        /// Runs once after speed regeneration. It marks battlers with no health as Dead, then picks
        /// EndWin, EndLose or Init for the next turn.
        /// </summary>
        protected void reInitSpeed(List<Battler> list) {
            turnController.onDone -= reInitSpeed;
            battlerList = list;
            for(int i=0;i< battlerList.Count;i++)
            {
                if(battlerList[i].Health.IsDead)
                {
                    battlerList[i].BattlerState = BattlerState.Dead;
                }
            }
            if(encounterList.All(b => b.BattlerState == BattlerState.Dead && b.Character._ID!="CB-01")) {
                phase = BattlePhase.EndWin;
            } else if(charList.All(b => b.BattlerState == BattlerState.Dead)) {
                phase = BattlePhase.EndLose;
            } else {
                phase = BattlePhase.Init;
            }
            BattleChecker();
        }

        /// <summary>
        /// Only sets an end phase and never sets a non-end phase.
        /// </summary>
        void BattleChecker() {
            if(encounterList.All(b => b.BattlerState == BattlerState.Dead && b.Character._ID != "CB-01")) {
                phase = BattlePhase.EndWin;
            } else if(charList.All(b => b.BattlerState == BattlerState.Dead)) {
                phase = BattlePhase.EndLose;
            }
        }

        /// <summary>
        /// Returns the first command of the battler, or null. This relies on each battler having at
        /// most one command.
        /// </summary>
        BattleCommand getCommandByID(int battleID) {
            return commandList.Find(x => x.attacker.BattleID == battleID);
        }

        void removeOnInputCommand(int battleID) {
            BattleCommand bc = commandList.Find(x => x.attacker.BattleID == battleID);
            if(bc!=null)
            {
                // When a character's command is re-entered, the item reserved by their earlier
                // Item command is given back to the local stack count.
                // HandleOnItemSelected took it away.
                if(bc.commandData.CommandType == (int)CommandTypes.Item) {
                    string itemID = bc.attacker.GetItem(bc.commandData.CommandValue)._ID;
                    _PlayersItems[itemID]++;
                }
                removeCommand(bc);
            }
            
        }
        /// <summary>
        /// Spawns the casting effect at the caster and moves the command to a later slot by spell
        /// shape: Single to 4, Row to 5, Column to 6, and Square and All to 7. Clearing isExecuted
        /// lets checkCommands run it again in its new slot.
        /// </summary>
        public void shiftCasterCommand(BattleCommand bc) {
            string magicEffect = bc.attacker.GetMagicEffect(bc,true);
            Vector3 temp = new Vector3(bc.attacker.transform.position.x,bc.attacker.transform.position.y,bc.attacker.transform.position.z);
            GameObject go = poolingSystem.InstantiateAPS(magicEffect, temp, new Quaternion());
            TargetType targetType = bc.attacker.GetMagicTarget(bc.commandData.CommandValue);
            switch(targetType) {
                case TargetType.Single:
                    bc.commandTurn = 4;
                    break;
                case TargetType.Row:
                    bc.commandTurn = 5;
                    break;
                case TargetType.Column:
                    bc.commandTurn = 6;
                    break;
                case TargetType.Square:
                    bc.commandTurn = 7;
                    break;
                case TargetType.All:
                    bc.commandTurn = 7;
                    break;
            }
            bc.magicCasted = go;
            bc.isExecuted = false;
            bc.isCasting = true;
            bc.attacker.isCasting = true;
            bc.attacker.ParticleCasting = go;
            checkShiftedCommands();
        }
        /// <summary>
        /// Every removal re-evaluates whether the phase or slot can move on.
        /// </summary>
        public void removeCommand(BattleCommand bc) {
            commandList.Remove(bc);
            if(nonBattleCom.Count > 0) {
                nonBattleCom.Remove(bc);
            }
            checkCurrentCommands();
        }
        void checkShiftedCommands() {
            // The turn only moves on once every magic command in the list is casting, so
            // all casters have shifted to their later slots before slot 2 is left.
            if(commandList.Where(x => x.commandData.CommandType == (int)CommandTypes.Magic).All(x => x.isCasting)) {
                nextCommand();
                onPrep = true;
                onBattle = false;
                StartCoroutine(callSwicther());
            }
        }
        /// <summary>
        /// In the NonBattleCommand phase, AI commands follow once no non-battle command remains. In
        /// the Battle phase, a slot whose commands are all done advances iCommand; a slot where
        /// none has started resumes polling unchanged.
        /// </summary>
        void checkCurrentCommands() {
            if(nonBattleCom.Count <= 0 && phase == BattlePhase.NonBattleCommand) {
                phase = BattlePhase.AICommand;
                onPrep = true;
                onBattle = false;
                StartCoroutine(callSwicther());
            } else if(phase == BattlePhase.Battle) {
                if(commandList.Count > 0) {
                    // Removed commands leave the list, so when the last command of slot 3 removes
                    // itself the filter is empty, All returns true and iCommand becomes 4.
                    if(commandList.Where(x => x.commandTurn == iCommand).All(x => x.isDone)) {
                        nextCommand();
                        onPrep = true;
                        onBattle = false;
                        StartCoroutine(callSwicther());
                    } else if(commandList.Where(x => x.commandTurn == iCommand).All(x => !x.isExecuted)) {
                        onPrep = true;
                        onBattle = false;
                        StartCoroutine(callSwicther());
                    }
                } else {
                    onPrep = true;
                    onBattle = false;
                    StartCoroutine(callSwicther());
                }
            }
        }

        void nextCommand() {
            iCommand++;
        }

        /// <summary>
        /// True when the target has a queued, non-casting command whose first target is the
        /// checker.
        /// </summary>
        public bool CheckTargetCommand(Battler checker, Battler target) {
            for(int i = 0; i < commandList.Count; i++) {
                if(commandList[i].attacker.BattleID.Equals(target.BattleID) && !target.isCasting && commandList[i].target.Count>0) {
                    if(commandList[i].target[0].BattleID.Equals(checker.BattleID)) {
                        return true;
                    }
                }
            }
            return false;
        }
        public void RemoveTargetedBy(Battler attacker)
        {
            for(int i = 0;i< battlerList.Count;i++)
            {
                
                if(battlerList[i].Targeted.Contains(attacker))
                {
                    battlerList[i].Targeted.Remove(attacker);
                }
            }
        }
        /// <summary>
        /// Returns the living battler at that exact grid cell on the given side, or null.
        /// </summary>
        public Battler GetBattlerByFormation(BattlerType type, Vector2 pos) {
            List<Battler> tempList = new List<Battler>();
            if(type == BattlerType.Player) {
                tempList = charList;
            } else {
                tempList = encounterList;
            }
            return tempList.Find(x => x.BattlePosition.Equals(pos) && !(x.BattlerState == BattlerState.Dead)); 
        }

        /// <summary>
        /// Only y is compared: front selects row y 1, otherwise row y 0. The attacker and the dead
        /// are excluded.
        /// </summary>
        public List<Battler> GetRowBattlers(Battler attacker, BattlerType type, bool front) {
            List<Battler> tempList = new List<Battler>();
            Vector2 pos = front ? new Vector2(0, 1) : new Vector2(1, 0);
            if(type == BattlerType.Player) {
                tempList = charList;
            } else {
                tempList = encounterList;
            }
            return tempList.FindAll(x => x.BattlePosition.y.Equals(pos.y) && x.BattlerState != BattlerState.Dead && x != attacker);
        }
        /// <summary>
        /// Only a target in row 0 yields a result, namely the living enemies in row 1. For any
        /// other row it returns null, and callers must handle that.
        /// </summary>
        public List<Battler> GetRowBattlers(Battler target) {
            List<Battler> tempList = new List<Battler>();
            tempList = encounterList;
            if(target.BattlePosition.y == 0) {
                return tempList.FindAll(x => x.BattlePosition.y.Equals(1) && !(x.BattlerState == BattlerState.Dead));
            }
            return null;
        }
        #endregion
        /// <summary>
        /// Ends the battle as a flee unless it has already ended. Players and reserves lose their
        /// controllers, the lose result is shown, and BattleEnd runs after the fade.
        /// </summary>
        public void fleePrompt() {
            bool checkIsEscape = true;//hardcode
            if(checkIsEscape && !_BattleEnd)
            {
                onPrep = false;
                foreach(Battler bat in charList.Concat(battle.reserveList))
                {
                    bat.HealthBar.gameObject.SetActive(false);
                    bat.isFlee = true;
                    bat.inReserve=false;
                    bat.RemoveController();
                }
                ResultScreen.OnLoseBattle();
                BattleFader.OnFadeOut += BattleEnd;
                BattleFader.EndScene();
            }
        }

        /// <summary>
        /// A win goes to the winning view. A required loss shows the lose result and leaves.
        /// Otherwise a forced end leaves with zero experience, and an ordinary loss shows game
        /// over. The selection pointer is destroyed on every path.
        /// </summary>
        void checkBattleEnd() {
            if(phase == BattlePhase.EndWin) {
                battle.SetStatusActive(false);
                onPrep = false;
                phase = BattlePhase.CalculateResult;
                StartCoroutine(BattleWinningView());
            }
            else if(transData!=null && transData.mustLose)
            {
                if(!_BattleEnd)
                {
                    onPrep = false;
                    _BattleEnd = true;
                    ResultScreen.OnLoseBattle();
                    BattleFader.OnFadeOut += BattleEnd;
                    BattleFader.EndScene();
                }
            }
            else{
                if(!_BattleEnd)
                {
                    _BattleEnd = true;
                    onPrep = false;
                    WwiseManager.Instance.StopBG();
                    // A forced end also clears casting effects on both sides and, for boss
                    // parties, sends a boss analytics event.
                    if(phase == BattlePhase.ForceEnd) 
                    {
                        //add stat when lose battle (flee or brick a dungeon)
                        foreach(Battler bat in charList.Concat(battle.reserveList))
                        {
                            if(bat.ParticleCasting!=null)
                            {
                                bat.ParticleCasting.DestroyBattleAPS();
                            }
                            bat.ApplyExp(0);
                        }
                        bool _Done = false;
                        for(int i = 0;i<encounterList.Count;i++)
                        {
                            if(encounterList[i].ParticleCasting!=null)
                            {
                                encounterList[i].ParticleCasting.DestroyBattleAPS();
                            }
                        }
                        if(EnemyPartyType == EncounterPartyDataModelTest.PartyTypes.MassiveBoss || EnemyPartyType == EncounterPartyDataModelTest.PartyTypes.Boss)
                        {
                            _AnalyticQuery.Clear();
                            float _Time = Time.unscaledTime - _BattleStartTime;
                            _AnalyticQuery["Party ID"] = battle.encounterPartyID;
                            UnityEngine.Analytics.Analytics.CustomEvent("Defeat.Boss",_AnalyticQuery);
                        }
                        ResultScreen.OnLoseBattle();
                        BattleFader.OnFadeOut += BattleEnd;
                        BattleFader.EndScene();
                    }else
                    {
                        // A game over fades to the title screen, plays the game-over music and
                        // waits for Confirm in gameOverScreenHandler.
                        foreach(Battler bat in charList.Concat(battle.reserveList))
                        {
                            bat.inReserve = false;
                            bat.onBattle = false;
                        }
                        BattleFader.FadeSpeed = 10;
                        BattleFader.OnFadeOut += TransToTittle;
                        BattleFader.EndScene();
                        _AnalyticQuery.Clear();
                        UnityEngine.Analytics.Analytics.CustomEvent("Battle.GameOver",_AnalyticQuery);
                        WwiseManager.Instance.PlayBG(WwiseManager.BGM.Game_Over);
                        EventManager.Instance.TriggerEvent(new CameraGameOver());
                        battle.GameOverScreen.FadeInText();
                        StartCoroutine(gameOverScreenHandler());
                    }
                    
                    
                }
            }
            if(_CharacterSelectPointer!=null)
            {
                
                _CharacterSelectPointer.DestroyBattleAPS();
            }
        }

        public void TransToTittle()
        {
            BattleFader.OnFadeOut -= TransToTittle;
            SceneManager.SwitchScene("TitleScene");
        }

        /// <summary>
        /// After one second the end camera runs, survivors switch to Winning with guard and weapon
        /// effects removed, and three seconds later the result screen opens.
        /// </summary>
        IEnumerator BattleWinningView()
        {
            _BattleEnd = true;
            WwiseManager.Instance.PlayBG(WwiseManager.BGM.Win_Battle);
            yield return new WaitForSeconds(1);
            EventManager.Instance.TriggerEvent(new CameraEndBattle());
            for (int i = 0; i < charList.Count; i++)
            {
                charList[i].StopShaderSequence();
                if (charList[i].BattlerState != BattlerState.Dead)
                {
                    charList[i].BattlerState = BattlerState.Winning;
                    if (charList[i].ParticleGuard != null)
                    {
                        charList[i].ParticleGuard.DestroyBattleAPS();
                    }
                }

                if (charList[i].WeaponFX.Count > 0)
                {
                    for (int j = 0; j < charList[i].WeaponFX.Count; j++)
                    {
                        charList[i].WeaponFX[j].DeactiveParticle();
                    }
                }
            }
            yield return new WaitForSeconds(3); //Winning view
            ShowResultScreen();
        }

        /// <summary>
        /// Grants experience, loot and kill counts unless this is a required loss. A tournament
        /// still grants rewards even when a loss is required.
        /// </summary>
        public void ShowResultScreen()
        {
            _AnalyticQuery.Clear();
            if(transData!=null)
            {
                if(!transData.mustLose ||transData.Message.Equals("Tournament"))
                {
                    List<VectorStringInteger> _Loots = new List<VectorStringInteger>();
                    int totalExp = 0;
                    if(ExperienceGain!=-1)
                        totalExp = ExperienceGain;
                    
                    //Algoritma get monster Lv
                    int partyLevel = Formula.GetAveragePartyLevel(encounterList);

                    //Algoritma ngitung luck
                    float partyLuck = Formula.GetPartyLootLuck(charList.ToArray());
                    // Only encounters above level 0 add experience, but every encounter adds to
                    // kill counts and rolls loot with the party's luck.
                    for(int i =0;i<encounterList.Count;i++)
                    {
                        Encounter curEnc = encounterList[i].Character as Encounter;
                        if(curEnc.Level > 0)
                        {
                            totalExp += curEnc.Exp;
                        }
                        string monsterID = curEnc._ID;
                        double killCount = PartyManager.Instance.WorldInfo.GetMonsterKillCount(monsterID);
                        PartyManager.Instance.WorldInfo.UpdateMonsterKilled(monsterID,killCount + 1.0);
                        
                        curEnc.RetrieveLoots(partyLuck, ref _Loots);
                    }
                    //Tambahan kalo random act fight atau one button act fight

                    float _ExpBonusPerc = 0;
                    // Each setting adds 10 percent. For example, 100 experience with one-button
                    // acting off and random act positions on gives 100 times 1.2, which is 120.
                    if(!GameSetting.OneButtonAct)
                    {
                        _ExpBonusPerc +=0.1f;
                    }
                    if(GameSetting.RandomActPosition)
                    {
                        _ExpBonusPerc +=0.1f;

                    }

                    totalExp = Mathf.RoundToInt(totalExp * (1+_ExpBonusPerc));

                    PartyManager.Instance.TotalEXP += totalExp;
                    
                    ResultScreen.Loots = new List<VectorStringInteger>(_Loots);
                    ResultScreen.EXP = totalExp;
                    float MinExpMainCharacter = CalberixBackend.Instance.GetConstantValueFormula("MinBattleExpPercentage");
                    float expCalc;
                    foreach(Battler bat in charList.Concat(battle.reserveList))
                    {
                        // Active and reserve battlers each get the total scaled by their timed-hit
                        // bonus, plus the total scaled by their level-difference bonus.
                        expCalc = ((totalExp*Formula.ExpBonus(bat.PrefectTimeHit,bat.GoodTimeHit,bat.MissTimeHit))+(totalExp*Formula.ExpLevelDifferencesBonus((bat.Character as MainCharacter).Level,partyLevel)));
                        bat.ApplyExp(Mathf.RoundToInt(expCalc));
                    }
                    for (int i = 0; i < PartyManager.Instance.NonActiveParty.Count; i++) {
                        MainCharacter _MainChar = PartyManager.Instance.NonActiveParty[i];
                        // Non-active members get the total plus the level-difference bonus, but
                        // never less than MinBattleExpPercentage percent of the total. With a
                        // total of 120 and a setting of 50, they get at least 60.
                        expCalc = totalExp + Mathf.RoundToInt((totalExp*Formula.ExpLevelDifferencesBonus(_MainChar.Level,partyLevel)));
                        _MainChar.IncreaseEXP(Mathf.RoundToInt(Mathf.Clamp(expCalc,(totalExp*MinExpMainCharacter/100.0f),float.MaxValue)));
                    }
                }
            }
            if(EnemyPartyType == EncounterPartyDataModelTest.PartyTypes.MassiveBoss || EnemyPartyType == EncounterPartyDataModelTest.PartyTypes.Boss)
            {
                float _Time = Time.unscaledTime - _BattleStartTime;
                _AnalyticQuery["Party ID"] = battle.encounterPartyID;
                UnityEngine.Analytics.Analytics.CustomEvent("Defeat.Boss",_AnalyticQuery);
            }
            phase = BattlePhase.ResultScreen;
            StartCoroutine(resultScreenHandler());
        }

        /// <summary>
        /// Pressing Confirm skips the result animation. The idle handler then takes over.
        /// </summary>
        IEnumerator resultScreenHandler()
        {
            ResultScreen.ResultScreenStart(charList,battle.reserveList);
            while(!ResultScreen.IsAnimationFinished())
            {
                if(GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm"))
                {
                    ResultScreen.ForceFinish();
                }
                yield return null;
            }
            StartCoroutine(ResultScreenIdle());
        }

        /// <summary>
        /// On Confirm, any level-up screen plays first; the fade then leads to BattleEnd.
        /// </summary>
        IEnumerator ResultScreenIdle()
        {
            bool changeState = false;
                
            while(!changeState)
            {
                yield return null;
                if(GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") )
                {
                    if(ResultScreen.IsAnyCharacterLeveledUp())
                    {
                        ResultScreen.LevelUpScreenStart();
                        while(ResultScreen.IsAnyCharacterLeveledUp())
                        {
                            yield return null;
                        }
                    }
                    BattleFader.OnFadeOut += BattleEnd;
                    BattleFader.EndScene();
                    changeState = true;
                }
            }
        }
       
        /// <summary>
        /// Goes to the title screen when Confirm is released.
        /// </summary>
        IEnumerator gameOverScreenHandler()
        {
            bool changeState = false;

            while(!changeState)
            {
                if(GameSettingHandler.Instance.ControlPlayer.GetButtonUp("Confirm"))
                {
                    TransToTittle();
                    changeState = true;
                }
                yield return null;
            }
        }
        /// <summary>
        /// Announces the end of the battle and detaches the fade callback. It strips battle
        /// components from every party character, revives each with Revive(1) and parks it disabled
        /// under PartyManager. Encounters are recorded as beaten and returned to the pool. The
        /// transition data then picks the next scene.
        /// </summary>
        private void BattleEnd() {
            EventManager.Instance.TriggerEvent(new BattleEndEvent());
            if(BattleFader.OnFadeOut!=null) BattleFader.OnFadeOut -= BattleEnd;
            onPrep = false;
            timedHitListener.stopListener();
            foreach(var bat in charList.Concat(battle.reserveList))
            {
                bat.inReserve = false;
                bat.onBattle = false;
                bat.RemoveController();
                if(bat.ParticleGuard!=null)
                {
                    bat.ParticleGuard.DestroyBattleAPS();
                }
                    
            }
            // transData must be non-null by the end of this method, because the routing below
            // reads it without a check.
            for(int i = 0; i < PartyManager.Instance.CharacterParty.Count;i++)
            {
                var mainChar = PartyManager.Instance.CharacterParty[i];
                mainChar.Health.Revive(1);
                Battler playerTrans =  CalberixUtility.GetComponentInChildren<Battler>(mainChar.gameObject,-1);
                BattlerActionController playerAction = CalberixUtility.GetComponentInChildren<BattlerActionController>(mainChar.gameObject, -1);
                BattlerStateController playerState = CalberixUtility.GetComponentInChildren<BattlerStateController>(mainChar.gameObject, -1);
                if(playerTrans != null)
                    Destroy( playerTrans);
                if(playerAction != null)
                    Destroy(playerAction);
                if(playerState != null)
                    Destroy(playerState);
                mainChar.gameObject.SetActive(false);
                mainChar.transform.SetParent(PartyManager.Instance.transform);
            }
            // Each encounter is recorded as beaten before its battle components are destroyed and
            // its object returned to the pool.
            foreach(var bat in encounterList)
            {
                bat.RemoveController();
                GameObject go = bat.gameObject;
                
                PartyManager.Instance.AchievementData.AddBeaten(bat.Character._ID,false);
                bat.BattlerAliveShader();
                BattlerActionController action = CalberixUtility.GetComponentInChildren<BattlerActionController>(go, -1);
                BattlerStateController state = CalberixUtility.GetComponentInChildren<BattlerStateController>(go, -1);
                Health health = CalberixUtility.GetComponentInChildren<Health>(go, -1);
                Destroy(bat);
                if(health != null)
                    Destroy(health);
                if(action != null)
                    Destroy(action);
                if(state != null)
                    Destroy(state);
                BattlePoolingSystem.DestroyAPS(go);
            }
            WwiseManager.Instance.StopBG();
            turnController.onInited -= turnControllerInited;
            turnController.onDone -= DoneInitSpeed;
            EventManager.Instance.RemoveListener<BattlerBuffEvent>(HandleBattlerBuffEvent);
            // The final phase name is passed on in the transition message.
            transData.Message = phase.ToString();
            
            Cursor.visible = GameSetting.MouseSupport;
            GameSetting.MouseCompeleteDisable = true;

            // A world return passes the transition data only when a dialog or destination is set.
            // A sequence return uses the lose sequence after EndLose if one is named.
            if(transData.AfterFinishedGoTo == GameplayType.World ) {
                if(transData.WorldDialogName!=string.Empty ||transData.WorldDestination!=string.Empty ) {
                    WorldSceneManager.TransToWorld (transData, true);
                } else {
                    WorldSceneManager.TransToWorld (null, true);
                }
            } else if(transData.AfterFinishedGoTo == GameplayType.Sequence ) {
                if(phase == BattlePhase.EndLose && !string.IsNullOrEmpty(transData.SequenceNameLose))
                {
                    WorldSceneManager.TransNonWorldToSequence (transData.SequenceNameLose, true);
                }else
                {
                    WorldSceneManager.TransNonWorldToSequence (transData.SequenceName, true);
                }
                
            }
        }

        //CUtscene Move battler
        void HandleMoveBattler(MoveBattlerEvent m)
        {
            // Shifts every active battler by the event's distance. This listener is removed in
            // OnDestroy.
            for(int i=0;i<battlerList.Count;i++)
            {
                battlerList[i].transform.position += m.Distance;
            }
        }
        #endregion

        /// <summary>
        /// Closing the battle dialog resumes command input for the current character.
        /// </summary>
        void HandleOnDialogFinish(DialogWindowClosed e)
        {
            
            onDialog = false;
            onInput = true;
            Cursor.visible = false;
            GameSetting.MouseCompeleteDisable = false;
            EventManager.Instance.RemoveListener<DialogWindowClosed>(HandleOnDialogFinish);
            phase = BattlePhase.Command;
        }
        /// <summary>
        /// Matches battlers by GameObject name among the active and reserve battlers, and gives
        /// each match its own copy of every buff. A name listed twice selects its battler twice, so
        /// that battler receives every buff twice.
        /// </summary>
        void HandleBattlerBuffEvent(BattlerBuffEvent e)
        {
            List<Battler> _Battlers = battlerList.Concat(Battle.Instance.reserveList).ToList();
            List<Battler> _TempBattlers = new List<Battler>();
            for(int i = 0;i < e.CharacterNameBuffed.Length;i++)
            {
                _TempBattlers.AddRange(_Battlers.FindAll(battler => battler.name == e.CharacterNameBuffed[i]));
            }
            for(int i = 0;i < _TempBattlers.Count;i++)
            {
                for(int j = 0;j<e.BattlerBuff.Length;j++)
                {
                    Buff _Buff = Buff.Copy(e.BattlerBuff[j]);
                    ItemController._Instance.SendTargetBuffDebuff(_TempBattlers[i],_Buff,true);
                }
            }
        }

        /// <summary>
        /// Adds the world's latest facts and the BattleDialog concept to the query. On a match, it
        /// records the rule's facts, starts the dialogue and holds input. Otherwise it requests the
        /// command panel directly.
        /// </summary>
        void CheckDialogQuery(ResponsiveQuery q)
        {
            q.Add(PartyManager.Instance.WorldInfo.LatestFacts);
            q.Add("Concept", CalberixUtility.GetUniqueSymbol("BattleDialog"));
            if(q.Match())
            {
                onDialog = true;
                EventManager.Instance.AddListener<DialogWindowClosed>(HandleOnDialogFinish);
                RuleResult x = DynamicSystemController._Instance.RuleDB.GetLatestResult();
                for(int i = 0; i < x.Facts.Count; i++) {
                    PartyManager.Instance.WorldInfo.NewFact(x.Facts[i]);
                }
                CalberixUtility.StartDialogue(x.ResponseName);
                Cursor.visible = GameSetting.MouseSupport;
                GameSetting.MouseCompeleteDisable = true;
                
            }else
            {
                onInput=true;
            }
        }
        /// <summary>
        /// Records the perfect hit and extends the streak; the PerfectRow setter writes it through.
        /// </summary>
        public void AddPerfect(int count = 1)
        {
            PartyManager.Instance.AchievementData.AddPerfectCount(count, false);
            PerfectRow++;
        }

        /// <summary>
        /// Only the achievement data is updated here; the local Interrupt and WeaknessExploit
        /// counters are not.
        /// </summary>
        public void AddInterrupt(int count = 1)
        {
            PartyManager.Instance.AchievementData.AddInterruptCount(count, true);
        }

        public void AddExploitWeakness(int count = 1)
        {
            PartyManager.Instance.AchievementData.AddExploitCount(count, true);
        }

        #region Testing Input
        public bool isTesting;
        public EncounterPartyDataModelTest.PartyTypes EnemyPartyType;
        #endregion
	}
}
