using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NavigationButtonData : MonoBehaviour
{
	public Navigation LastNavigation
	{
		get { return _LastNavigation; }
	}

	public Navigation CurrNavigation
	{
		get { return _CurrNavigation; }
	}

	private UnityEngine.UI.Navigation _LastNavigation;
	private UnityEngine.UI.Navigation _CurrNavigation;

	private Button _LinkedButton;

	public bool RefreshNavOnAction = false;

	void Start()
	{
		_LinkedButton = this.GetComponent<Button>();
		// Captured in Start, so ChangeToNone before Start will find _LinkedButton null.
		_CurrNavigation = _LinkedButton.navigation;
	}

	/// <summary>
	/// Set this group to none navigation, so user cannot go from this button group to this button
	/// </summary>
	public void ChangeToNone()
	{
		ChangeToNone(_LinkedButton);
	}

	/// <summary>
	/// Changing navigation of certain button will change the entire AreaTag navigation to none even if no navigation applied to both so need to use RefreshNavOnAction
	/// </summary>
	/// <param name="targetButton"></param>
	public void ChangeToNone(Button targetButton)
	{
		// Re-reads the button's navigation in case it changed since Start; otherwise the Start
		// copy is what gets saved.
		if (RefreshNavOnAction)
		{
			_CurrNavigation = _LinkedButton.navigation;
		}

		// Always saves this button's navigation, even when targetButton is another button.
		_LastNavigation = _CurrNavigation;
		Navigation newNav;
		newNav = targetButton.navigation;
		newNav = targetButton.navigation;
		newNav.mode = Navigation.Mode.None;
		targetButton.navigation = newNav;
	}

	public void ChangeToLastNavigation()
	{
		// Swaps saved and current, so calling this twice goes back to None.
		var tempCurr = _CurrNavigation;
		_CurrNavigation = _LastNavigation;
		_LastNavigation = tempCurr;

		//Swap
		_LinkedButton.navigation = _CurrNavigation;
	}
}
