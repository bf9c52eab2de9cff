/*
 * Runs a defensive limit-break skill as a battle action driven by a coroutine. initAction picks
 * the skill and targets, and castSkill charges the gauge and starts a screen fade-out. The
 * fade-out event calls StartSkill, which spawns the skill prefab, switches to the skill camera and
 * plays its camera animation. When the attacker's state controller raises OnDoneSkill,
 * onFadeComplete restores cameras, layers and parents, applies the skill's buffs and a heal
 * particle to each living target, and fades back in. Update then waits 1.5 seconds after onDone
 * before reporting the action finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

using Calberix.battle;
using Calberix.core;
using DG.Tweening;

/// <summary>
/// LIMIT BREAK ACTION
/// </summary>
public class SkillDefense : BaseAction
{
    ScreenFader fader;
    private BattleCameraController _CameraAnim;
    private Transform _SkillCamera;
    private GameObject hitEffect;

    private MainCharacter mainChar;

    List<Battler> TempTarget;
    Battler targetBattler;
    List<Battler> targets = new List<Battler>();
    private int index;
    /// <summary>
    /// Taken from the attacker's BattleOffensiveSkill; its Target, SkillType, Cost, BuffsChance and
    /// prefab name drive every stage of the action.
    /// </summary>
    OffensiveBattleSkill defensiveSkill;
    BattlerSkillController skillController;

    /// <summary>
    /// Depth-of-field transform from the camera controller; reparented onto the attacker during the
    /// skill and reset with resetDOF afterwards.
    /// </summary>
    Transform dofTrans;

    public override void initAction(BattleCommand com)
    {
        base.initAction(com);

        attacker = com.attacker;

        onDone = false;

        targets = com.target;
        fader = Battle.Instance.ScreenFader;
        index = 0;

        _CameraAnim = Battle.Instance.BattleCameraController;
        _SkillCamera = _CameraAnim.SkillCamera;

        TempTarget = new List<Battler>();
        defensiveSkill = (attacker.Character as MainCharacter).BattleOffensiveSkill;

        dofTrans = _CameraAnim.GetDOF();

        // For whole-side skills, a single reserve battler in the command's list swaps the list for
        // the full side list, chosen by the attacker's type: a Character attacker gets
        // Battle.Instance.charList, any other attacker gets encounterList.
        if (defensiveSkill.Target == TargetType.All)
        {       
            bool isFound = false;
            for (int i = 0; i < targets.Count && !isFound; i++)
            {
                if (targets[i].inReserve)
                {
                    isFound = true;
                }
            }
            if (isFound)
            {
                if (attacker.BattlerType == BattlerType.Character)
                {
                    targets = Battle.Instance.charList;
                }
                else
                {
                    targets = Battle.Instance.encounterList;
                }
            }
        }

        attacker.StateController.timeTransition = 0f;
        
        // A skill type other than UltimateDefense marks the action done here, but Update still
        // calls castSkill once before it first checks onDone, so the gauge is charged and the
        // fade-out is started before the 1.5 second wait.
        if(defensiveSkill.SkillType != SkillTypes.UltimateDefense)
        {
            onDone = true;
        }
    }

    /// <summary>
    /// Loads the skill prefab from Resources under Battle/LimitBreak/, using PrefabName or, when
    /// that is empty, IdSkill; nothing is created when the skill name is empty or "None".
    /// </summary>
    void initSkillCharacter()
    {
        MainCharacter mainChar = (attacker.Character as MainCharacter);
        if (!string.IsNullOrEmpty(mainChar.BattleOffensiveSkill.GetName()) && mainChar.BattleOffensiveSkill.GetName() != "None")
        {
            GameObject anim = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Battle/LimitBreak/" + (defensiveSkill.PrefabName != string.Empty ? defensiveSkill.PrefabName : defensiveSkill.IdSkill)));
            anim.name = "LimitBreak";

            skillController = anim.GetComponent<BattlerSkillController>();
            skillController.init(defensiveSkill);

            // Detaches the fader's grandparent from the hierarchy; onFadeComplete puts it back
            // under Battle.Instance.
            fader.transform.parent.parent = null;
        }
    }

    /// <summary>
    /// The body runs only on the first call, because onExecuted stays set; the gauge changes by
    /// minus Cost, so a Cost of 100 lowers it by 100.
    /// </summary>
    void castSkill()
    {
        if (!onExecuted)
        {
            attacker.ChangeGauge(-defensiveSkill.Cost);
            onExecuted = true;
            List<GameObject> fx = new List<GameObject>();
            bool sent = false;
            for (int i = 0; i < targets.Count; i++)
            {
                Battler target = targets[i];
                // Only the first living target subscribes StartSkill and starts the fade, so the
                // skill plays once however many targets are alive.
                if (target.BattlerState != BattlerState.Dead)
                {
                    if (targets.Count > 0 && !sent)
                    {
                        sent = true;
                        fader.OnFadeOut += StartSkill;
                        fader.FadeSpeed = 0.1f;
                        fader.EndScene();
                    }
                }
            }

            // With no living target, no fade is started, so the action is finished here instead of
            // waiting for OnDoneSkill.
            if (targets.TrueForAll(x => x.BattlerState == BattlerState.Dead))
            {
                onDone = true;
            }
        }
    }

    private void StartSkill()
    {
        // Unsubscribing first stops later fade-outs of the shared fader from starting the skill
        // again.
        fader.OnFadeOut -= StartSkill;

        initSkillCharacter();
        // OnDoneSkill from the attacker's state controller ends the skill and leads to
        // onFadeComplete.
        attacker.StateController.OnDoneSkill += HandleOnSkillDone;
        _CameraAnim.onSkill = true;
        if (dofTrans != null)
        {
            // Pins the depth-of-field target to the attacker's Bip001 child at zero offset.
            dofTrans.SetParent(attacker.transform.FindChild("Bip001").transform);
            dofTrans.transform.localPosition = new Vector3(0, 0, 0);
        }
        _SkillCamera.gameObject.SetActive(true);
        _CameraAnim.Activate(false);
        attacker.gameObject.SetLayer(LayerMask.NameToLayer("LimitBreak"));

        skillController.PlayCameraAnimation(attacker, targets);
    }

    private void HandleOnTimeHit()
    {
        attacker.ActionBar.ShowActionBar(command.commandData.CommandName, 2f);
    }

    /// <summary>
    /// Unsubscribes before finishing, so a later OnDoneSkill from the same attacker does not run
    /// the cleanup twice.
    /// </summary>
    private void HandleOnSkillDone()
    {
        attacker.StateController.OnDoneSkill -= HandleOnSkillDone;
        onFadeComplete();
    }

    /// <summary>
    /// Reverses StartSkill's setup: the fader's parent, the attacker's parent and its position on
    /// MyPlane, the layer, the stance animation, the skill camera and the depth of field.
    /// </summary>
    private void onFadeComplete()
    {
        bool isDone = false;
        fader.transform.parent.SetParent(Battle.Instance.transform);
        attacker.transform.SetParent(Battle.Instance.Controller.transform);
        attacker.transform.position = attacker.MyPlane.transform.position;
        attacker.gameObject.SetLayer(LayerMask.NameToLayer("Default"));
        attacker.Anim.Play("BATTLESTANCE");

        _SkillCamera.transform.SetParent(_CameraAnim.camTrans);
        _SkillCamera.gameObject.SetActive(false);
        _CameraAnim.onSkill = false;
        _CameraAnim.Activate(true);
        _CameraAnim.resetDOF();
        // Buff sends and heal particles happen between IsOnSkill(true) and IsOnSkill(false); dead
        // targets are skipped and get neither.
        ItemController._Instance.IsOnSkill(true);

        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].BattlerState == BattlerState.Dead)
                continue;

            // A fresh list per target holds every BuffEffect of the skill, so two BuffsChance
            // entries give each living target both buffs; the Chance values are not read here.
            List<Buff> buffs = new List<Buff>();
            for (int j = 0; j < defensiveSkill.BuffsChance.Count; j++)
            {
                buffs.Add(defensiveSkill.BuffsChance[j].BuffEffect);
            }
            ItemController._Instance.SendTargetBuffDebuff(targets[i], buffs);

            PoolingHeal(targets[i]);
        }
        ItemController._Instance.IsOnSkill(false);

        for (int index = 0; attacker.WeaponFX.Count > 0 && index < attacker.WeaponFX.Count; index++)
        {
            attacker.WeaponFX[index].DeactiveParticle();
        }
        // Destroying the prefab ends this use of skillController; onDone then lets Update finish,
        // and StartScene fades the screen back in.
        UnityEngine.Object.Destroy(skillController.gameObject);
        onDone = true;

        fader.StartScene();
    }

    /// <summary>
    /// Takes a heal_LV1 particle from the battle pool and plays it with the particle object itself
    /// as source and the target as destination.
    /// </summary>
    private void PoolingHeal(Battler targetting)
    {
        GameObject GetParticle = BattlePoolingSystem.Instance.InstantiateAPS("heal_LV1");
        BattleParticle particleHeal = GetParticle.GetComponent<BattleParticle>();
        particleHeal.Initiate(GetParticle, targetting.gameObject, null);
    }

    /// <summary>
    /// Polls every frame while onUpdate holds; once onDone is set, it waits 1.5 seconds of scaled
    /// time and calls sendDoneAct(true).
    /// </summary>
    public override IEnumerator Update()
    {
        while (onUpdate)
        {
            castSkill();

            if (onDone)
            {
                yield return new WaitForSeconds(1.5f);
                sendDoneAct(true);
            }
            yield return null;
        }
    }
}
