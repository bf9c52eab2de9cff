/*
 * Stages a scripted skill. The camera goes under the skill animator, the caster into the caster
 * slot and Eris into the second target slot, then the flux plays. Layer changes apply to an
 * AzgarothKaelBattler or, for any other battler, to Eris.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.battle
{
    public class SkillAzagorthFinalController : BattlerSkillController
    {
		public void PlayCameraAnimation(Battler battler, List<Battler> targets) {
             _CameraTrans.transform.position = new Vector3(0,0,0);
            // SetParent keeps world position, so the camera stays at the world origin rather than
            // the animator's.
            _CameraTrans.SetParent(Anim.transform);
            _camera.fieldOfView = 35;

            battler.transform.SetParent(CasterPos);
            battler.transform.localPosition = new Vector3(0,0,0);
            
            Battler eris = (Battle.Instance.Controller as BattleControllerAzgaroth).ErisBattler;
            eris.transform.SetParent(TargetPositions[1]);
            eris.transform.localPosition = new Vector3(0, 0, 0);
            // Moves Eris along her local z by the slot-to-hit-area z gap, so her hit area rather
            // than her pivot lines up with the slot.
            eris.transform.Translate(0f, 0f, TargetPositions[1].position.z - eris.BattleHelper.HitArea.position.z, Space.Self);

            PlayFlux();
        }

        protected override void SetCameraAnimation(Battler battler, List<Battler> targets)
        {
        }

        public override void ChangeLayer(Battler trans, string layerName)
        {
            // Any non-AzgarothKaelBattler is replaced by Eris.
            if (!(trans is AzgarothKaelBattler))
                trans = (Battle.Instance.Controller as BattleControllerAzgaroth).ErisBattler;
            Transform[] transList = trans.GetComponentsInChildren<Transform>();
            for (int i = 0, n = transList.Length; i < n; i++)
            {
                transList[i].gameObject.layer = LayerMask.NameToLayer(layerName);
            }
        }
	}
}
