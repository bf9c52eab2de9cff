/*
 * Announces this game object to EventManager under RegisterName: an assign event on Start and on
 * each later enable, and a remove event on destroy. FirstRegister keeps OnEnable, which Unity runs
 * before Start, from registering the first time.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegObjDialogue : MonoBehaviour 
{
    public string RegisterName;

    bool FirstRegister = true;

	// Use this for initialization
	void Start () 
    {
        RegisterThisObject();
	}

    void OnEnable()
    {
        if (!FirstRegister)
            ReRegister();
    }

    void OnDestroy()
    {
        List<TalkingObject> list = new List<TalkingObject>();
        list.Add(new TalkingObject(RegisterName, this.gameObject));
        if(EventManager.Instance)
            EventManager.Instance.TriggerEvent(new RemoveObjectsDialogueEvent(list));
    }

    void RegisterThisObject()
    {
        List<TalkingObject> list = new List<TalkingObject>();
        list.Add(new TalkingObject(RegisterName, this.gameObject));
        if (EventManager.Instance)
            EventManager.Instance.TriggerEvent(new AssignObjectsDialogueEvent(list));
        // Set even when no EventManager exists, so a later enable still retries the registration.
        FirstRegister = false;
    }

    public void ReRegister()
    {
        RegisterThisObject();
    }
}
