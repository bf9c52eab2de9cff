/*
 * One stone of a MountainPassPuzzle. While the interaction collider is inside and this stone is
 * not yet in the puzzle's progress, it listens for the Interact event and shows the dialogue mark
 * popup; leaving removes both. Interacting lights the stone's first child and its particles and
 * reports the stone ID to the puzzle.
 */
using UnityEngine;

public class MountainPassStone : MonoBehaviour {

	[SerializeField] MountainPassPuzzle MountainPassPuzzle;
	public string StoneId;

	ParticleSystem particle;
	void Awake()
	{
		particle = GetComponentInChildren<ParticleSystem>();
	}

	void OnTriggerEnter(Collider C)
	{
		if(!MountainPassPuzzle.isPointExist(StoneId))
		{
			if(C.tag == "Interaction")
			{
				// The HasListener check stops repeated enters from subscribing twice.
				if(!EventManager.Instance.HasListener<Interact>(Interact))
					EventManager.Instance.AddListener<Interact>(Interact);

				PopUpUI.CallDialogueMarkPopUp(C.GetComponent<DialogueHelperReference>().helper,true, true);
			}
		}
	}
	void OnTriggerExit(Collider C)
	{
		if(C.tag == "Interaction")
		{
			// The popup is hidden only if this stone had subscribed.
			if(EventManager.Instance.HasListener<Interact>(Interact))
			{
				EventManager.Instance.RemoveListener<Interact>(Interact);

				PopUpUI.CallDialogueMarkPopUp(null,false, false);
			}
		}
	}
	void OnEnable()
	{
		// Restores the lit state from the puzzle's progress each time the stone is enabled.
		if(MountainPassPuzzle.isPointExist(StoneId)){
			SetChild(true);
		}
		else 
			SetChild(false);
	}
	void OnDisable()
	{
		if(EventManager.Instance)
			EventManager.Instance.RemoveListener<Interact>(Interact);
		else
			Debug.LogError("Event manager tidak ada");
		PopUpUI.CallDialogueMarkPopUp(null,false, false);
	}
	public void Interact(Interact e)
	{
		SetChild(true);
		MountainPassPuzzle.AddProgress(StoneId);
	}
	public void SetChild(bool enable)
	{
		// Expects child 0 to be the lit visual and a ParticleSystem to be present among the
		// children.
		transform.GetChild(0).gameObject.SetActive(enable);
		if(enable)
			particle.Play ();
	}
}
