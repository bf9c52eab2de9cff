/*
 * Runs an NPC's conversation cycle and pauses or resumes its RAIN AI. Setting State to Talking
 * runs TalkingEvent, which picks a dialogue id from the name list or a rule query, hides the icons
 * and turns the NPC toward the talker. The tween's OnComplete then starts the dialogue. When the
 * dialog window closes, DialogueEnd restores AI memory and icons, and a second later WaitToIdle
 * returns the NPC to Idle and re-enables the trigger collider. Shout balloons run in a separate
 * coroutine on a cooldown cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RAIN.Core;

// This class have role as NPC driveble by AI RAIN

public class NPCBehaviour : NPC
{
    /// <summary>
    /// The local position is captured once in Awake; subclasses use it as the centre of their
    /// random target square.
    /// </summary>
    protected Vector3 Central;
    [HideInInspector] public Vector3 TargetPosition;
    [HideInInspector] public Vector3 TargetRotation;
    public bool IsRunning;
    protected bool finishRotating;
    protected GameObject _TalkedCharacter;
    public string roamArea;
    protected Animator _Anim;
    
    protected RAIN.Core.AIRig RainRig;
    
    public float MaxMoveRadius = 5;
    public float MoveDuration = 3;
    public float RestDuration = 1;
    protected bool _IsWaitIdle;
    
    protected bool isMoveableNPC = true;
    
    private Coroutine _ShoutRoutine;

    /// <summary>
    /// The setter acts only on a real change, so assigning Talking twice runs TalkingEvent once,
    /// and assigning Idle or Move just stores the value.
    /// </summary>
    public NPCState State
    {
        get { return _StateNPC; }
        set
        {
            if (_StateNPC != value)
            {
                _StateNPC = value;
                if (value == NPCState.Talking)
                {
                    TalkingEvent();
                }
            }
        }
    }

    /// <summary>
    /// The value must be non-null, because its transform is read at once to set TargetPosition,
    /// which TalkingEvent later turns the NPC toward.
    /// </summary>
    public GameObject talkedCharacter {
        get { return _TalkedCharacter; }
        set {
            _TalkedCharacter = value;
            TargetPosition = _TalkedCharacter.transform.position;
        }
    }
    
    public bool IsWaitIdle
    {
        get { return _IsWaitIdle; }
    }
    private void Awake()
    {
        Central = transform.localPosition;
        
        _Anim = GetComponentInChildren<Animator>();
        
        RainRig = GetComponentInChildren<AIRig>();
        
        // This listener is switched off during query dialogue and switched back on in WaitToIdle.
        _NpcDialogueListener = CalberixUtility.GetComponentInChildren<NPCDialogTriggerEvent>(gameObject, -1, 0);
        
        // Pause and UnPause stay registered for the object's whole lifetime and are removed in
        // OnDestroy.
        EventManager.Instance.AddListener<PauseEvent>(Pause);
        EventManager.Instance.AddListener<UnPauseEvent>(UnPause);
    }

    private void OnDestroy()
    {
        if (EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<PauseEvent>(Pause);
            EventManager.Instance.RemoveListener<UnPauseEvent>(UnPause);
        }
    }

    protected virtual void OnEnable()
    {
        // Shouting starts only when there is at least one line, because the Shouting coroutine
        // indexes into the list.
        if(IsShoutNPC && ShoutsDialogue.Count > 0) {
            _ShoutRoutine = StartCoroutine(Shouting());
        }
        
        //GROUND FINDER
        if (OnEnableToGround) {
            // The ray starts 0.1 above the pivot so a pivot resting on the ground still hits it.
            Ray groundray = new Ray(transform.position + new Vector3(0, 0.1f, 0), -transform.up);
            RaycastHit ceking;
            // Only hits on the Ground layer count, and ground tagged as moving is skipped; only
            // the y coordinate is changed.
            if (Physics.Raycast(groundray, out ceking, Mathf.Infinity, LayerMask.GetMask("Ground")) &&
                ceking.collider.gameObject.tag != "Moving Ground") {
                transform.position = new Vector3(transform.position.x, ceking.point.y, transform.position.z);
            }
        }
    }
    
    private void OnDisable()
    {
        if (EventManager.Instance != null)
        {
            // Drops any pending DialogWindowClosed listener, so a disabled NPC does not react when
            // a window closes.
            EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);
        }
        else
        {
            Debug.LogWarning("Event Manager Tidak Ada");
        }

        if (IsShoutNPC)
        {
           // Clearing the flag makes the Shouting loop skip its popup and exit at its next check.
           _IsShouting = false;
        }
    }
    
    /// <summary>
    /// Turns the NPC over roughly one second of frames by slerping its euler angles by t/3 as t
    /// grows, then snaps to the exact direction and sets finishRotating.
    /// </summary>
    protected virtual IEnumerator Rotate(Vector3 direction)
    {
        finishRotating = false;
        direction.x = transform.rotation.x;
        direction.z = transform.rotation.z;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            transform.eulerAngles = Vector3.Slerp(transform.eulerAngles, direction, t / 3);
            yield return null;
        }

        transform.eulerAngles = direction;
        finishRotating = true;
    }
    
    /// <summary>
    /// Writes isTalking = true into the rig's working memory, and DialogueEnd writes it back to
    /// false. The rig is looked up again here if Awake found none.
    /// </summary>
    public void InterruptAIActivity() 
    {    
        if (RainRig == null)
        {
            RainRig = GetComponentInChildren<AIRig>();
        }
        if (RainRig != null)
        {
            RainRig.AI.WorkingMemory.SetItem<bool>("isTalking", true);
        }
    } 
    
    public void RestartAI() 
    {    
        if (RainRig == null)
        {
            RainRig = GetComponentInChildren<AIRig>();
        } 
        if (RainRig != null)
        {
            RainRig.AI.Mind.AIInit();
        }
    } 

    protected virtual IEnumerator NewHeading()
    {
        yield return null;
    }
    
    /// <summary>
    /// Chooses and prepares a dialogue. Without a query, a random name from the list is used. With
    /// DialogByQuery, a matching rule's response is used and its facts are recorded; otherwise the
    /// name list is the fallback. If nothing is chosen, the player is released and the NPC goes
    /// back to Idle.
    /// </summary>
    protected virtual void TalkingEvent()
    {
        //TURN OFF SHOUT NPC
        if (IsShoutNPC)
        {
            _IsShouting = false;
            EventManager.Instance.TriggerEvent(new CloseShoutPopUpEvent(_SelectedShout));
        }
        
        bool isBalloonShowed = false;
        if (DialogueIdNames.Count > 0 && !DialogByQuery)
        {
            for (int i = 0; i < DialogueIdNames.Count; i++)
            {
                // Spaces become underscores before the lookup, so "Old Man" becomes "Old_Man". The
                // list is changed in place, so later calls see the replaced names.
                DialogueIdNames[i] = DialogueIdNames[i].Replace(" ", "_");
            }
            //MULAI DIALOGUE
            EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(false));
            if (!Dialoguer.GetGlobalBoolean(2))
            {
                if (DialogueHelper != null)
                    if(DialogueHelper.GetComponent<RegObjDialogue>()!=null)
                        DialogueHelper.GetComponent<RegObjDialogue>().ReRegister();
            }
            
            int idx = 0;
            //PILIH ANTARA 2 DIALOGUE
            if (DialogueIdNames.Count > 1)
            {
                idx = CalberixUtility.Random(0, DialogueIdNames.Count);
            }
            // The id is only stored here; TalkingEventRoutine starts it once the turn tween from
            // SetRotationTarget completes.
            _ChoosenDialogueId = CalberixUtility.GetDialogueID(DialogueIdNames[idx]);
                
            isBalloonShowed = true;
            
            PopUpUI.CallDialogueMarkPopUp(null, false, true);

            if (QuestIconChecker != null)
            {
                QuestIconChecker.SetActiveChild(false);
            }
            
            if(BaloonIconChecker != null)
            {
                BaloonIconChecker.SetActiveChild(false);
            }
            // TargetPosition was set through talkedCharacter before State became Talking, so the
            // NPC turns toward the talker.
            SetRotationTarget(TargetPosition, true);
            // DialogueEnd removes this listener itself, so each talk adds one listener and removes
            // one.
            EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);
        }
        else if(DialogByQuery)
        {
            ResponsiveQuery RQ = new ResponsiveQuery();
            // The query carries the concept, the current area prefab name, this NPC's QueryData
            // and the latest world facts; inventory and kill facts are added only when their flags
            // are set.
            RQ.Add("Concept", CalberixUtility.GetUniqueSymbol("NPCDialog"));
            RQ.Add("Where",CalberixUtility.GetUniqueSymbol(AreaController.Instance.CurrPrefab.name));
            RQ.Add(QueryData);
            RQ.Add(PartyManager.Instance.WorldInfo.LatestFacts);
            if (UsingInventoryFact)
            {
                RQ.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Key));
                RQ.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.CraftingMaterial));
                RQ.Add(PartyManager.Instance.Inventory.GetInventoryFacts(Item.Type.Consumable));
            }
            if (MonsterKilledFact)
            {
                RQ.Add(PartyManager.Instance.WorldInfo.MonsterKilledFacts);
            }
            // On a match, the rule database's latest result gives the response name, and every
            // fact in that result is recorded as a new world fact.
            if (RQ.Match())
            {
                RuleResult latest = DynamicSystemController._Instance.RuleDB.GetLatestResult();
                _ChoosenDialogueId = CalberixUtility.GetDialogueID(latest.ResponseName);
                for (int i = 0; i < latest.Facts.Count; i++)
                {
                    PartyManager.Instance.WorldInfo.NewFact(latest.Facts[i]);
                }
            }
            else if (DialogueIdNames.Count > 0)
            {
                int idx = 0;
                //PILIH ANTARA 2 DIALOGUE
                if (DialogueIdNames.Count > 1)
                {
                    idx = CalberixUtility.Random(0, DialogueIdNames.Count);
                }
                _ChoosenDialogueId = CalberixUtility.GetDialogueID(DialogueIdNames[idx]);
            }

            // With no match and an empty list, nothing starts and the NPC goes back to Idle below.
            if (_ChoosenDialogueId >= 0)
            {
                isBalloonShowed = true;
                // The trigger collider is switched off so no new Interact is taken during the
                // dialogue; WaitToIdle switches it back on.
                if (_NpcDialogueListener)
                {
                    _NpcDialogueListener.SetActiveCollider(false);
                }

                EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(false));

                EventManager.Instance.AddListener<DialogWindowClosed>(DialogueEnd);
    
                if (QuestIconChecker != null)
                {
                    QuestIconChecker.SetActiveChild(false);
                }
                
                if(BaloonIconChecker != null)
                {
                    BaloonIconChecker.SetActiveChild(false);
                }
                PopUpUI.CallDialogueMarkPopUp(null, false, true);
                
                SetRotationTarget(TargetPosition, true);
            }
        }

        // Assigning Idle goes through the State setter, which does nothing more for Idle.
        if (!isBalloonShowed)
        {
            EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(true));
            State = NPCState.Idle;
        }
    }

    /// <summary>
    /// Runs when the rotation tween completes. Resetting the id to -1 keeps a later completion from
    /// starting the same dialogue again.
    /// </summary>
    protected virtual void TalkingEventRoutine()
    {
        if (_ChoosenDialogueId != -1)
        {
            CalberixUtility.StartDialogue(_ChoosenDialogueId);
            _ChoosenDialogueId = -1;
        }
    }
    
    /// <summary>
    /// Finds the yaw toward the target with a brief LookAt, keeps the original pitch and roll, then
    /// restores the rotation so nothing snaps. The turn itself is a 0.5 second tween that then
    /// starts the chosen dialogue. With isRotateImmediately false, only TargetRotation is set.
    /// </summary>
    protected virtual void SetRotationTarget(Vector3 TargetPosition, bool isRotateImmediately)
    {
        Vector3 originalRotation = transform.eulerAngles;
        transform.LookAt(TargetPosition);
        TargetRotation = transform.eulerAngles;
        TargetRotation.x = originalRotation.x;
        TargetRotation.z = originalRotation.z;
        transform.eulerAngles = originalRotation;
        if (isRotateImmediately)
        {
            transform.DORotate(TargetRotation, 0.5f)
                .OnComplete(TalkingEventRoutine);
        }
    }
    
    /// <summary>
    /// Undoes TalkingEvent: it releases the player, removes itself as a listener, clears isTalking,
    /// re-checks both icon checkers and holds _IsWaitIdle true until WaitToIdle runs.
    /// </summary>
    protected virtual void DialogueEnd(DialogWindowClosed e)
    {
        EventManager.Instance.TriggerEvent(new TalkToPlayerEvent(true));
        
        EventManager.Instance.RemoveListener<DialogWindowClosed>(DialogueEnd);

        if (RainRig == null)
        {
            RainRig = GetComponentInChildren<AIRig>();
        } 
        if (RainRig != null)
        {
            RainRig.AI.WorkingMemory.SetItem<bool>("isTalking", false);
        }
        if (QuestIconChecker != null)
        {
            QuestIconChecker.Check(null);
        }
        
        if(BaloonIconChecker != null)
        {
            BaloonIconChecker.Check(null);
        }
        _IsWaitIdle = true;
        BackToOriginalRotation();
        
        if(IsShoutNPC && !StopShoutAfterDialogue) {
            // Shouting restarts after one real-time second unless StopShoutAfterDialogue is set.
            StartCoroutine(WaitToShout(1f));
        }
    }

    public virtual void ForceToOriginalRotation()
    {
    }

    protected virtual void BackToOriginalRotation()
    {
        // Invoke finds the method by its name string, so renaming WaitToIdle would stop this call
        // from reaching it.
        Invoke("WaitToIdle", 1);
    }

    /// <summary>
    /// Ends the post-dialogue wait: the NPC is Idle again, and IsWaitIdle turning false releases
    /// the trigger's WaitIdleFromTalk loop.
    /// </summary>
    protected void WaitToIdle()
    {        
        State = NPCState.Idle;
        _IsWaitIdle = false;
        if (_NpcDialogueListener)
        {
            _NpcDialogueListener.SetActiveCollider(true);
        }
    }

    /// <summary>
    /// Stops any Shouting coroutine that is still running before starting a new one, so two loops
    /// never run at once.
    /// </summary>
    IEnumerator WaitToShout(float time) 
    {       
        yield return WaitFor.RealTime(time);
        if (_ShoutRoutine != null)
        {
            StopCoroutine(_ShoutRoutine);
        }
        _ShoutRoutine = StartCoroutine(Shouting());
    }
    
    /// <summary>
    /// Each cycle waits half the cooldown, shows one shout for LiveTime, then waits LiveTime plus
    /// the other half. With LiveTime 3 and CoolDown 6, the first shout appears after 3 s and then
    /// every 9 s.
    /// </summary>
    IEnumerator Shouting()
    {
        _IsShouting = true;
        
        while(_IsShouting) {
            yield return new WaitForSeconds(CoolDown / 2);
            
            if (_IsShouting) {
                if(IsShoutRandom) {
                    _SelectedShout = ShoutsDialogue[CalberixUtility.Random(0,ShoutsDialogue.Count)];
                } else {
                    // In sequential mode the index wraps after the last line, so three lines play
                    // 0, 1, 2, 0.
                    _SelectedShout = ShoutsDialogue[_IndexShout];
                    _IndexShout++;
                
                    if (_IndexShout >= ShoutsDialogue.Count) 
                    {
                        _IndexShout = 0;
                    }
                }
                // The shout text is used as a language key; if no translation comes back, the key
                // itself is shown.
                string translate = CalberixBackend.Instance.GetLanguageData(_SelectedShout, false);
                _SelectedShout = string.IsNullOrEmpty(translate) ? _SelectedShout : translate;
                PopUpUI.CallDialoguePopUp(string.Empty,
                    _SelectedShout,
                    DialoguePopUp.BalloonType.Shout, DialogueHelper != null ? DialogueHelper : gameObject, LiveTime);
            }
        
            yield return new WaitForSeconds(LiveTime + CoolDown / 2);
        }
    }
    
    /// <summary>
    /// Pause sets the AI moveSpeed to 0 and disables the animator. UnPause writes a fixed 1.5 back
    /// rather than a saved value.
    /// </summary>
    void Pause(PauseEvent p)
    {
        if (RainRig == null)
        {
            RainRig = GetComponentInChildren<AIRig>();
        }
        if (RainRig != null)
        {
            RainRig.AI.WorkingMemory.SetItem<float>("moveSpeed", 0);
        }
        if(_Anim)
            _Anim.enabled = false;
    }

    void UnPause(UnPauseEvent p)
    {
        if (RainRig == null)
        {
            RainRig = GetComponentInChildren<AIRig>();
        }
        if (RainRig != null)
        {
            RainRig.AI.WorkingMemory.SetItem<float>("moveSpeed", 1.5f);
        }
        if(_Anim)
            _Anim.enabled = true;
    }
}
