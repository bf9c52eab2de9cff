/*
 * Starts an encounter when the party leader physically collides with this monster. It checks that
 * battles are allowed, that something is subscribed to OnTrigger, that NeedActivate is off, and
 * that the player controller is Normal. It records the contact point and last position, then fires
 * OnTrigger. StartAI, StopAI and RestartAI switch the EncounterBehavior found under this object on
 * and off.
 */
using UnityEngine;

public class MonsterTrigger : WorldTrigger
{
    public Vector3 CollisionPoint;

    public string monsterArea;

    private void OnTriggerEnter(Collider coll)
    {
    }



    /// <summary>
    /// A solid collision is used here, and OnTriggerEnter has an empty body, so overlapping this
    /// trigger has no effect.
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        if (AreaController.Instance != null && !AreaController.Instance.DisableBattle)
        {            
            if (coll.gameObject.tag == "PartyLeader" && OnTrigger != null)
            {
                this._ObjectOnTrigger = coll.gameObject;
                PlayerController pc = _ObjectOnTrigger.GetComponent<PlayerController>();
                // Requiring the Normal controller state keeps collisions during cutscenes or
                // sequences from starting a battle.
                if (!this.NeedActivate && pc.ControllerState == PlayerController.PlayerControllerState.Normal)
                {
                    // The first contact point is stored for OnTrigger handlers to read.
                    this.CollisionPoint = coll.contacts[0].point;
                    // The last position is broadcast before OnTrigger, so it is recorded before
                    // any handler changes scene.
                    EventManager.Instance.TriggerEvent(new LastPositionCheckEvent(this._ObjectOnTrigger.transform.position, 
                        this._ObjectOnTrigger.transform.eulerAngles));
                    this.OnTrigger(this, this._ObjectOnTrigger);
                }
            }
        }
    }

    public void StartAI()
    {
        // Nothing happens when this object is inactive, so an inactive monster's behaviour keeps
        // its previous IsActive state.
        if (gameObject.activeSelf)
        {
            EncounterBehavior eb = CalberixUtility.GetComponentInChildren<EncounterBehavior>(gameObject);
            eb.IsActive = true;
        }
    }

    public void StopAI()
    {
        if (gameObject.activeSelf)
        {
            EncounterBehavior eb = CalberixUtility.GetComponentInChildren<EncounterBehavior>(gameObject);
            eb.IsActive = false;
        }
    }

    public void RestartAI()
    {
        foreach (Transform t in this.transform)
        {
            EncounterBehavior eb = CalberixUtility.GetComponentInChildren<EncounterBehavior>(gameObject);
            if (eb != null)
            {
                // Init runs before IsActive is set, so the behaviour restarts from a fresh state,
                // and a missing component is skipped.
                eb.Init();
                eb.IsActive = true;
            }
        }
    }
}
