/*
 * Button handlers for the quest panel: two switch PauseUIController to the quest log or main menu
 * state, and one gives focus to the main objective button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelQuestChildren : MonoBehaviour
{
	// panel scrollbar quest
	public GameObject PanelQuestList;
	// main objective button 
	public Button MainObjectiveBtn;

	public void GoToQuestLog()
	{
		PauseUIController.Instance.ChangeState (PauseUIController.PauseUIControllerState.QuestLog);
	}

	public void GoToMain()
	{
		PauseUIController.Instance.ChangeState (PauseUIController.PauseUIControllerState.MainMenu);
	}

	public void FirstFocusModule()
	{
		MainObjectiveBtn.Select ();
	}


}
