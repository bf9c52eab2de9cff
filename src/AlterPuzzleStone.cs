/*
 * A touchable puzzle stone. While an Interaction-tagged collider is inside its trigger, it listens
 * for Interact and shows a dialogue mark. On interaction, if no world fact carries its StoneId, it
 * records a fact whose value is the current Progress count, appends itself to the controller's
 * Progress, refreshes its indicator and turns its trigger off. On enable, the trigger starts off
 * if the stone is already in Progress.
 */
using UnityEngine;

public class AlterPuzzleStone : MonoBehaviour
{
	public int PuzzleIndex;
	public string StoneId;
	public AlterPuzzleIndicator Indicator;
	
	void OnTriggerEnter(Collider C)
	{
		if (C.tag == "Interaction") {
            // The HasListener check keeps repeated enters from registering Interact twice.
            if (!EventManager.Instance.HasListener<Interact> (Interact)) {
                EventManager.Instance.AddListener<Interact> (Interact);
            }

            PopUpUI.CallDialogueMarkPopUp(C.GetComponent<DialogueHelperReference>().helper, true, true);
        }
	}
	
	void OnEnable()
	{
		if(AlterPuzzleController.Instance.PointExist(PuzzleIndex, false, StoneId)){
			EnableTrigger(false);
		}else{
			EnableTrigger(true);
		}
	}
	
	void OnDisable(){
		if (EventManager.Instance) {
			EventManager.Instance.RemoveListener<Interact> (Interact);
        } else {
			Debug.LogError ("Event manager tidak ada");
		}
		PopUpUI.CallDialogueMarkPopUp (null, false, false);
	}
	
	void OnTriggerExit(Collider C)
	{
		if (C.tag == "Interaction") {
			EventManager.Instance.RemoveListener<Interact> (Interact);
			PopUpUI.CallDialogueMarkPopUp (null, false, false);
		}
	}

    void Interact(Interact e)
    {
		Fact fact = FindFact();
		
		if(fact == null){
			
			// The Progress count before adding is this stone's zero-based position, which
			// LoadProgress later reads back from the fact value.
			int order = AlterPuzzleController.Instance.GetProgressCount(PuzzleIndex);
			
			if(AddFact(fact, order)){
				EnableTrigger(false);
			}
		}
	}
	
	void EnableTrigger(bool enable){
		if(!enable){
			EventManager.Instance.RemoveListener<Interact>(Interact);
			PopUpUI.CallDialogueMarkPopUp(null, false, false);
		}
		GetComponent<BoxCollider>().enabled = enable;
	}
	
	Fact FindFact(){
		Fact fact = PartyManager.Instance.WorldInfo.LatestFacts.Find(x => x.Name == StoneId);
		
		return fact;
	}
	
	bool AddFact(Fact fact, double value){
		if(fact == null){
			PartyManager.Instance.WorldInfo.NewFact(StoneId, value);
			AlterPuzzleController.Instance.AddOrder(PuzzleIndex, StoneId);
			if(Indicator != null){
				Indicator.SetIndicator();
			}
			return true;
		}
		return false;
	}
}
