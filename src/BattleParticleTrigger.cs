/*
 * Relays an attack type string to listeners: "normal" raises OnStartNormalAttack and "combo"
 * raises OnStartComboAttack. Any other string, or a delegate with no subscribers, does nothing.
 */
using UnityEngine;

public class BattleParticleTrigger : MonoBehaviour
{
    public delegate void StartAttack();
    public StartAttack OnStartNormalAttack;
    public StartAttack OnStartComboAttack;

    void OnStartAttackEvent(string type)
    {
        if (CalberixUtility.CompareString(type, "normal") && OnStartNormalAttack != null)
        {
            OnStartNormalAttack();
        }
        else if (CalberixUtility.CompareString(type, "combo") && OnStartComboAttack != null)
        {
            OnStartComboAttack();
        }
    }
}
