using System.Collections.Generic;
using UnityEngine;
using Flux;

namespace Calberix.battle
{
    /// <summary>
    /// Sits on the root of an ultimate skill's cinematic prefab (Battle/LimitBreak/ for the party,
    /// Battle/SkillBoss/ for enemies). It stages the cinematic: the skill camera hangs under the
    /// prefab's camera Animator, the caster stands at CasterPos and the targets at
    /// TargetPositions, and the prefab's Flux sequence plays; the sequence's last event reports
    /// the skill done to the caster's BattlerStateController (LimitBreakDone).
    /// </summary>
    public class BattlerSkillController : MonoBehaviour
    {
        /// <summary>The Animator that moves the skill camera through the cinematic.</summary>
        public Animator Anim;
        public Transform CasterPos;
        public Transform[] TargetPositions = new Transform[0];

        protected Transform _CameraTrans;
        protected Camera _camera;
        protected OffensiveBattleSkill _Skill;

        public OffensiveBattleSkill Skill { get { return _Skill; } }

        public void init(OffensiveBattleSkill skill)
        {
            _Skill = skill;
            if (Anim == null)
            {
                Anim = GetComponentInChildren<Animator>();
            }
            if (CasterPos == null)
            {
                CasterPos = transform;
            }
            BattleCameraController cam = Battle.Instance.BattleCameraController;
            _CameraTrans = cam.SkillCamera;
            _camera = _CameraTrans.GetComponent<Camera>();
        }

        /// <summary>
        /// Moves the skill camera, the caster and the targets into the cinematic and starts it.
        /// </summary>
        public void PlayCameraAnimation(Battler battler, List<Battler> targets)
        {
            _CameraTrans.SetParent(Anim != null ? Anim.transform : transform);
            _CameraTrans.localPosition = Vector3.zero;
            _CameraTrans.localRotation = Quaternion.identity;

            battler.transform.SetParent(CasterPos);
            battler.transform.localPosition = Vector3.zero;
            battler.transform.localRotation = Quaternion.identity;

            SetCameraAnimation(battler, targets);
            PlayFlux();
        }

        /// <summary>
        /// Puts each living target on the next target slot, in order; targets beyond the slots
        /// stay where they are.
        /// </summary>
        protected virtual void SetCameraAnimation(Battler battler, List<Battler> targets)
        {
            int slot = 0;
            for (int i = 0; i < targets.Count && slot < TargetPositions.Length; i++)
            {
                if (targets[i].BattlerState == BattlerState.Dead || targets[i] == battler)
                {
                    continue;
                }
                targets[i].transform.SetParent(TargetPositions[slot]);
                targets[i].transform.localPosition = Vector3.zero;
                targets[i].transform.localRotation = Quaternion.identity;
                slot++;
            }
        }

        /// <summary>
        /// Plays the cinematic's Flux sequence from its start.
        /// </summary>
        protected void PlayFlux()
        {
            FSequence sequence = GetComponentInChildren<FSequence>();
            if (sequence != null)
            {
                sequence.Play();
            }
        }

        /// <summary>
        /// Moves the battler, with everything under it, to the named layer (the skill camera
        /// renders only the LimitBreak layer).
        /// </summary>
        public virtual void ChangeLayer(Battler trans, string layerName)
        {
            Transform[] transList = trans.GetComponentsInChildren<Transform>();
            for (int i = 0, n = transList.Length; i < n; i++)
            {
                transList[i].gameObject.layer = LayerMask.NameToLayer(layerName);
            }
        }
    }
}
