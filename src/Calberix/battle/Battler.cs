/*
 * Represents one combatant, player or enemy, on a two-row battle grid as a Unity component,
 * holding its state, special gauge, agro, buff data and derived combat attributes. initBattler
 * must run first: it caches renderers and their material instances, starts the pop-up queue
 * coroutine, wires health events, adds the state and action controllers, builds the buff
 * containers, computes attributes and agro, and fills the gauge speed table. Attack, MagicAttack
 * and SkillOffenseAttack run on the acting battler, compute damage through Formula and call
 * ReceiveDamage on each target, which applies damage to the character and queues pop-ups. The
 * resulting health events then refresh bars and raise OnHit or OnDead, and virtual hooks let
 * subclasses add boss behaviour.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Analytics;

namespace Calberix.battle
{
    public class Battler : MonoBehaviour
    {
        /// <summary>
        /// Serialized current state. Writes through the BattlerState property go through setState
        /// and notify OnStateChange listeners; StateChanged and RecheckState write the field
        /// directly and raise nothing.
        /// </summary>
        [SerializeField]
        protected BattlerState battlerState;
        protected BattleStateCondition _BattleStateCondition;
        protected Calberix.core.Character character;
        protected BattlerType battlerType;
        protected AttackType attackType;
        [SerializeField]
        protected Vector2 battlePosition;
        protected int battleID;
        protected int battleTurn;
        protected int reactSpeed;
        /// <summary>
        /// Battlers this one has chosen as targets; the list is replaced wholesale through the
        /// Targeted property.
        /// </summary>
        protected List<Battler> targeted = new List<Battler>();
        protected StatusBar healthBar;
        [SerializeField]
        protected TimedHitController timedHit;
        /// <summary>
        /// Special gauge kept between 0 and maxGauge by UpdateGauge. For player battlers it is
        /// mirrored into the MainCharacter's Gauge so the value survives the battle.
        /// </summary>
        protected int gaugeCharge;
        /// <summary>
        /// Upper clamp for gaugeCharge; BossCanSkill reports true once the gauge reaches it.
        /// </summary>
        protected int maxGauge = 100;
        protected BattlerActionController actionController;
        protected BattlerStateController stateController;
        protected List<WeaponTrail> weaponFX = new List<WeaponTrail>();
        protected GameObject skillContainer;
        protected GameObject _SkillContainerCombo;
        protected Health health;
        protected Battle battleData;
        protected Transform battlerTrans;
        [SerializeField]
        protected BuffEvent _ItemEvent;
        protected BattleHelper _BattleHelper;

        public delegate void ActionEvent(Battler battler);
        public delegate void LockState(bool state);
        public delegate void OnState(BattlerState state);

        /// <summary>
        /// OnStateChange is raised by setState and by RunAway (with Flee, which is not stored in
        /// battlerState). OnHit is raised by HitState, and OnDead by HandleOnZero before the state
        /// becomes Dead.
        /// </summary>
        public event OnState OnStateChange;
        public event LockState OnLockState;
        public event ActionEvent OnShiftAction;
        public event ActionEvent OnDoneAction;
        public event ActionEvent OnDead;
        public event ActionEvent OnHit;


        public int FleeChance;
        public bool isFlee;

        /// <summary>
        /// The setter goes through setState so state listeners are notified; use StateChanged to
        /// change the value silently.
        /// </summary>
        public BattlerState BattlerState { get { return battlerState; } set { setState(value); } }

        /// <summary>
        /// Stores the new state without invoking OnStateChange, unlike the BattlerState property
        /// setter.
        /// </summary>
        public void StateChanged(BattlerState newState)
        {
            battlerState = newState;
        }

        public BattleStateCondition BattleStateCondition { get { return _BattleStateCondition; } set { _BattleStateCondition = value; } }

        public Calberix.core.Character Character { get { return character; } set { character = value; } }
        public BattlerType BattlerType { get { return battlerType; } set { battlerType = value; } }
        public AttackType AttackType { get { return attackType; } set { attackType = value; } }
        public Vector2 BattlePosition { get { return battlePosition; } set { battlePosition = value; } }
        public int BattleID { get { return battleID; } set { battleID = value; } }
        public int BattleTurn { get { return battleTurn; } set { battleTurn = value; } }
        public int ReactSpeed { get { return reactSpeed; } set { reactSpeed = value; } }

        public List<Battler> Targeted { get { return targeted; } set { targeted = value; } }

        public StatusBar HealthBar { get { return healthBar; } set { healthBar = value; } }
        public TimedHitController TimedHit { get { return timedHit; } set { timedHit = value; } }

        /// <summary>
        /// Per-renderer material instances gathered in initBattler; the dead, alive and hit shader
        /// routines iterate this array, so it must be filled before any of them run.
        /// </summary>
        protected UnityEngine.Material[] _BattlerShaders;
        protected Tween[] _TweenShader;
        /// <summary>
        /// Builds a gauge gain table indexed by the GaugeType ordinal, sized to the number of
        /// GaugeType names, so every type starts at 0. Values come from an Encounter component on
        /// the same object when one exists; a later entry of the same Type overwrites an earlier
        /// one. For example, a GaugeDatas entry {BaseAttack, 5} makes GetGaugeSpeed(BaseAttack)
        /// return 5. Enemies also have their gauge reset to 0 here, while players keep the value
        /// loaded from their character.
        /// </summary>
        private void InitGaugeSpeed()
        {
            if (BattlerType == Calberix.battle.BattlerType.Enemy)
                gaugeCharge = 0;
            GaugeSpeed = new int[System.Enum.GetNames(typeof(GaugeType)).Length];
            Calberix.core.Encounter enc = this.GetComponent<Calberix.core.Encounter>();
            if(null != enc)
            {
                for (int i = 0; i < enc.GaugeDatas.Count; i++)
                    GaugeSpeed[(int)enc.GaugeDatas[i].Type] = enc.GaugeDatas[i].Value;
            }
        }

        /// <summary>
        /// Assigning stores the raw value and then calls UpdateGauge(0), which clamps it and, for
        /// players, syncs it to the character and the health bar.
        /// </summary>
        public int GaugeCharge { get { return gaugeCharge;} set { gaugeCharge = value; UpdateGauge(0); } }
        /// <summary>
        /// Adds a signed delta to the gauge through the same clamping path as UpdateGauge.
        /// </summary>
        public void ChangeGauge(int value) { UpdateGauge(value); }

        /// <summary>
        /// True only when the gauge is full, i.e. at or above maxGauge.
        /// </summary>
        protected bool BossCanSkill { get { if (GaugeCharge >= maxGauge) return true; return false; } }


        public BattlerInfo BattlerInfo;

        public BattlerActionController ActionController { get { return actionController; } }
        public BattlerStateController StateController { get { return stateController; } }
        public Health Health { get { return health; } }
        public List<WeaponTrail> WeaponFX { get { return weaponFX; } }

        public Transform BattlerTrans { get { return battlerTrans; } }
        public BuffEvent ItemEvent { get { return _ItemEvent; } set { _ItemEvent = value; } }
        public BattleHelper BattleHelper { get { return _BattleHelper; } set { _BattleHelper = value; } }
        public Transform HitArea { get { return BattleHelper.HitArea; } set { BattleHelper.HitArea = value; } }
        public Transform HitRange { get { return BattleHelper.HitRange; } set { BattleHelper.HitRange = value; } }
        public Transform InfoHelper { get { return BattleHelper.InfoHelper; } set { BattleHelper.InfoHelper = value; } }
        public Transform CameraPointingLocation { get { return BattleHelper.PointerFocus; } set { BattleHelper.PointerFocus = value; } }
        public Transform CameraInfoLocation { get { return BattleHelper.CameraInfoHelper; } set { BattleHelper.CameraInfoHelper = value; } }
        public Vector3 CursorSize { get { return BattleHelper.PointerSize; } set { BattleHelper.PointerSize = value; } }

        /// <summary>
        /// Active buffs and debuffs; resetAll zeroes each entry's Turns before asking
        /// ItemController to re-check them.
        /// </summary>
        [SerializeField]
        protected List<Buff> _BuffDebuffStat = new List<Buff>();
        public bool IsSkip;
        public bool isBlinkBuff;
        /// <summary>
        /// Sprite per buff name with any leading or trailing '+' or '-' trimmed, kept alongside
        /// _BuffSprite by AddBuffSprite and RemoveBuffSprite.
        /// </summary>
        private Dictionary<string, Sprite> _BuffDebuffSprite;
        [SerializeField]
        private List<BuffImage> _BuffSprite = new List<BuffImage>();

        private bool _NoMagicCost;

        /// <summary>
        /// Status effect values set and read from outside this class through the properties below.
        /// </summary>
        protected bool _isConfuse;
        protected float _ConfuseChance;
        protected float _SkipChance;
        public List<CommandTypes> NegatedAction;
        protected float _ReflectPercentage;
        protected float _HPDrain;
        protected float _DrainPercentage;

        /// <summary>
        /// _BaseAgro is the raw threat value and _FinalAgro the value derived from it by Formula;
        /// both change only through the BaseAgro setter.
        /// </summary>
        private float _BaseAgro;
        private float _FinalAgro;
       
        public bool GuardSteal;

        /// <summary>
        /// _BattlerAttribute holds the seven derived combat values rebuilt by RecalculateAttribute.
        /// _PrimaryBuff holds percentage modifiers applied to base attributes, and _SecondaryBuff
        /// is handed to the final hit, crit and damage formulas.
        /// </summary>
        protected Dictionary<Calberix.core.Attribute, float> _BattlerAttribute;
        protected Dictionary<Calberix.core.Attribute, float> _PrimaryBuff;
        protected Dictionary<Calberix.core.Attribute, float> _SecondaryBuff;

        public List<Buff> BuffDebuffStat { get { return _BuffDebuffStat; } set { _BuffDebuffStat = value; } }
        public List<BuffImage> BuffSprite { get { return _BuffSprite; } set { _BuffSprite = value; } }
        public Dictionary<string, Sprite> BuffDebuffSprite { get { return _BuffDebuffSprite; } set { _BuffDebuffSprite = value; } }
        public bool NoMagicCost { get { return _NoMagicCost; } set { _NoMagicCost = value; } }

        public bool isConfuse { get { return _isConfuse; } set { _isConfuse = value; } }
        public float ConfuseChance { get { return _ConfuseChance; } set { _ConfuseChance = value; } }
        public float SkipChance {  get { return _SkipChance; } set { _SkipChance = value; } }
        public float ReflectPercentage { get { return _ReflectPercentage; } set { _ReflectPercentage = value; } }
        public float HPDrain { get { return _HPDrain; } set { _HPDrain = value; } }
        public float DrainPercentage { get { return _DrainPercentage; } set { _DrainPercentage = value; } }
        /// <summary>
        /// Every write, including the += and -= used by the attack methods, is clamped up to
        /// Formula.MinimalAgro, and _FinalAgro is recomputed from the clamped value. For example,
        /// if MinimalAgro were 10, subtracting so that the base reaches 4 would store 10.
        /// </summary>
        public float BaseAgro
        {
            get
            {
                return _BaseAgro;
            }

            set
            {
                _BaseAgro = value;
                if (_BaseAgro < Formula.MinimalAgro)
                {
                    _BaseAgro = Formula.MinimalAgro;
                }
                _FinalAgro = Formula.CalculateFinalAgro(this, _BaseAgro);
            }
        }

        /// <summary>
        /// Read-only; it is only refreshed when BaseAgro is assigned, so it can lag behind changes
        /// that affect CalculateFinalAgro's other inputs.
        /// </summary>
        public float FinalAgro
        {
            get
            {
                return _FinalAgro;
            }
        }



        public Dictionary<Calberix.core.Attribute, float> BattlerAttribute { get { return _BattlerAttribute; } }
        public Dictionary<Calberix.core.Attribute, float> PrimaryBuff { get { return _PrimaryBuff; } }
        public Dictionary<Calberix.core.Attribute, float> SecondaryBuff { get { return _SecondaryBuff; } }

        /// <summary>
        /// Grid plane the battler stands on; ActivateBattler snaps to it and ReserveOnBattle uses
        /// the leaving battler's plane as the destination.
        /// </summary>
        [SerializeField]
        protected BattlePlane _MyPlane;
        public BattlePlane MyPlane { get { return _MyPlane; }  set { _MyPlane = value; } }
        [HideInInspector]
        public bool isCasting;
        [HideInInspector]
        public bool isTimeHit;
        /// <summary>
        /// Set by CalculateInterrupt; Attack treats an interrupted target as unable to dodge.
        /// </summary>
        [HideInInspector]
        public bool isInterrupt;
        /// <summary>
        /// Set by SwitchCharacter and cleared by ReserveOnBattle. While true, RemoveController
        /// keeps this component alive and initBattler uses the front-row agro base.
        /// </summary>
        [HideInInspector]
        public bool inReserve;

        [HideInInspector]
        public bool onChangeCommand;
        /// <summary>
        /// False until initBattler finishes first-time setup. While false, each initBattler call
        /// subscribes health handlers and adds controller components again. It is set true only for
        /// characters whose _Type is 0.
        /// </summary>
        [HideInInspector]
        public bool onBattle;
        [HideInInspector]
        public BattlePlane TargetPosition;
        public Animator Anim;
        [HideInInspector]
        public GameObject ParticleGuard;
        public GameObject ParticleCasting;

        //RAIN AI VARIABLE
        public bool TestAI = false;
        public int TestCase = 0;

        private int _BonusEXP;
        public int BonusExp { get { return _BonusEXP; } }

        private List<SkinnedMeshRenderer> _SkinRenderer;
        private List<MeshRenderer> _MeshRenderer;
        protected GameObject _HitParticle;

        [HideInInspector]
        public ActionPopUp ActionBar;

        //Info of battle turn
        protected int popUpType;
        /// <summary>
        /// Pending text pop-ups, drained by PopUpQueueChecker at most one every 0.5 seconds so that
        /// stacked hits do not overlap.
        /// </summary>
        private Queue<BattleTextPopUpData> PopUpQueue;

        private BuffBar _BuffBar;

        public int PrefectTimeHit = 0;
        public int GoodTimeHit = 0;
        public int MissTimeHit = 0;

        public bool isPerfect;

        public List<Vector2Integer> CommandImportants = new List<Vector2Integer>();

        /// <summary>
        /// Assigning a non-null bar also registers this battler as its owner; InfoPopUp rebinds it
        /// to an enemy's info bar.
        /// </summary>
        public BuffBar BuffBar
        {
            get { return _BuffBar; }
            set
            {
                _BuffBar = value;
                if (_BuffBar != null)
                {
                    _BuffBar.SetOwner(this);
                }
            }
        }
        public GameObject HealthHitBar { get { return _HealthPopUp; } }
        
        private Color highLightColor;

        //Damage type/class
        [HideInInspector]
        public int DamageType;
        protected Tween ChangeTween;

        protected GameObject _HealthPopUp;

        /// <summary>
        /// Renderer shadow and enabled states captured by SetActiveMesh, so RollbackMesh can
        /// restore them.
        /// </summary>
        private MeshData[] _PreviousMeshData;
        private MeshData[] _PreviousSkinnedMeshData;
        /// <summary>
        /// Filled by InitGaugeSpeed; null until then, so GetGaugeSpeed must not be called before
        /// initBattler.
        /// </summary>
        private int[] GaugeSpeed;

        /// <summary>
        /// Returns the configured gain for a gauge type, or 0 when the ordinal lies past the table.
        /// </summary>
        public int GetGaugeSpeed(GaugeType type)
        {
            if ((int)type < this.GaugeSpeed.Length)
                return GaugeSpeed[(int)type];
            return 0;    
        }

        /// <summary>
        /// Rows are y = 0 and y = 1, and only a battler in row 0 has a partner at y = 1 in the same
        /// column. For example, bat at (2,0) searches for a living battler at (2,1) in charList or
        /// encounterList depending on isCharacter. Returns null for a battler already in row 1 or
        /// when no living battler is there. battleData is fetched lazily so this works before
        /// initBattler.
        /// </summary>
        public Battler GetAllyInFront(Battler bat, bool isCharacter)
        {
            Battler tBat = null;
            if (battleData == null)
                battleData = Battle.Instance;
            Vector2 lowerBound = bat.BattlePosition;

            // Exact float comparison; battle positions are expected to hold whole-number grid
            // coordinates.
            if (lowerBound.y == 0)
            {
                Vector2 pos = new Vector2(bat.BattlePosition.x, 1);
                if (isCharacter)
                {
                    tBat = battleData.charList.Find(x => (x.BattlePosition.Equals(pos)) && x.BattlerState != BattlerState.Dead);
                }
                else
                {
                    tBat = battleData.encounterList.Find(x => (x.BattlePosition.Equals(pos)) && x.BattlerState != BattlerState.Dead);
                }
            }

            return tBat;
        }

        /// <summary>
        /// Mirror of GetAllyInFront: only a battler in row 1 can have a partner at y = 0 in the
        /// same column, and dead battlers are skipped.
        /// </summary>
        public Battler GetAllyBehind(Battler bat, bool isCharacter)
        {
            Battler tBat = null;
            if (battleData == null)
                battleData = Battle.Instance;
            Vector2 upperBound = bat.BattlePosition;

            if (upperBound.y == 1)
            {
                Vector2 pos = new Vector2(bat.BattlePosition.x, 0);
                if (isCharacter)
                {
                    tBat = battleData.charList.Find(x => (x.BattlePosition.Equals(pos)) && x.BattlerState != BattlerState.Dead);
                }
                else
                {
                    tBat = battleData.encounterList.Find(x => (x.BattlePosition.Equals(pos)) && x.BattlerState != BattlerState.Dead);
                }
            }
            return tBat;
        }

        /// <summary>
        /// The refresh flag controls the buff containers: true discards current buffs, negated
        /// actions and both buff dictionaries, while false keeps them and only creates those that
        /// are null. Attributes are recomputed afterwards so they reflect whatever buffs survive.
        /// </summary>
        public void initBattler(bool refresh = true)
        {
            battleData = Battle.Instance;
            battlerTrans = this.transform;

            // The renderer lists are recreated on every call, so a repeat call does not duplicate
            // entries.
            _SkinRenderer = new List<SkinnedMeshRenderer>();
            _MeshRenderer = new List<MeshRenderer>();

            PopUpQueue = new Queue<BattleTextPopUpData>();

            StartCoroutine(PopUpQueueChecker());

            // GetComponentsInChildren also returns this object's own transform and skips inactive
            // children, so renderers on inactive children are not collected.
            Transform[] allTransform = GetComponentsInChildren<Transform>();

            foreach (Transform trans in allTransform)
            {
                var skinMesh = trans.gameObject.GetComponent<SkinnedMeshRenderer>();
                if (skinMesh != null)
                {
                    _SkinRenderer.Add(skinMesh);
                }

                var mesh = trans.gameObject.GetComponent<MeshRenderer>();
                if(mesh != null)
                {
                    _MeshRenderer.Add(mesh);
                }
            }

            // Unity's Renderer.materials returns per-renderer material instances, so the shader
            // changes made later affect only this battler.
            var materials = new List<Material>();

            for(int i = 0, count=_SkinRenderer.Count; i<count;i++)
            {
                materials.AddRange(_SkinRenderer[i].materials);
            }

            for(int i = 0, count= _MeshRenderer.Count;i<count;i++)
            {
                materials.AddRange(_MeshRenderer[i].materials);
            }

            // Restarts all child particle systems, then calls the SetActiveParticle hook, which
            // does nothing in this base class.
            var psc = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < psc.Length; i++)
            {
                psc[i].Play();
            }

            SetActiveParticle(true);

            _BattlerShaders = materials.ToArray();
            // Setting Idle goes through setState, so state listeners fire during initialisation.
            setState(BattlerState.Idle);
            // Health must be fetched before healthAddListener below, because that method
            // subscribes to events on this object.
            health = character.GetHealth();

            if (!onBattle)
            {
                healthAddListener();
                BuffSprite = new List<BuffImage>();
                stateController = gameObject.AddComponent<BattlerStateController>();
                actionController = gameObject.AddComponent<BattlerActionController>();

                Transform[] trans = GetComponentsInChildren<Transform>();
                foreach (Transform tran in trans)
                {
                    WeaponTrail trail = tran.gameObject.GetComponent<WeaponTrail>();
                    if (trail != null)
                    {
                        weaponFX.Add(trail);
                    }
                }
            }

            // With refresh false a battler keeps its buffs across a re-initialisation; the null
            // checks still guarantee the containers exist the first time.
            if (refresh || _BuffDebuffStat == null)
            {
                _BuffDebuffStat = new List<Buff>();
            }

            if (refresh || NegatedAction == null)
            {
                NegatedAction = new List<CommandTypes>();
            }
            if (refresh || _PrimaryBuff == null)
            {
                _PrimaryBuff = new Dictionary<Calberix.core.Attribute, float>();
            }
            if (refresh || _SecondaryBuff == null)
            {
                _SecondaryBuff = new Dictionary<Calberix.core.Attribute, float>();
            }
            // Must follow the buff setup, because the derived attributes read _PrimaryBuff.
            RecalculateAttribute();
            BossOnInit();

            // For _Type 0 the character is a MainCharacter: its saved gauge is loaded through
            // GaugeCharge, which clamps it and updates the bar, and RunAway is subscribed to flee
            // events. RemoveController unsubscribes it again for the same _Type.
            if (character._Type == 0 && !onBattle)
            {
                GaugeCharge = (character as Calberix.core.MainCharacter).Gauge;
                EventManager.Instance.AddListener<FleeEvent>(RunAway);
                onBattle = true;
            }

            //reset Agro
            if (!inReserve && battlePosition.y == 0)
            {
                // Starting agro by grid row: a non-reserve battler in row 0 gets AgroBaseBack and
                // one in row 1 gets AgroBaseFront, while a reserve battler always gets
                // AgroBaseFront. Each value passes through the BaseAgro clamp.
                BaseAgro = Formula.AgroBaseBack;
            }
            else if (!inReserve)
            {
                BaseAgro = Formula.AgroBaseFront;
            }
            else if (inReserve)
            {
                BaseAgro = Formula.AgroBaseFront;
            }
        // Runs last, so an enemy's gauge ends at 0 even if it was set earlier in this method.
        InitGaugeSpeed();
        }

        /// <summary>
        /// Replacing the marker first returns the old one to the battle pool. The new one is
        /// parented to this battler while keeping its world position, then its local x and z are
        /// zeroed so it sits on the battler's axis at its own height. Assigning null only releases
        /// the old marker, which is what StopShaderSequence relies on.
        /// </summary>
        public GameObject TimeHitMarker
        {
            get { return _TimeHitMarker; }
            set
            {
                if (_TimeHitMarker != null) BattlePoolingSystem.DestroyAPS(_TimeHitMarker, true);
                _TimeHitMarker = value;
                if(TimeHitMarker!=null)
                {
                    TimeHitMarker.transform.SetParent(transform, true);
                    TimeHitMarker.transform.localPosition = new Vector3(0, TimeHitMarker.transform.localPosition.y, 0);
                }
            }
        }

        private GameObject _TimeHitMarker;
        public bool TryBreak;

        #region Health Handling
        /// <summary>
        /// Subscribes the five health handlers; it is called only from the first-time block of
        /// initBattler.
        /// </summary>
        private void healthAddListener()
        {
            health.OnIncreased += HandleOnIncreased;
            health.OnReduced += HandleOnReduced;
            health.OnZero += HandleOnZero;
            health.OnDead += HandleOnDead;
            health.OnRevive += HandleOnRevive;
        }

        /// <summary>
        /// Each unsubscription is guarded by both a null check on health and the matching Is* query
        /// on the Health object.
        /// </summary>
        public void healthRemoveListener()
        {
            if (health != null && health.IsOnIncreased())
            {
                health.OnIncreased -= HandleOnIncreased;
            }

            if (health != null && health.IsOnReduced())
            {
                health.OnReduced -= HandleOnReduced;
            }

            if (health != null && health.IsOnZero())
            {
                health.OnZero -= HandleOnZero;
            }

            if (health != null && health.IsOnDead())
            {
                health.OnDead -= HandleOnDead;
            }

            if (health != null && health.IsOnRevive())
            {
                health.OnRevive -= HandleOnRevive;
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the dictionary from scratch with seven entries computed from the character and
        /// _PrimaryBuff. The damage and roll methods index it directly, so it must be built before
        /// any attack is resolved and rebuilt after primary buffs change.
        /// </summary>
        public void RecalculateAttribute()
        {
            _BattlerAttribute = new Dictionary<Calberix.core.Attribute, float>();

            _BattlerAttribute.Add(Calberix.core.Attribute.PhysicalAttack, Formula.CalculateTotalDamage(this.character, _PrimaryBuff, null));
            _BattlerAttribute.Add(Calberix.core.Attribute.PhysicalDefense, Formula.CalculatePhysicalDefense(this.character, _PrimaryBuff, null));
            _BattlerAttribute.Add(Calberix.core.Attribute.MagicAttack, Formula.CalculateINTMagicDamage(this.character, _PrimaryBuff, null));
            _BattlerAttribute.Add(Calberix.core.Attribute.CriticalRate, Formula.GetCritRate(this.character, _PrimaryBuff, null));
            _BattlerAttribute.Add(Calberix.core.Attribute.EvasionRate, Formula.GetEvaRate(this.character, _PrimaryBuff, null));
            _BattlerAttribute.Add(Calberix.core.Attribute.MagicDefense, Formula.CalculateMagicDefense(this.character, _PrimaryBuff, null));
            _BattlerAttribute.Add(Calberix.core.Attribute.HitRate, Formula.GetAccRate(this.character, _PrimaryBuff, null));
        }
        #region Health Event
        /// <summary>
        /// Any increase just redraws the bar from the current and maximum health values.
        /// </summary>
        private void HandleOnIncreased(float percent)
        {
            if (healthBar != null)
            {
                healthBar.UpdateHP(health.Value, health.MaxValue);
            }
        }

        /// <summary>
        /// Besides redrawing the bar, a reduction triggers the hit reaction unless the battler is
        /// in the Magic state, i.e. casting. Enemies whose character is an Encounter of Massive
        /// size never react.
        /// </summary>
        private void HandleOnReduced(float percent)
        {
            if (healthBar != null)
            {
                healthBar.UpdateHP(health.Value, health.MaxValue);
            }

            if (battlerState != BattlerState.Magic)
            {
                if (battlerType == BattlerType.Enemy)
                {
                    var enc = character as Calberix.core.Encounter;
                    if (enc.MonsterSize != EncounterSize.Massive)
                    {
                        HitState();
                    }
                }
                else
                {
                    HitState();
                }
            }

        }

        /// <summary>
        /// Order matters: the bar updates, then OnDead subscribers run, and only then is the state
        /// decided. Normally the battler becomes Dead and the boss death hook runs. When IsForceEnd
        /// is overridden to return true, the state is left unchanged, the per-turn boss hook runs
        /// and the battle controller is told to end the phase.
        /// </summary>
        private void HandleOnZero()
        {
            if (healthBar != null)
            {
                healthBar.UpdateHP(health.Value, health.MaxValue);
            }

            if (OnDead != null)
            {
                OnDead.Invoke(this);
            }

            if (!IsForceEnd())
            {
                setState(BattlerState.Dead);
                CheckBossOnDeadCinematic();
            }
            else
            {
                CheckBossOnEachTurn();
                Battle.Instance.Controller.ForceEndPhase();
            }
        }

        private void HandleOnRevive(GameObject g)
        {
            if (healthBar != null)
            {
                healthBar.UpdateHP(health.Value, health.MaxValue);
            }
        }

        /// <summary>
        /// Stops weapon trails, lets each ParticleFader stop before its particle system is stopped,
        /// and returns the guard particle to the pool. It then flags health as dead, clears skip
        /// and confuse, and resets buffs and agro through resetAll.
        /// </summary>
        private void HandleOnDead(GameObject g)
        {
            for (int i = 0; i < weaponFX.Count; i++)
            {
                weaponFX[i].DeactiveParticle();
            }

            ParticleFader fader;
            var psc = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            for (int i=0;i<psc.Length;i++)
            {
                fader = psc[i].GetComponent<ParticleFader>();
                if (fader != null)
                {
                    fader.Stop();
                }
                psc[i].Stop();
            }


            if (ParticleGuard != null)
            {
                BattlePoolingSystemExtensions.DestroyBattleAPS(ParticleGuard);
            }

            health.IsDead = true;
            IsSkip = false;
            isConfuse = false;
            resetAll();
        }
        #endregion

        /// <summary>
        /// Adds the delta, then clamps to the range 0 to maxGauge. For example, 95 plus 10 gives
        /// 105, which is stored as 100, and 3 minus 8 stores 0. For players the clamped value is
        /// written to the MainCharacter and the gauge bar; for enemies only the clamp applies.
        /// </summary>
        public void UpdateGauge(int point)
        {
            gaugeCharge += point;

            if (gaugeCharge < 0)
                gaugeCharge = 0;
            if (gaugeCharge > maxGauge)
                gaugeCharge = maxGauge;

            if (battlerType == BattlerType.Player)
            {
                (character as Calberix.core.MainCharacter).Gauge = gaugeCharge;
                healthBar.UpdateGauge(gaugeCharge, maxGauge);
            }
            else if (BattlerType == BattlerType.Enemy)
            {
                
            }
        }

        #region Battler State Handling

        /// <summary>
        /// The only path that both changes the state and notifies OnStateChange listeners.
        /// </summary>
        private void setState(BattlerState nextState)
        {
            battlerState = nextState;
            if (OnStateChange != null)
            {
                OnStateChange.Invoke(battlerState);
            }
        }

        /// <summary>
        /// Takes the state reported by the state controller for layer 0 and stores it without
        /// raising OnStateChange.
        /// </summary>
        public virtual void RecheckState()
        {
            battlerState = stateController.RecheckAnimation(0);
        }

        public bool CheckState(string name)
        {
            return stateController.CheckAnimation(name);
        }

        /// <summary>
        /// Only broadcasts the lock flag; this class keeps no lock state of its own.
        /// </summary>
        public void SetLockedState(bool state)
        {
            if (OnLockState != null)
            {
                OnLockState.Invoke(state);
            }
        }

        /// <summary>
        /// Base behaviour raises OnHit; it is called from HandleOnReduced and from the attack
        /// methods when damage is positive.
        /// </summary>
        public virtual void HitState()
        {
            if (OnHit != null)
            {
                OnHit.Invoke(this);
            }
        }

        public void ShiftAction()
        {
            if (OnShiftAction != null)
            {
                OnShiftAction.Invoke(this);
            }
        }

        public void DoneAction()
        {
            if (OnDoneAction != null)
            {
                OnDoneAction.Invoke(this);
            }
        }

        /// <summary>
        /// Delegates to UseItem on the concrete character type chosen by battlerType; the returned
        /// result is discarded.
        /// </summary>
        public void UseItem(int itemID, List<Battler> targets)
        {
            switch (battlerType)
            {
                case Calberix.battle.BattlerType.Player:
                    var temp = (character as Calberix.core.MainCharacter);
                    var result = temp.UseItem(itemID, targets, this);
                    break;
                case Calberix.battle.BattlerType.Enemy:
                    var temp2 = (character as Calberix.core.Encounter);
                    var result2 = temp2.UseItem(itemID, targets, this);
                    break;
            }
        }
        #endregion

        // Get battler attribute STR, VIT, AGI etc
        public float GetAttribute(Calberix.core.Attribute attrib)
        {
            // Primary buffs are percentages of the base value. For example, base 40 with a buff of
            // 25 gives round(40 + 1000/100) = 50, and a buff of -15 gives round(40 - 6) = 34.
            float c = character.GetAttribute(attrib);
            if (PrimaryBuff != null && PrimaryBuff.ContainsKey(attrib))
            {
                c = Mathf.Round(c + (c * PrimaryBuff[attrib]) /100);
            }
            return c;
        }

        // Roll to detect if the battler dodged the attack
        public bool RollEvadeFrom(Battler attacker, float bonusHitRate, float evaChance)
        {
            // Rolls 0-100 against the hit chance and reports a dodge when the roll is at or above
            // it. For example, with a hit chance of 85, a roll of 90 dodges and a roll of 70 is
            // hit.
            float random = rollRandom();
            float hit = RollHit(attacker, bonusHitRate, evaChance);
            return random >= hit ? true : false;
        }

        // Roll to detect if the battler dodged the attack
        public bool RollEvademagic(Battler attacker, float magicAcc, float bonusHitRate, float evaChance)
        {
            // Same comparison as RollEvadeFrom, but the hit chance comes from the magic accuracy
            // formula.
            float random = rollRandom();
            float hit = RollHitMagic(attacker, magicAcc, bonusHitRate, evaChance);
            return random >= hit ? true : false;
        }

        // Roll to detect if the battler do a critical
        public bool RollCrit(Battler att, Battler def)
        {
            // Critical when the roll is at or below the attacker's total crit rate. It reads the
            // attacker's derived CriticalRate, which RecalculateAttribute must have built.
            float roll = rollRandom();
            float critRate = Formula.GetTotalCritRate(att._BattlerAttribute[Calberix.core.Attribute.CriticalRate], att._SecondaryBuff);
            return roll <= critRate ? true : false;
        }
 
        public float RollHit(Battler attacker, float bonusHitRate, float bonusEva)
        {
            // Combines the attacker's hit rate and secondary buffs with this battler's evasion
            // rate and secondary buffs; bonusHitRate carries the timed-hit accuracy from Attack.
            return Formula.GetHitRate(attacker.character, this.character, bonusHitRate, bonusEva, attacker._BattlerAttribute[Calberix.core.Attribute.HitRate], attacker.SecondaryBuff, _BattlerAttribute[Calberix.core.Attribute.EvasionRate], SecondaryBuff);
        }

        public float RollHitMagic(Battler attacker, float magicAcc, float bonusHitRate, float bonusEva)
        {
           // The magic hit rate is then adjusted by the flying modifier between the two characters
           // before being returned.
           float val = Formula.GetMagicHitRate(magicAcc, bonusHitRate, bonusEva, attacker._BattlerAttribute[Calberix.core.Attribute.HitRate], attacker.SecondaryBuff, _BattlerAttribute[Calberix.core.Attribute.EvasionRate], SecondaryBuff);
           return Formula.CalculateFlyingModifier(attacker.character, this.character, val);
        }


        /// <summary>
        /// Scales the attacker's derived physical attack and the target's physical defense by the
        /// row modifiers, applies both sides' secondary buffs through Formula.GetPhyDmg, and rounds
        /// to a whole number.
        /// </summary>
        public float PhysicDamage(Battler target, float attackerModifer = 1, float defenderModifier = 1)
        {
            float attackDamage = this._BattlerAttribute[Calberix.core.Attribute.PhysicalAttack] * attackerModifer;
            float defense = target._BattlerAttribute[Calberix.core.Attribute.PhysicalDefense] * defenderModifier;

            float damage = Formula.GetPhyDmg(attackDamage, this.SecondaryBuff, defense, target.SecondaryBuff);

            return Mathf.Round(damage);
        }

        public float MagicDamage(Battler target, Magic magic)
        {
            // Unlike the physical path, the result is rounded up, so 12.1 becomes 13.
            float magDmg = Formula.GetMagDmg(this._BattlerAttribute[Calberix.core.Attribute.MagicAttack], this._SecondaryBuff,
                target._BattlerAttribute[Calberix.core.Attribute.MagicDefense], target._SecondaryBuff,  magic);

            return Mathf.Ceil(magDmg);
        }

        public float SkillDamage(Battler target)
        {
            // Physical damage with neutral modifiers, raised by half and rounded up; 41 becomes
            // 61.5 and then 62.
            var val = PhysicDamage(target, 1, 1);
            return Mathf.Ceil(val*1.5f);
        }

        #region Get character condition
        // Get targeting type from Character
        public TargetType GetMagicTarget(int MagicPresetID)
        {
            // Assumes the preset exists; the character lookup result is dereferenced directly.
            Magic magic = character.GetMagic(MagicPresetID);
            return magic.MagicTargetType;
        }

        public Magic GetMagic(int MagicPresetID)
        {
            return character.GetMagic(MagicPresetID);
        }

        
        public Item GetItem(int ItemID)
        {
            return character.GetItem(ItemID);
        }
        #endregion
        #region Battle Action
        /// <summary>
        /// Only runs when this battler has a TimedHit controller. The sign of the chance picks the
        /// side: a positive chance can interrupt the encounter, a negative one can interrupt this
        /// battler, and the magnitude is compared with a roll from 0 to 100. For example, a chance
        /// of -30 with a roll of 12 sets this.isInterrupt true. A chance of exactly 0 leaves both
        /// flags as they were.
        /// </summary>
        public void CalculateInterrupt(Battler encounter)
        {
            if (TimedHit != null)
            {
                // The cheat flag forces 100, which always interrupts the encounter; otherwise the
                // formula result is truncated to an int.
                int chance = CalberixCheat.Instance != null && CalberixCheat.Instance.AlwaysInterrupt ? 100 : (int)Formula.CalculateInterrupt(this, encounter);
                int random = CalberixUtility.Random(0, 100);

                if (chance > 0)
                {
                    chance = Mathf.Abs(chance);

                    if (random < chance)
                    {
                        this.isInterrupt = false;
                        encounter.isInterrupt = true;
                    }
                    else
                    {
                        this.isInterrupt = false;
                        encounter.isInterrupt = false;
                    }
                }
                else if(chance < 0)
                {
                    chance = Mathf.Abs(chance);

                    if (random < chance)
                    {
                        this.isInterrupt = true;
                        encounter.isInterrupt = false;
                    }
                    else
                    {
                        this.isInterrupt = false;
                        encounter.isInterrupt = false;
                    }
                }
            }
        }

        /// <summary>
        /// Scratch parameter dictionary for Unity Analytics custom events, shared by all attack
        /// paths; it is filled just before each event.
        /// </summary>
        protected Dictionary<string, object> a_Dictionary = new Dictionary<string, object>();

        // Execute this battler attack, attacker are self
        public virtual void Attack(Battler target, Battler attacker)
        {
            // Runs on the attacking battler. Timed-hit, guard and row modifiers are gathered, crit
            // and evasion are rolled, and timed-hit overrides are applied. On a hit the damage
            // pipeline runs and the result is passed to target.ReceiveDamage, followed by agro
            // changes and the target's counter check. On a miss a Miss pop-up is queued over the
            // attacker.
            bool isCritical = false;
            // Default damage scale is the Good percentage; only a Miss timed hit switches it to
            // BadDamage below.
            float dmgModifier = (Formula.GoodDamage) / 100f;
            float dmg = 0;

            float bonusEva = 0;
            bool isDodged = false;

            float goodhit = Formula.GoodHitRate;
            // Percentage of damage let through by the target's timed guard; 100 means no
            // reduction.
            float defAgainstTimedHitModifier = 100f;
            // A guarding target with a timed-hit controller whose DefendHitState is still None
            // inherits its own AttackHitState. The matching constant then sets how much damage
            // gets through.
            if(target.TimedHit != null && target.BattlerState == BattlerState.Guard)
            {
                if(target.timedHit.DefendHitState == TimedHitState.None)
                {
                    target.timedHit.DefendHitState = target.timedHit.AttackHitState;
                }

                if (target.TimedHit.DefendHitState == TimedHitState.Perfect)
                {
                    defAgainstTimedHitModifier = Formula.GetConstant("TimedDefPerfectDamage");
                }
                else if (target.TimedHit.DefendHitState == TimedHitState.Good)
                {
                    defAgainstTimedHitModifier = Formula.GetConstant("TimedDefGoodDamage");
                }
                else if (target.TimedHit.DefendHitState == TimedHitState.Miss)
                {
                    defAgainstTimedHitModifier = Formula.GetConstant("TimedDefMissDamage");
                }
            }

            // A player hitting a non-player gains the base attack gauge plus the Perfect or Good
            // bonus. Any other timing earns no bonus and lowers the accuracy used in the evade
            // roll to BadHitRate.
            if (attacker.battlerType == Calberix.battle.BattlerType.Player && target.battlerType != Calberix.battle.BattlerType.Player)
            {
                var hero = attacker.character as Calberix.core.MainCharacter;
                int gaugeValue = 0;
                gaugeValue += hero.GetGaugeSpeed(GaugeType.BaseAttack);
                if (attacker.TimedHit.AttackHitState == TimedHitState.Perfect){
                    if (hero != null)
                        gaugeValue += hero.GetGaugeSpeed(GaugeType.PerfectAttack);
                }
                else if (attacker.TimedHit.AttackHitState == TimedHitState.Good){
                    if (hero != null)
                        gaugeValue += hero.GetGaugeSpeed(GaugeType.GoodAttack);
                }
                else
                {
                    goodhit = Formula.BadHitRate;
                }
                attacker.ChangeGauge(gaugeValue);
            }
            else if(attacker.battlerType == Calberix.battle.BattlerType.Enemy)
            {
                // An enemy attacker gains only the BaseAttack gauge speed.
                int gaugeValue = 0;
                gaugeValue += GetGaugeSpeed(GaugeType.BaseAttack);
                
                attacker.ChangeGauge(gaugeValue);
            }

            //Std behaviour
            isCritical = RollCrit(attacker, target);
            // Both rolls happen before the timed-hit overrides, which may replace their outcome.
            isDodged = target.RollEvadeFrom(attacker, goodhit, bonusEva);

            // Overrides apply only across sides: a Perfect timed hit cannot be dodged and is
            // always critical, while a Miss timed hit drops the damage scale to BadDamage.
            if (attacker.TimedHit != null && attacker.battlerType != target.battlerType)
            {
                if (attacker.TimedHit.AttackHitState == TimedHitState.Perfect){
                    isDodged = false;
                    isCritical = true;
                }
                    

                else if (attacker.TimedHit.AttackHitState == TimedHitState.Miss)
                    dmgModifier = (Formula.BadDamage) / 100f;
            }

            // An interrupted target cannot dodge, whatever the roll said.
            if (target.isInterrupt)
            {
                isDodged = false;
            }

            if (!isDodged)
            {
                float modifier = 1;
                float defmodifier = 1;

                // Row bonuses: a player attacking from row 1 deals 10% more attack, and a player
                // defending in row 0 gets 10% more defense.
                if(attacker.battlerType == BattlerType.Player && attacker.battlePosition.y == 1)
                {
                    modifier = 1.1f;
                }

                if(target.battlerType == BattlerType.Player && target.battlePosition.y == 0)
                {
                    defmodifier = 1.1f;
                }

                dmg = attacker.PhysicDamage(target, modifier, defmodifier);
                int elementType;
                // The weapon triangle adjusts damage and reports elementType. A value of 1 is
                // logged as an exploited weakness and, when the battler running this method is a
                // player, counted by the battle controller.
                dmg = Formula.WeaponTriangle(attacker.character, target.character, dmg, out elementType);

                if(elementType == 1)
                {
                    a_Dictionary["attacktype"] = "Physical";
                    a_Dictionary["attackertype"] = (attacker.BattlerType==BattlerType.Player)?"Player":"Enemy";
                    Analytics.CustomEvent("Weakness.Exploit", a_Dictionary);
                    a_Dictionary.Clear();

                    if (BattlerType == BattlerType.Player)
                    {
                        Battle.Instance.Controller.AddExploitWeakness(1);
                    }
                }

                // Critical damage is computed from the raw damage and the attacker's secondary
                // buffs, and shakes the camera.
                if (isCritical)
                {
                    a_Dictionary["attacktype"] = "Physical";
                    a_Dictionary["attackertype"] = (attacker.BattlerType == BattlerType.Player) ? "Player" : "Enemy";
                    Analytics.CustomEvent("Battle.Critical", a_Dictionary);
                    a_Dictionary.Clear();

                    dmg = Formula.GetCriticalDmg(dmg, attacker.SecondaryBuff);
                    battleData.Controller.cameraShake(true);
                }

                // Order of scaling: triangle, crit, timed-hit scale, anti-physical penalty, then
                // the guard percentage. For example, 80 damage with a GoodDamage of 100 stays 80,
                // and a target whose guard constant is 50 then takes 40.
                dmg *= dmgModifier;

                // Snapshot taken before the target's anti-physical and guard reductions;
                // ReceiveDamage passes it to the on-hit buff triggers.
                float trueDmg = dmg;

                if (target.character.IsAntiPhysical)
                {
                    dmg = Formula.CalculateArmoredPenalty(dmg);
                }

                dmg = defAgainstTimedHitModifier / 100 * dmg;

                Damage desDmg = new Damage(isCritical, dmg);

                // The attacker's item event is set before the damage so on-attack buffs can react,
                // and the target's on-hit event is set after ReceiveDamage returns.
                attacker.ItemEvent = BuffEvent.ON_ATTACK;
                target.SetPhysicalWeakness(target, attacker);
                target.ReceiveDamage(desDmg, attacker, false, 0, trueDmg, false);
                target.ItemEvent = BuffEvent.ON_HITTED;
                
                //agro
                attacker.BaseAgro += Formula.AgroAttack;
                // Hitting raises the attacker's threat and lowers the target's, both through the
                // BaseAgro clamp.
                target.BaseAgro -= Formula.AgroReceivedMeleeAttack;

                // Zero damage, such as a full block, skips the hit reaction and shader.
                if (dmg > 0)
                {
                    target.HitState();
                    target.OnHitShader();
                }

                //Counter
                target.actionController.OnCheckInterrupt(attacker);
            }
            else
            {
                // The Miss pop-up is queued on the attacker, not the target.
                a_Dictionary["attacktype"] = "Physical";
                a_Dictionary["attackertype"] = (attacker.BattlerType == BattlerType.Player) ? "Player" : "Enemy";
                Analytics.CustomEvent("Battle.Miss", a_Dictionary);
                a_Dictionary.Clear();
                attacker.PopUp(CalberixBackend.Instance.GetLanguageData("L_Miss", true), (int)PopUpType.Message);
            }

            // Sent for every call, hit or miss.
            a_Dictionary["attackertype"] = (attacker.BattlerType == BattlerType.Player) ? "Player" : "Enemy";
            Analytics.CustomEvent("Using.Grimoire", a_Dictionary);
            a_Dictionary.Clear();
        }

        // Execute this battler magic attack, attacker is self, input how many targets and targeting action
        public virtual void MagicAttack(int MagicID, List<Battler> targets)
        {
            // Runs on the caster against every living entry in targets, resolving evasion, damage,
            // guard and debuffs separately for each. The damage scale stays 1 only for a Perfect
            // timed hit.
            float damageModifier = 1;

            float goodhit = Formula.GoodHitRate;

            Magic magic = character.GetMagic(MagicID);
            // Crit chance comes straight from the magic's CritPercentage; a Perfect timed hit
            // forces it true below.
            bool isCritical = CalberixUtility.Random(0, 100) <= magic.CritPercentage ? true : false;

            // Without a TimedHit controller the cast is treated as a Good timing.
            TimedHitState attackTimedState = TimedHitState.Good;

            if (TimedHit != null)
            {
                attackTimedState = TimedHit.AttackHitState;
            }
            {
                //Give PP according to buff
                if (battlerType == BattlerType.Player)
                {
                    // Player casters gain the base magic gauge plus the Perfect or Good bonus;
                    // enemy casters gain only their BaseMagic speed.
                    var hero = character as Calberix.core.MainCharacter;
                    int gaugeValue = 0;
                    gaugeValue += hero.GetGaugeSpeed(GaugeType.BaseMagic);
                    if (attackTimedState == TimedHitState.Perfect)
                    {
                        if (hero != null)
                            gaugeValue += hero.GetGaugeSpeed(GaugeType.PerfectMagic);
                    }
                    else if (attackTimedState == TimedHitState.Good)
                    {
                        if (hero != null)
                            gaugeValue += hero.GetGaugeSpeed(GaugeType.GoodMagic);
                    }

                    ChangeGauge(gaugeValue);
                }
                else if (BattlerType == BattlerType.Enemy)
                {
                    int gaugeValue = 0;
                    gaugeValue += GetGaugeSpeed(GaugeType.BaseMagic);

                    ChangeGauge(gaugeValue);
                }
            }


            //Half modifier if bad or good timing
            if (TimedHit != null)
            {
                // With a controller, Perfect only forces a crit, Good applies GoodDamage, and
                // anything else applies BadDamage and lowers accuracy. Without a controller the
                // timing is always Good, so the else branch below always applies GoodDamage.
                if (TimedHit.AttackHitState == TimedHitState.Perfect)
                {
                    isCritical = true;
                }
                else if (TimedHit.AttackHitState == TimedHitState.Good)
                {
                    damageModifier = (Formula.GoodDamage) / 100f;
                }
                else
                {
                    damageModifier = (Formula.BadDamage) / 100f;
                    goodhit = Formula.BadHitRate;
                }
            }
            else
            {
                if(attackTimedState == TimedHitState.Good)
                {
                    damageModifier = (Formula.GoodDamage) / 100f;
                }
                else
                {
                    damageModifier = (Formula.BadDamage) / 100f;
                    goodhit = Formula.BadHitRate;
                }
            }

            //Std behaviour

            float attackDamage = Formula.GetMagAttack(this._BattlerAttribute[Calberix.core.Attribute.MagicAttack], this._SecondaryBuff);

            // A player casting from row 1 gets a 10% attack bonus, applied once for all targets.
            if (battlerType == BattlerType.Player && battlePosition.y == 1)
            {
                attackDamage *= 1.1f;
            }

            float targetModifier = 100f;
            int inSccRange = 0;
            // Dead targets are skipped entirely; inSccRange counts the living ones for the final
            // analytics event.
            for (int i = 0, count = targets.Count; i < count; i++)
            {
                if (targets[i].BattlerState != BattlerState.Dead)
                {
                    inSccRange++;
                    {
                        Battler target = targets[i];
                        int elementType;
                        float evaChance = 0;

                        // A Perfect timing skips the evade roll, so every living target is hit;
                        // the target's bonus evasion here is always 0.
                        if (attackTimedState != TimedHitState.Perfect &&
                        target.RollEvademagic(this, magic.HitPercentage, goodhit, evaChance))
                        {
                            a_Dictionary["attacktype"] = "Grimoire";
                            a_Dictionary["attackertype"] = (BattlerType == BattlerType.Player) ? "Player" : "Enemy";
                            a_Dictionary["grimoireid"] = MagicID;
                            Analytics.CustomEvent("Battle.Miss", a_Dictionary);
                            a_Dictionary.Clear();

                            target.PopUp(CalberixBackend.Instance.GetLanguageData("L_Miss", true), (int)PopUpType.Message);
                        }
                        else
                        {
                            Battler temp = target;

                            //Only damage magic update
                            if (magic.MagicDamageModifier != 0)
                            {
                                // This block only runs for magic with a non-zero damage modifier,
                                // so buff-only magic goes straight to the debuff step. Note that
                                // the 10% magic-defense bonus depends on the caster being a player
                                // in row 0, not on the target's row.
                                float magDef = Formula.GetmagDef(temp.BattlerAttribute[Calberix.core.Attribute.MagicDefense], targets[i].SecondaryBuff);
                                if (battlerType == BattlerType.Player && battlePosition.y == 0)
                                {
                                    magDef *= 1.1f;
                                }

                                float magdmg =
                                    Formula.GetMagDmg(attackDamage,
                                     magDef, magic);

                                // Element comparison adjusts the damage, and an elementType of 1
                                // is logged and counted as an exploited weakness, as in Attack.
                                magdmg = Formula.Elements(magic.Element, temp.character, magdmg, out elementType);

                                if (elementType == 1)
                                {
                                    a_Dictionary["attacktype"] = "Grimoire";
                                    a_Dictionary["attackertype"] = (BattlerType == BattlerType.Player) ? "Player" : "Enemy";
                                    a_Dictionary["grimoireelement"] = magic.Element.ToString();
                                    a_Dictionary["grimoireid"] = MagicID;
                                    Analytics.CustomEvent("Weakness.Exploit", a_Dictionary);
                                    a_Dictionary.Clear();

                                    if (BattlerType == BattlerType.Player)
                                    {
                                        Battle.Instance.Controller.AddExploitWeakness(1);
                                    }
                                }


                                if (isCritical)
                                {
                                    a_Dictionary["attacktype"] = "Grimoire";
                                    a_Dictionary["attackertype"] = (BattlerType == BattlerType.Player) ? "Player" : "Enemy";
                                    a_Dictionary["grimoireid"] = MagicID;
                                    Analytics.CustomEvent("Battle.Critical", a_Dictionary);
                                    a_Dictionary.Clear();

                                    magdmg = Formula.GetCriticalDmg(magdmg, SecondaryBuff);
                                }

                                // Same order as Attack: element, crit, timing scale, then the
                                // target's guard percentage and anti-magic penalty.
                                magdmg *= damageModifier;

                                // Captured before the guard and anti-magic reductions and passed
                                // to ReceiveDamage for buff triggers.
                                float trueDamage = magdmg;
                                // Reset for each target so one target's guard does not carry over
                                // to the next.
                                targetModifier = 100f;

                                // Unlike Attack, a DefendHitState of None is not replaced here, so
                                // the target takes the full 100 percent.
                                if (temp.TimedHit != null && temp.BattlerState == BattlerState.Guard)
                                {
                                    if (temp.TimedHit.DefendHitState == TimedHitState.Perfect)
                                    {
                                        targetModifier = Formula.GetConstant("TimedDefPerfectDamage");
                                    }
                                    else if (temp.TimedHit.DefendHitState == TimedHitState.Good)
                                    {
                                        targetModifier = Formula.GetConstant("TimedDefGoodDamage");
                                    }
                                    else if (temp.TimedHit.DefendHitState == TimedHitState.Miss)
                                    {
                                        targetModifier = Formula.GetConstant("TimedDefMissDamage");
                                    }
                                }


                                magdmg = (targetModifier) / 100 * magdmg;

                                if (temp.character.IsAntiMagic)
                                {
                                    magdmg = Formula.CalculateAntiMagicPenalty(magdmg);
                                }

                                Damage despMag = new Damage(false, magdmg);

                                // Refreshes the target's DamageType from the magic element, as
                                // SetTargetCursor does.
                                temp.SetMagicWeakness(magic.Element);
                                bool disableBlockPopup = false;

                                // A single buff effect flagged DisableBlockPopup suppresses the
                                // Block pop-up for zero-damage hits on this target.
                                for (int b = 0; b < magic.BuffEffect.Count; b++)
                                {
                                    if (magic.BuffEffect[b].BuffEffect.DisableBlockPopup)
                                    {
                                        disableBlockPopup = true;
                                        break;
                                    }
                                }

                                // Casting raises the caster's agro once per damaged target.
                                BaseAgro += Formula.AgroMagic;
                                target.BaseAgro -= Formula.AgroReceivedMagicAttack;
                                temp.ReceiveDamage(despMag, this, false, MagicID, trueDamage, disableBlockPopup);

                                if (magdmg > 0)
                                {
                                    temp.HitState();
                                    temp.OnHitShader();
                                }
                                temp.actionController.OnCheckInterrupt(this);
                        }

                            // Debuffs are rolled even for buff-only magic and are only skipped
                            // when the target performs a Perfect timed guard. For example, a Good
                            // guard still lets the debuffs through.
                            if (temp.TimedHit == null || temp.BattlerState != BattlerState.Guard || temp.TimedHit.DefendHitState != TimedHitState.Perfect)
                            {
                                for (int b = 0; b < magic.BuffEffect.Count; b++)
                                {
                                    ItemController._Instance.SetMagicSkillDebuff(temp, magic.BuffEffect[b].BuffEffect, magic.BuffEffect[b].Chance);
                                }
                            }
                        }
                    }
                }
            }

            // Sent once per cast, with the number of living targets.
            a_Dictionary["grimoireid"] = MagicID;
            a_Dictionary["attackertype"] = (BattlerType == BattlerType.Player) ? "Player" : "Enemy";
            a_Dictionary["targetcount"] = inSccRange;
            Analytics.CustomEvent("Using.Grimoire", a_Dictionary);
            a_Dictionary.Clear();
        }

        /// <summary>
        /// Guarding always adds agro. The pop-up and buffs apply only when a GuardBuff with at
        /// least one buff is given; each buff goes through Buff.Copy before ItemController applies
        /// it to this battler.
        /// </summary>
        public void GuardAction(GuardBuff guardBuff)
        {
            //agro
            BaseAgro += Formula.AgroGuard;

            if (guardBuff != null && guardBuff.Buffs.Count >0)
            {
                PopUp(guardBuff.GetName(), (int)PopUpType.Guard);
                for (int i = 0; i < guardBuff.Buffs.Count; i++)
                {
                    var temp = Buff.Copy(guardBuff.Buffs[i]);
                    ItemController._Instance.SendTargetBuffDebuff(this, temp, false);
                }
            }
        }


        //Arcana Attack Setup
        public virtual void SkillOffenseAttack(Battler target, int indexSkill)
        {
            // Offensive skill damage comes from Formula.OffenseSkillDamage, then is scaled by
            // timed hit and guard. Unlike Attack there is no evade or crit roll, so the hit always
            // lands.
            float defAgainstTimedHitModifier = 100f;
            float dmgModifier = 1;
            float dmg = 0;

            OffensiveBattleSkill skill = character.GetOffensiveSkillByIndex(indexSkill);


            string actionInfo = string.Empty;
            // Skills use the PerfectDamage, GoodDamage or BadDamage percentage by timing; with no
            // controller the scale stays 1.
            if (TimedHit != null)
            {
                if (TimedHit.AttackHitState == TimedHitState.Perfect)
                {
                    dmgModifier = (Formula.PerfectDamage) / 100f;
                }
                else if (TimedHit.AttackHitState == TimedHitState.Good)
                {
                    dmgModifier = (Formula.GoodDamage) / 100f;
                }
                else
                {
                    dmgModifier = (Formula.BadDamage) / 100f;
                }

                a_Dictionary["timedhit"] = TimedHit.AttackHitState.ToString();
            }

            // Same guard constants as Attack, and a DefendHitState of None lets the full damage
            // through.
            if (target.TimedHit != null && target.BattlerState == BattlerState.Guard)
            {
                if (target.TimedHit.DefendHitState == TimedHitState.Perfect)
                {
                    defAgainstTimedHitModifier = Formula.GetConstant("TimedDefPerfectDamage");
                }
                else if (target.TimedHit.DefendHitState == TimedHitState.Good)
                {
                    defAgainstTimedHitModifier = Formula.GetConstant("TimedDefGoodDamage");
                }
                else if (target.TimedHit.DefendHitState == TimedHitState.Miss)
                {
                    defAgainstTimedHitModifier = Formula.GetConstant("TimedDefMissDamage");
                }
            }

            //Calculate general behaviour
            dmg = Formula.OffenseSkillDamage(skill, this, target);
            // Rounded after the timing scale and before the guard percentage. For example, base
            // 120 with a PerfectDamage of 150 gives 180, and a guard constant of 50 then leaves
            // 90.
            dmg = Mathf.Round(dmg * dmgModifier);
            dmg = defAgainstTimedHitModifier / 100 * dmg;
            //Set DESDMG
            Damage desDMg = new Damage(false, dmg);

            // isSkill true means ReceiveDamage skips the on-hit buff triggers, so the skill's own
            // buff chances are applied here instead, after the damage.
            ItemEvent = BuffEvent.ON_ATTACK;
            this.BaseAgro += Formula.AgroArcana;
            target.SetPhysicalWeakness(target, this);
            target.ReceiveDamage(desDMg, this,true,0,dmg, false);
            for (int i = 0; i < skill.BuffsChance.Count; i++)
            {
                ItemController._Instance.SetMagicSkillDebuff(target, skill.BuffsChance[i].BuffEffect, skill.BuffsChance[i].Chance);
            }
            target.ItemEvent = BuffEvent.ON_HITTED;

            // Only the hit shader is triggered; the hit reaction comes from HandleOnReduced.
            if (dmg > 0)
            {
                target.OnHitShader();
            }

            // actionInfo is still empty here, so the info text becomes a single newline.
            UpdateBattlerActionInfo(actionInfo);

            a_Dictionary["attackertype"] = (BattlerType == BattlerType.Player) ? "Player" : "Enemy";
            a_Dictionary["attackerid"] = Character._ID;
            a_Dictionary["arcanaid"] = skill.IdSkill;
            // Enemy targets are classed as Boss when the enemy party type is any of the four boss
            // types, and as Normal Monster otherwise.
            if (target.BattlerType == BattlerType.Player)
            {
                a_Dictionary["targetto"] = "Player";
            }
            else
            {
                var bcP = Battle.Instance.Controller.EnemyPartyType;
                a_Dictionary["targetto"] = ( bcP == Calberix.database.EncounterPartyDataModelTest.PartyTypes.Boss ||
                    bcP == Calberix.database.EncounterPartyDataModelTest.PartyTypes.MassiveBoss||
                    bcP == Calberix.database.EncounterPartyDataModelTest.PartyTypes.MiniBoss ||
                    bcP == Calberix.database.EncounterPartyDataModelTest.PartyTypes.MassiveMiniBoss) ? "Boss" : "Normal Monster";
            }
            Analytics.CustomEvent("Arcana Offense", a_Dictionary);
        }
        #endregion

        #region POP UP ANIMATION
        /// <summary>
        /// Runs for the life of the component, spacing pop-ups 0.5 seconds apart and checking every
        /// frame when the queue is empty. As a Unity coroutine it stops when the object is
        /// deactivated or destroyed.
        /// </summary>
        private IEnumerator PopUpQueueChecker()
        {
            while (true)
            {
                if (PopUpQueue.Count > 0)
                {
                    PopUp(PopUpQueue.Dequeue());
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Also overwrites battlerTrans with the pop-up anchor. The pop-up takes its height from
        /// the anchor and its x and z from the battler itself.
        /// </summary>
        private void PopUp(BattleTextPopUpData popUpData)
        {
            battlerTrans = popUpData.trans;
            GameObject popup = BattlePoolingSystem.Instance.InstantiateAPS("DamagePopUp", new Vector3(this.transform.position.x, battlerTrans.position.y, this.transform.position.z), battlerTrans.rotation);
            popup.GetComponentInChildren<BattleTextPopUpPro>().SetPopUp(popUpData.Text, popUpData.Type, popUpData.Crit, this);
        }

        /// <summary>
        /// Queues rather than shows, so pop-ups from a multi-hit turn appear one after another; the
        /// anchor is HitArea.
        /// </summary>
        public void PopUp(string text, int type, bool critical = false)
        {
            //Store pop up in a queue
            PopUpQueue.Enqueue(new BattleTextPopUpData(text, type, critical, HitArea));
        }

        public void PopUp(string text, int type, Transform pos, bool critical = false)
        {
            PopUpQueue.Enqueue(new BattleTextPopUpData(text, type, critical, pos));
        }

        /// <summary>
        /// Info Pop UP, For inspection when hover
        /// </summary>
        /// <param name="infoBar"></param>
        /// <param name="attacker"></param>
        /// <param name="IsPhysical"></param>
        /// <param name="IsMagic"></param>
        public void InfoPopUp(InfoBar infoBar, Battler attacker, bool IsPhysical, bool IsMagic)
        {
            // Only enemies respond. The attacker is cast to MainCharacter for its first element,
            // and this battler's BuffBar is rebound to the info bar with an empty image list.
            // battlerTrans is restored to the battler's own transform because PopUp may have
            // repointed it.
            var player = attacker.Character as Calberix.core.MainCharacter;
            if (BattlerType == BattlerType.Enemy)
            {
                BuffBar = infoBar.BuffArea;
                BuffBar.BuffImageList = new List<BuffImage>();
                infoBar.Set(this, attacker, IsPhysical, IsMagic, player.CharacterElements.Elements[0]);
                battlerTrans = this.gameObject.transform;
            }
        }

        /// <summary>
        /// Minimize health POP UP
        /// </summary>
        /// <param name="bar"></param>
        /// <param name="_isMagic"></param>
        public void HealthPopUp(GameObject bar, bool _isMagic, bool isSkill = false)
        {
            // Only enemies have this per-hit health bar, configured with magic and skill flags.
            if (BattlerType == BattlerType.Enemy)
            {
                var healthBar = bar.GetComponent<EncounterHealthBar>();
                healthBar.SetHealthInfo(this, _isMagic, isSkill);
            }
        }

        /// <summary>
        /// The enemy's floating health bar is created from the pool once and later reactivated and
        /// repositioned at HitArea height. ReceiveDamage calls it once before damage with firstTime
        /// true and again after to show the new value.
        /// </summary>
        public void HealthHitPopUp(bool firstTime = false)
        {
            if (BattlerType == BattlerType.Enemy)
            {
                if (_HealthPopUp == null)
                {
                    _HealthPopUp = BattlePoolingSystem.Instance.InstantiateAPS("HealthPopUp", new Vector3(this.transform.position.x, HitArea.position.y, this.transform.position.z), InfoHelper.rotation);
                }
                else
                {
                    _HealthPopUp.SetActive(true);
                    _HealthPopUp.transform.position = new Vector3(this.transform.position.x, HitArea.position.y, this.transform.position.z);
                }
                var healthBar = _HealthPopUp.GetComponent<EncounterHealthBar>();
                healthBar.UpdateHP(this, health.Value, health.MaxValue, firstTime);
            }
        }
        #endregion

        #region Battle Randomizer

        /// <summary>
        /// Single source for the 0-100 rolls used by the evasion and crit checks.
        /// </summary>
        private float rollRandom()
        {
           return CalberixUtility.Random(0, 100);
        }

        /// <summary>
        /// Living battlers turn around and run 10 units along -z over 3 seconds using a DOTween
        /// move. Flee is broadcast to listeners but not stored in battlerState.
        /// </summary>
        private void RunAway(FleeEvent f)
        {
            if (this.BattlerState != BattlerState.Dead)
            {
                this.transform.Rotate(0, 180, 0);
                if(OnStateChange != null)
                OnStateChange.Invoke(BattlerState.Flee);
                this.transform.DOMove(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 10), 3f, false);
            }
        }

        /// <summary>
        /// Marks this battler as reserve so RemoveController keeps the component, turns it around
        /// and walks it to z = -12 while playing the FLEE animation.
        /// </summary>
        public void SwitchCharacter(Battler reserve)
        {
            var pos = this.transform.position;
            inReserve = true;
            this.transform.Rotate(0, 180, 0);
            Anim.CrossFade("FLEE", 0);
            StartCoroutine(UpdateMove(new Vector3(this.transform.position.x, this.transform.position.y, -12)));
        }

        /// <summary>
        /// Called on the incoming battler after the swap delay. The controller is told about the
        /// change, the leaving battler is parented under the party manager and deactivated, and the
        /// incoming battler returns to its battle stance.
        /// </summary>
        private void FadeCharacter(Battler main, int mainID, Battler reserve, int reserveID)
        {
            Battle.Instance.Controller.DoneChange(main, mainID, reserve, reserveID);
            main.transform.SetParent(PartyManager.Instance.transform);
            main.gameObject.SetActive(false);
            Anim.CrossFade("BATTLESTANCE", 0);
        }

        /// <summary>
        /// The incoming reserve appears 10 units behind the leaving battler's plane and runs onto
        /// it. In parallel, a 2-second timer hands off to FadeCharacter, so the move should finish
        /// within that time.
        /// </summary>
        public void ReserveOnBattle(Battler main, int mainID, Battler reserve, int reserveID)
        {
            this.gameObject.SetActive(true);
            this.transform.eulerAngles = new Vector3(0, 0, 0);
            inReserve = false;
            this.transform.position = new Vector3(main.MyPlane.transform.position.x, main.MyPlane.transform.position.y, main.MyPlane.transform.position.z - 10);
            Anim.CrossFade("RUN", 0);
            StartCoroutine(UpdateMove(main.MyPlane.transform.position));
            StartCoroutine(DoneChangeChar(main, mainID, reserve, reserveID));
        }

        /// <summary>
        /// Moves at 6 units per second and stops once the distance measured at the start of a frame
        /// is 0.5 or less; covering 12 units takes about 2 seconds.
        /// </summary>
        private IEnumerator UpdateMove(Vector3 endPoint)
        {
            float distance = Vector3.Distance(transform.position, endPoint);
            while (distance > 0.5f)
            {
                distance = Vector3.Distance(transform.position, endPoint);
                Vector3 newLocation = Vector3.MoveTowards(transform.position, endPoint, Time.deltaTime * 6);
                Vector3 diff = newLocation - transform.position;
                transform.position += diff;
                yield return null;
            }
        }

        private IEnumerator DoneChangeChar(Battler main, int mainID, Battler reserve, int reserveID)
        {
            yield return new WaitForSeconds(2.0f);
            FadeCharacter(main, mainID, reserve, reserveID);
        }
        #endregion

        #region Util
        /// <summary>
        /// Looks up the magic preset named by the command's value in the MainCharacter or Encounter
        /// magic list and returns its casting or attack effect name. The initial new Magic() is
        /// always replaced.
        /// </summary>
        public string GetMagicEffect(BattleCommand command, bool CastingEffect)
        {
            Magic magic = new Magic();
            if (BattlerType == BattlerType.Player)
            {
                var temp = character as Calberix.core.MainCharacter;
                magic = temp.Magics.GetMagicPreset(command.commandData.CommandValue).MagicPreset;
                
            }
            else
            {
                var temp = character as Calberix.core.Encounter;
                magic = temp.Magics.GetMagicPreset(command.commandData.CommandValue).MagicPreset;
            }

            if (CastingEffect)
                return magic.CastingMagicEffect;
            else
                return magic.AttackMagicEffect;
        }
        #endregion

        /// <summary>
        /// Linear scan; any matching entry negates the command.
        /// </summary>
        public bool IsActionNegated(CommandTypes executionCommand)
        {
            for (int i = 0; i < NegatedAction.Count; i++)
            {
                if (executionCommand == NegatedAction[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Damage is truncated to an int for the zero check, so 0.9 counts as a block and shows a
        /// Block pop-up unless suppressed. Otherwise the guard halving applies before the character
        /// takes the damage, which fires the health events. For non-skill hits the on-hit and
        /// on-attack buffs then run with Range type for magic and the attacker's type otherwise. A
        /// kill gives the attacker AgroKill and logs analytics.
        /// </summary>
        public virtual void ReceiveDamage(Damage damage, Battler attacker, bool isSkill, int magicId = 0, float trueDamage = 0, bool disableBlockPopup = false)
        {
            if ((int)damage.BaseDamage == 0)
            {
                if (!disableBlockPopup)
                    PopUp(CalberixBackend.Instance.GetLanguageData("L_Block", true), (int)PopUpType.Damage, damage.IsCritical);
                if (!isSkill)
                {
                    if (magicId > 0)
                        ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), Calberix.battle.AttackType.Range);
                    else
                        ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), attacker.attackType);
                }
            }
            else
            {
                HealthHitPopUp(true);

                // Guarding halves the damage on top of any timed-guard reduction already applied
                // by the attacker.
                if (battlerState == BattlerState.Guard)
                {
                    damage.BaseDamage = damage.BaseDamage / 2;
                }
                // This call fires the Health events, so bars, hit reactions and death handling
                // happen inside it.
                character.ReceiveDamage(damage.BaseDamage);
                if (!isSkill)
                {
                    if (magicId > 0)
                        ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), Calberix.battle.AttackType.Range);
                    else
                        ItemController._Instance.ExecBuffOnHittedAndAttack(this, attacker, Mathf.RoundToInt(damage.BaseDamage), Mathf.RoundToInt(trueDamage), attacker.attackType);
                }
                HealthHitPopUp();
                // Skills reset DamageType to 0 before the damage number is queued.
                if (isSkill)
                    DamageType = 0;
                // Mathf.RoundToInt rounds halves to even, so halved damage of 20.5 is shown as 20.
                PopUp(Mathf.RoundToInt(damage.BaseDamage).ToString(), (int)PopUpType.Damage, damage.IsCritical);
            }

            if (health.IsDead)
            {
                attacker.BaseAgro += Formula.AgroKill;
                CalberixSharedEvents.AnalyticDamageData(attacker, this, magicId, isSkill, ref a_Dictionary);
            }
        }

        /// <summary>
        /// Stores the bonus and writes the current gauge back to the MainCharacter so it carries
        /// past the battle.
        /// </summary>
        public void ApplyExp(int bonusExperience)
        {
            _BonusEXP = bonusExperience;
            (character as Calberix.core.MainCharacter).Gauge = gaugeCharge;
        }

        /// <summary>
        /// Undoes initBattler's subscriptions and components: the flee listener for _Type 0, the
        /// health handlers, and both controllers. The Battler itself is destroyed only when it is
        /// not in reserve.
        /// </summary>
        public void RemoveController()
        {
            if(character._Type == 0)
            {
                EventManager.Instance.RemoveListener<FleeEvent>(RunAway);
            }

            healthRemoveListener();

            if (actionController != null)
                Destroy(actionController);
            if (stateController != null)
                Destroy(stateController);

            if (this != null && !inReserve)
                Destroy(this);
        }

        /// <summary>
        /// Builds a text block of name, grid position and five base attributes from the character,
        /// without primary buffs.
        /// </summary>
        public void UpdateBattlerInfo()
        {
            if (BattlerInfo != null)
            {
                BattlerInfo.AttributeInfoText = string.Empty;
                BattlerInfo.AttributeInfoText += this.character.GetName() + "\n";
                BattlerInfo.AttributeInfoText += this.battlePosition + "\n";
                BattlerInfo.AttributeInfoText += "STR\t:" + this.character.GetAttribute(Calberix.core.Attribute.STR) + "\t\t";
                BattlerInfo.AttributeInfoText += "VIT\t:" + this.character.GetAttribute(Calberix.core.Attribute.VIT) + "\t\t";
                BattlerInfo.AttributeInfoText += "INT\t:" + this.character.GetAttribute(Calberix.core.Attribute.INT) + "\t\t";
                BattlerInfo.AttributeInfoText += "LUC\t:" + this.character.GetAttribute(Calberix.core.Attribute.LUCK) + "\t\t";
                BattlerInfo.AttributeInfoText += "AGI\t:" + this.character.GetAttribute(Calberix.core.Attribute.AGI) + "\n";
            }
        }

        

        /// <summary>
        /// Dead battlers are left untouched. Activation snaps position and rotation to MyPlane and
        /// enables particles; deactivation disables particles and moves the battler to y = -30.
        /// </summary>
        public virtual void ActivateBattler(bool Active)
        {
            if (this.battlerState != BattlerState.Dead)
            {
                if (Active)
                {
                    this.transform.position = MyPlane.transform.position;
                    this.transform.eulerAngles = MyPlane.transform.eulerAngles;
                    SetActiveParticle(true);
                }
                else
                {
                    SetActiveParticle(false);
                    this.transform.position = new Vector3(MyPlane.transform.position.x, -30, MyPlane.transform.position.y);
                }
            }
        }

        public void UpdateBattlerActionInfo(string info)
        {
            if (BattlerInfo != null)
            {
                BattlerInfo.InfoText = "\n";
                BattlerInfo.InfoText += info;
            }
        }

        #region ADVANCED SHADER

        /// <summary>
        /// Turns off shadows, switches every material to premultiplied-alpha transparency in the
        /// Transparent render queue (3000), and tweens _SliceAmount to 1 over 3 seconds after a
        /// 1-second delay. The 4-second WaitBurn then hides the meshes just as the 1 + 3 second
        /// tween ends.
        /// </summary>
        public void BattlerDeadShader()
        {

            for (int i = 0; i < _MeshRenderer.Count; i++)
            {
                _MeshRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            for (int i = 0; i < _SkinRenderer.Count; i++)
            {
                _SkinRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            for (int i=0;_BattlerShaders.Length > 0 && i < _BattlerShaders.Length; i++)
            {
                _BattlerShaders[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                _BattlerShaders[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                _BattlerShaders[i].SetInt("_ZWrite", 0);
                _BattlerShaders[i].DisableKeyword("_ALPHATEST_ON");
                _BattlerShaders[i].DisableKeyword("_ALPHABLEND_ON");
                _BattlerShaders[i].EnableKeyword("_ALPHAPREMULTIPLY_ON");
                _BattlerShaders[i].renderQueue = 3000;
                _BattlerShaders[i].DOFloat(1 , "_SliceAmount", 3).SetDelay(1f);
            }
            StartCoroutine(WaitBurn(4));
            WwiseManager.Instance.PlaySFX(WwiseManager.BattleFX.Encounter_Dead);
        }

        /// <summary>
        /// doOnDead true is needed because by this point the battler is normally in the Dead state.
        /// </summary>
        private IEnumerator WaitBurn(float time)
        {
            yield return new WaitForSeconds(time);
            SetActiveMesh(false, true);
        }

        /// <summary>
        /// Skipped for dead battlers unless doOnDead is set. The current shadow and enabled state
        /// of each renderer is saved for RollbackMesh before the new visibility is applied, with
        /// shadows following visibility.
        /// </summary>
        public void SetActiveMesh(bool active, bool doOnDead = false)
        {

            //Prevent Dead
            if (!doOnDead && BattlerState == BattlerState.Dead)
                return;

            if (_MeshRenderer.Count > 0)
            {
                _PreviousMeshData = new MeshData[_MeshRenderer.Count];
            }

            if (_SkinRenderer.Count > 0)
            {
                _PreviousSkinnedMeshData = new MeshData[_SkinRenderer.Count];
            }


            for (int i = 0; i < _MeshRenderer.Count; i++)
            {
                _PreviousMeshData[i] = new MeshData(_MeshRenderer[i].shadowCastingMode, _MeshRenderer[i].enabled);

                if (!active)
                {
                    _MeshRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    _MeshRenderer[i].enabled = false;
                }
                else
                {
                    _MeshRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                    _MeshRenderer[i].enabled = true;
                }
            }

            for (int i = 0; i < _SkinRenderer.Count; i++)
            {
                _PreviousSkinnedMeshData[i] = new MeshData(_SkinRenderer[i].shadowCastingMode, _SkinRenderer[i].enabled);

                if (!active)
                {
                    _SkinRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    _SkinRenderer[i].enabled = false;
                }
                else
                {
                    _SkinRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                    _SkinRenderer[i].enabled = true;
                }
            }

        }

        /// <summary>
        /// Restores the states saved by the last SetActiveMesh; each renderer group is restored
        /// only if its snapshot matches the current renderer count, and dead battlers are left as
        /// they are.
        /// </summary>
        public void RollbackMesh()
        {
            if (BattlerState == BattlerState.Dead)
                return;

            if (_PreviousMeshData != null && _MeshRenderer.Count == _PreviousMeshData.Length)
            {
                for (int i = 0; i < _MeshRenderer.Count; i++)
                {
                    _MeshRenderer[i].shadowCastingMode = _PreviousMeshData[i].ShadowType;
                    _MeshRenderer[i].enabled = _PreviousMeshData[i].Enabled;
                }
            }

            if (_PreviousSkinnedMeshData != null && _SkinRenderer.Count == _PreviousSkinnedMeshData.Length)
            {
                for (int i = 0; i < _SkinRenderer.Count; i++)
                {
                    _SkinRenderer[i].shadowCastingMode = _PreviousSkinnedMeshData[i].ShadowType;
                    _SkinRenderer[i].enabled = _PreviousSkinnedMeshData[i].Enabled;
                }
            }
        }

        /// <summary>
        /// Shows the meshes again and returns each material to opaque settings with the shader's
        /// default render queue (-1) and no slice. The character is cast to Encounter, and
        /// BossUnique enemies keep their materials untouched.
        /// </summary>
        public void BattlerAliveShader()
        {
            SetActiveMesh(true, true);
            for (int i=0;_BattlerShaders.Length > 0 && i < _BattlerShaders.Length; i++)
            {
                if ((character as Calberix.core.Encounter).enemyType != EnemyType.BossUnique)
                {
                    _BattlerShaders[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    _BattlerShaders[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    _BattlerShaders[i].SetInt("_ZWrite", 1);
                    _BattlerShaders[i].DisableKeyword("_ALPHATEST_ON");
                    _BattlerShaders[i].DisableKeyword("_ALPHABLEND_ON");
                    _BattlerShaders[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    _BattlerShaders[i].renderQueue = -1;
                    _BattlerShaders[i].SetFloat("_SliceAmount", 0);
                }
            }
        }

        /// <summary>
        /// Current health as a percentage; 300 of 1200 gives 25.
        /// </summary>
        protected float HpPercentage()
        {
            return (Health.Value / health.MaxValue) * 100f;
        }

        /// <summary>
        /// For each threshold id, the number of steps already crossed plus one. EachHpReduced
        /// returns true once per step: with a step of 25 the first threshold is 75%, so HP at 70%
        /// returns true and moves the next threshold to 50%. Ids must be used in order from 0,
        /// since each call appends at most one entry.
        /// </summary>
        List<int> reducedIndex = new List<int>();
        protected bool EachHpReduced(int reducedId, float percentage)
        {
            if(reducedIndex.Count <= reducedId)
            {
                reducedIndex.Add(1);
            }

            float currHpPerc = HpPercentage();
            percentage = 100 - (percentage * reducedIndex[reducedId]);
            if(currHpPerc <= (percentage))
            {
                reducedIndex[reducedId]++;
                return true;
            }
            return false;
        }

        public void OnSelected()
        {
        }

        public void OnHitShader()
        {
            for (int i=0;_BattlerShaders.Length > 0 && i < _BattlerShaders.Length; i++)
            {
            }
        }

        public void ChangeRimColor(Color newColor, float rimPower = 3)
        {

        }

        /// <summary>
        /// Assigning null returns any timed-hit marker to the pool through the TimeHitMarker
        /// setter.
        /// </summary>
        public void StopShaderSequence()
        {
            TimeHitMarker = null;
        }

        private void OnDestroy()
        {
        
        }
        #endregion

        #region VIRTUAL FUNCTION

        //VIRTUAL SECTION
        public virtual void BossOnInit()
        {

        }

        public virtual void BossBehaviour()
        {

        }

        public virtual void CheckBossOnEachTurn()
        {

        }

        public virtual void NormalUniqueBehaviour()
        {

        }

        public virtual void SetBossUniqueBehaviour()
        {

        }

        public virtual void CheckBossOnDeadCinematic()
        {

        }

        public virtual bool CheckUniqueBehaviour()
        {
            return false;
        }

        /// <summary>
        /// Overrides returning true make a zero-health event end the phase through the battle
        /// controller instead of marking this battler Dead.
        /// </summary>
        public virtual bool IsForceEnd()
        {
            return false;
        }

        public virtual bool IsDeadShader()
        {
            return true;
        }

        public virtual Transform GetPreviewHelper()
        {
            return null;
        }

        #endregion

        #region BUFF IMAGE
        /// <summary>
        /// Shared BUFF & DEBUFF Sprite TO UI
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="point"></param>
        public void AddBuffSprite(string Key, string point)
        {
            // The dictionary key drops any leading or trailing '+' or '-', so "STR+" and "STR-"
            // share the key "STR", while the sprite is looked up with the full key. A repeated
            // name only swaps the sprite in the dictionary and on the bar; the BuffImage list
            // keeps its original entry.
            string name = Key.Trim(new char[] { '-', '+' });

            Sprite image = CalberixBackend.Instance.GetSpriteData(Key);
            if (_BuffDebuffSprite == null)
                _BuffDebuffSprite = new Dictionary<string, Sprite>();

            bool replace = false;
            if (_BuffDebuffSprite.ContainsKey(name))
            {
                _BuffDebuffSprite[name] = image;
                replace = true;
            }
            else
            {
                _BuffDebuffSprite.Add(name, image);

                BuffImage buffImage = new BuffImage(name, image, point);

                BuffSprite.Add(buffImage);
            }

            if (BuffBar != null)
            {
                if (replace)
                {
                    BuffBar.ReplaceBuffSprite(name, _BuffDebuffSprite[name]);
                }
                else
                {
                    BuffBar.AddBuff(name, _BuffDebuffSprite[name], point, this);
                }
            }
        }

        /// <summary>
        /// Maps internal buff keys to display names; unknown keys are returned unchanged, and all
        /// three Regen tiers map to Regeneration.
        /// </summary>
        public static string SourceNameConverter(string nameBuff)
        {
            if (nameBuff == "ACTION_SKIP")
                return "Paralyzed";
            else if (nameBuff == "STR")
                return "Strength";
            else if (nameBuff == "INT")
                return "Intelligence";
            else if (nameBuff == "AGI")
                return "Agility";
            else if (nameBuff == "LUCK")
                return "Luck";
            else if (nameBuff == "VIT")
                return "Vitality";
            else if (nameBuff == "VAMPIRE")
                return "Drained";
            else if (nameBuff == "REFLECT")
                return "Reflect";
            else if (nameBuff == "RANDOM_TARGET")
                return "Confused";
            else if (nameBuff == "NEGATEDAttack")
                return "Fear";
            else if (nameBuff == "NEGATEDMagic")
                return "Silenced";
            else if (nameBuff =="MagicAttack")
                return "Magic Attack";
            else if (nameBuff == "MagicDefense")
                return "Magic Defense";
            else if (nameBuff == "CriticalRate")
                return "Critical Rate";
            else if (nameBuff == "EvasionRate")
                return "Evasion Rate";
            else if (nameBuff == "HitRate")
                return "Hit Rate";
            else if (nameBuff == "Regen I" || nameBuff =="Regen II" || nameBuff =="Regen III")
                return "Regeneration";
            return nameBuff;
        }

        /// <summary>
        /// Turns "Down" and "Up" into the sign characters used in buff keys; any other value passes
        /// through.
        /// </summary>
        public static string SeachIconConverter(string point)
        {
            if (point == "Down")
                return "-";
            else if (point == "Up")
                return "+";
            return point;
        }

        /// <summary>
        /// Shared REMOVE BUFF & DEBUFF Sprite TO UI
        /// </summary>
        /// <param name="Key"></param>
        public void RemoveBuffSprite(string Key)
        {
            // The dictionary and list are cleared by the trimmed name, while the buff bar is given
            // the full key and is only updated for player battlers.
            string name = Key.Trim(new char[] { '-', '+' });

            _BuffDebuffSprite.Remove(name);


            if (BattlerType == BattlerType.Player && BuffBar != null)
                BuffBar.RemoveBuff(Key);

            for (int i = 0; i < _BuffSprite.Count; i++)
            {
                if (BuffSprite[i].SourceKey == name)
                {
                    BuffSprite.Remove(BuffSprite[i]);
                }
            }
        }

        /// <summary>
        /// Clears the sprite dictionary and the bar but leaves the BuffSprite list as it is.
        /// </summary>
        public void RemoveAllBuffSprite()
        {
            _BuffDebuffSprite.Clear();

            if (BuffBar != null)
                BuffBar.RemoveAllBuff();
        }
        #endregion

        /// <summary>
        /// HIT PARTICLE SYSTEM
        /// </summary>
        /// <returns></returns>
        public string GetParticleHit()
        {
            // Returns the pooled hit-effect name for Pierce, Impact or Slash weapons, and an empty
            // string for any other damage type.
            var weapon = character.Weapon();
            var particle = string.Empty;

            switch (weapon.Type)
            {
                case Weapon.DamageType.Pierce:
                    particle = "PierceHit";
                    break;
                case Weapon.DamageType.Impact:
                    particle = "ImpactHit";
                    break;
                case Weapon.DamageType.Slash:
                    particle = "SlashHit";
                    break;
            }

            return particle;
        }

        /// <summary>
        /// Checks the opposing side: encounters for a player, the party for an enemy.
        /// </summary>
        public bool IsEnemyDeadAll()
        {
            List<Battler> bat = new List<Battler>();

            if (battlerType == BattlerType.Player)
            {
                bat = Battle.Instance.encounterList;
            }
            else
            {
                bat = Battle.Instance.charList;
            }

            // List.TrueForAll returns true for an empty list, so an empty opposing side counts as
            // all dead.
            if (bat.TrueForAll(x => x.BattlerState == BattlerState.Dead))
            {
                return true;
            }

            return false;
        }

        #region Buff to Reset
        /// <summary>
        /// Called on death: clears the timed-hit marker and zeroes every buff's remaining turns,
        /// then lets ItemController expire them. It also refreshes the health bar, hides the
        /// floating enemy health bar and resets agro by row.
        /// </summary>
        public void resetAll() {

            StopShaderSequence();

            for (int i = 0; i < _BuffDebuffStat.Count; i++)
			{
                _BuffDebuffStat[i].Turns = 0;
            }

            ItemController._Instance.CheckBuffCondition(this, true, true);

            // Skips the redraw when the bar text already shows "0".
            if (healthBar != null && healthBar.HPText.text != "0")
            {
                healthBar.UpdateHP(health.Value, health.MaxValue);
            }

            if (_HealthPopUp != null)
            {
                _HealthPopUp.SetActive(false);
            }
            // Unlike initBattler, this reset ignores reserve status and picks the agro base from
            // the row alone.
            if(battlePosition.y == 0)
            {
                BaseAgro = Formula.AgroBaseBack;
            }
            else
            {
                BaseAgro = Formula.AgroBaseFront;
            }
        }
        #endregion

        #region Set Damage Type
        /// <summary>
        /// Set The Type of Damage
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public GameObject SetTargetCursor(int Type, Transform trans)
        {
            // Spawns a pooled cursor 0.2 units above the anchor plus the helper's pointer offset.
            // Types 0 and 1 select a cursor style, and any other type leaves the prefab's default.
            GameObject TargetCursor = BattlePoolingSystem.Instance.InstantiateAPS("Cursor", trans.position + new Vector3(0, 0.2f, 0) + BattleHelper.PointerLocalPosition);
            CursorCharacter cursor = TargetCursor.GetComponent<CursorCharacter>();
            switch (Type)
            {
                case 0:
                    cursor.SetTargetCursor(3, CursorSize);
                    break;
                case 1:
                    cursor.SetTargetCursor(4, CursorSize);
                    break;
            }

            return TargetCursor;
        }

        /// <summary>
        /// Set the type of damage (Magic)
        /// </summary>
        /// <param name="element"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public GameObject SetTargetCursor(Element element, Transform trans)
        {
            GameObject TargetCursor = BattlePoolingSystem.Instance.InstantiateAPS("Cursor", trans.position + new Vector3(0, 0.2f, 0) + BattleHelper.PointerLocalPosition);
            CursorCharacter cursor = TargetCursor.GetComponent<CursorCharacter>();

            // DamageType is refreshed from the element comparison before choosing the cursor: -1
            // and 1 get their own styles and anything else the default.
            SetMagicWeakness(element);

            if (DamageType == -1)
            {
                cursor.SetTargetCursor(1, CursorSize);
            }
            else if (DamageType == 1)
            {
                cursor.SetTargetCursor(0, CursorSize);             
            }
            else
            {
                cursor.SetTargetCursor(2, CursorSize);                
            }

            return TargetCursor;
        }

        /// <summary>
        /// Set the type of damage (Physical)
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="trans"></param>
        /// <param name="isSkill"></param>
        /// <returns></returns>
        public GameObject SetTargetCursor(Battler attacker, Transform trans, bool isSkill)
        {
            GameObject TargetCursor = BattlePoolingSystem.Instance.InstantiateAPS("Cursor", trans.position + new Vector3(0, 0.2f, 0) + BattleHelper.PointerLocalPosition);
            CursorCharacter cursor = TargetCursor.GetComponent<CursorCharacter>();

            // Skills skip the weapon triangle, force DamageType to 0 and always get the default
            // cursor.
            if (!isSkill)
                SetPhysicalWeakness(this, attacker);
            else
                DamageType = 0;

            if (isSkill)
            {
                cursor.SetTargetCursor(2, this.CursorSize);
            }
            else if (DamageType == -1)
            {
                cursor.SetTargetCursor(1, CursorSize);
            }
            else if (DamageType == 1)
            {
                cursor.SetTargetCursor(0, CursorSize);
            }
            else
            {
                cursor.SetTargetCursor(2, CursorSize);
            }
            return TargetCursor;
        }

        /// <summary>
        /// Stores the element comparison result in the public DamageType field, which the cursor
        /// selection reads.
        /// </summary>
        public void SetMagicWeakness(Element magicElement)
        {
            DamageType = Formula.CompareElement(magicElement, this.Character);
        }

        /// <summary>
        /// Same as SetMagicWeakness but from the weapon triangle between attacker and target,
        /// written to the DamageType of the battler this is called on.
        /// </summary>
        public void SetPhysicalWeakness(Battler target, Battler attacker)
        {
            DamageType = Formula.WeaponTriangle(attacker.Character, target.Character);
        }
        #endregion

        /// <summary>
        /// Maps the skill's target type onto the encounter's attack target; a missing skill or an
        /// unlisted target type leaves the current value unchanged.
        /// </summary>
        protected void SetEncounterSkillTarget(int index, Calberix.core.Encounter enc)
        {
            OffensiveBattleSkill skill = enc.GetOffensiveSkillByIndex(index);
            if (skill != null)
            {
                switch (skill.Target)
                {
                    case TargetType.Single:
                        enc.attackTarget = AttackTarget.RANDOM_TARGET;
                        break;
                    case TargetType.Row:
                        enc.attackTarget = AttackTarget.ROW_TARGET;
                        break;
                    case TargetType.Column:
                        enc.attackTarget = AttackTarget.COLOUMN_TARGET;
                        break;
                    case TargetType.All:
                        enc.attackTarget = AttackTarget.ALL_TARGET;
                        break;
                }
            }
        }

        #region INITIAL BATTLER ACTION
        //Virtual Initial Methode
        public virtual bool SetPreviewAnim()
        {
            return true;
        }

        /// <summary>
        /// Called by initBattler and ActivateBattler; subclasses override it to toggle their own
        /// effects, and the base does nothing.
        /// </summary>
        public virtual void SetActiveParticle(bool active)
        {

        }

        public virtual void SetBodyVisible(bool value)
        {
            
        }
        #endregion

        public virtual bool MamoraTentacleBreak()
        {
            return false;
        }

        public virtual int SetDoubleCommand()
        {
            return 0;
        }
    }
}
