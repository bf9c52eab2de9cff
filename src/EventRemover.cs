/*
 * Gives empty, overridable handlers for attack and sound events, so subclasses override only the
 * ones they need.
 */
using UnityEngine;

public class EventRemover : MonoBehaviour {

    public virtual void OnStartAttackEvent()
    {

    }
    public virtual void PlayBattleSFX()
    {

    }

    public virtual void DoneAttackEvent()
    {
        
    }

    public virtual void OnLastAttackEvent()
    {

    }
}
