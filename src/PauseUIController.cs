using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Calberix.core;
using Calberix.GameSettings;

/// <summary>
/// The in-game menu. It keeps the menu's shared choices (the selected member, the inspected
/// inventory item, the active and reserve members) and switches between the menu's states: each
/// state shows its own panels and hides those of the others. The tabbed character pages go through
/// the TabPanelController.
/// </summary>
public class PauseUIController : MonoBehaviour
{
	public enum PauseUIControllerState
	{
		MainMenu,
		Status,
		Command,
		MagicPreset,
		MagicRename,
		MagicTweaker,
		Equipment,
		Inventory,
		BattleFormation,
		QuestLog
	}

	/// <summary>
	/// The panels one state shows, and what runs as the state is entered (a panel's first focus,
	/// for instance).
	/// </summary>
	[Serializable]
	public class StatePanels
	{
		public PauseUIControllerState State;
		public GameObject[] Panels;
		public UnityEvent OnEnterState;
	}

	public List<StatePanels> States = new List<StatePanels>();
	public TabPanelController TabPanel;

	public GameObject PanelMainMenu;
	public GameObject PanelInventory;
	public GameObject PanelAssignMgcSkill;

	public Button InventoryButton;
	public Button CharacterButton;
	public Button AssignButton;
	/// <summary>
	/// Focused when the menu opens.
	/// </summary>
	public Selectable FirstSelected;

	[NonSerialized]
	public Item currInventoryItem;

	/// <summary>
	/// True until the menu has been shown once: the first showing only lets the panels set
	/// themselves up.
	/// </summary>
	[NonSerialized]
	public bool isFirstTimeLaunch = true;

	private List<string> _ActiveMembers = new List<string>();
	private List<string> _ReserveMembers = new List<string>();
	private Dictionary<string, string> _AvailableCharName = new Dictionary<string, string>();

	private PauseUIControllerState _PauseUIState = PauseUIControllerState.MainMenu;
	private string _SelectedCharId = string.Empty;
	private GameObject _LastMainMenuSelection;
	private int _OpenedFrame;
	private GameObject _FocusBefore;

	private static PauseUIController s_Instance;

	/// <summary>
	/// The menu of the loaded scene, kept while the menu is hidden; null without one.
	/// </summary>
	public static PauseUIController Instance
	{
		get { return s_Instance; }
	}

	public PauseUIControllerState PauseUIState
	{
		get { return _PauseUIState; }
	}

	/// <summary>
	/// The member the menu's pages show. A new choice is told to the pages through
	/// ChangeUICharSelectedID.
	/// </summary>
	public string selectedCharId
	{
		get { return _SelectedCharId; }
		set
		{
			if (_SelectedCharId == value)
			{
				return;
			}
			_SelectedCharId = value;
			EventManager.Instance.TriggerEvent(new ChangeUICharSelectedID(value));
		}
	}

	/// <summary>
	/// Party members placed in the battle formation, back row first.
	/// </summary>
	public List<string> ActiveMembers
	{
		get { return _ActiveMembers; }
	}

	/// <summary>
	/// Party members not placed in the battle formation, in party order.
	/// </summary>
	public List<string> ReserveMembers
	{
		get { return _ReserveMembers; }
	}

	/// <summary>
	/// Name of every party member, by ID.
	/// </summary>
	public Dictionary<string, string> AvailableCharName
	{
		get { return _AvailableCharName; }
	}

	void Awake()
	{
		s_Instance = this;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	void OnEnable()
	{
		_OpenedFrame = Time.frameCount;
		_FocusBefore = null;
		RefreshActiveReserveMembers();

		if (!_ActiveMembers.Contains(_SelectedCharId) && !_ReserveMembers.Contains(_SelectedCharId))
		{
			_SelectedCharId = _ActiveMembers.Count > 0 ? _ActiveMembers[0] : _ReserveMembers.Count > 0 ? _ReserveMembers[0] : string.Empty;
		}

		// The first showing leaves every panel as the scene has it, so each sets itself up once.
		if (isFirstTimeLaunch)
		{
			return;
		}

		_LastMainMenuSelection = null;
		ShowState(PauseUIControllerState.MainMenu);
		if (FirstSelected)
		{
			FirstSelected.Select();
		}
	}

	void OnDisable()
	{
		isFirstTimeLaunch = false;
	}

	void Update()
	{
		// Cancel or Menu on the main menu closes the menu, unless a pop-up holds the focus or the
		// press is the one that opened the menu. Cancel on a main menu control that handles cancel
		// itself (a member list going back to its button) is left to that control.
		if (_PauseUIState != PauseUIControllerState.MainMenu || Time.frameCount == _OpenedFrame)
		{
			return;
		}

		bool cancel = GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Cancel");
		bool menu = GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Menu");
		if (!cancel && !menu)
		{
			return;
		}

		// Both the focus now and the one the press was made on count: a control that handles
		// cancel may already have moved the focus this frame.
		GameObject focus = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
		if (IsMainMenuFocus(focus, cancel && !menu) && IsMainMenuFocus(_FocusBefore, cancel && !menu))
		{
			CloseMenu();
		}
	}

	bool IsMainMenuFocus(GameObject focus, bool withoutCancelHandler)
	{
		if (focus == null)
		{
			return true;
		}
		if (PanelMainMenu != null && !focus.transform.IsChildOf(PanelMainMenu.transform))
		{
			return false;
		}
		return !withoutCancelHandler || focus.GetComponent<ICancelHandler>() == null;
	}

	void LateUpdate()
	{
		_FocusBefore = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
	}

	public void CloseMenu()
	{
		EventManager.Instance.TriggerEvent(new MenuInGameEvent(false));
	}

	/// <summary>
	/// Shows the panels of the state and hides the others. Going back to the main menu gives the
	/// focus back to the main menu button that was left.
	/// </summary>
	public void ChangeState(PauseUIControllerState state)
	{
		if (state == _PauseUIState)
		{
			return;
		}

		if (_PauseUIState == PauseUIControllerState.MainMenu && EventSystem.current)
		{
			_LastMainMenuSelection = EventSystem.current.currentSelectedGameObject;
		}

		StatePanels entered = ShowState(state);

		if (state == PauseUIControllerState.MainMenu && _LastMainMenuSelection && _LastMainMenuSelection.activeInHierarchy)
		{
			EventSystem.current.SetSelectedGameObject(_LastMainMenuSelection);
		}

		if (entered != null && entered.OnEnterState != null)
		{
			entered.OnEnterState.Invoke();
		}
	}

	StatePanels ShowState(PauseUIControllerState state)
	{
		_PauseUIState = state;

		StatePanels entered = States.Find(x => x.State == state);
		List<GameObject> shown = new List<GameObject>();
		if (entered != null && entered.Panels != null)
		{
			shown.AddRange(entered.Panels);
		}

		foreach (StatePanels other in States)
		{
			if (other == entered || other.Panels == null)
			{
				continue;
			}
			foreach (GameObject panel in other.Panels)
			{
				if (panel && !shown.Contains(panel))
				{
					panel.SetActive(false);
				}
			}
		}

		foreach (GameObject panel in shown)
		{
			if (panel)
			{
				panel.SetActive(true);
			}
		}

		if (TabPanel)
		{
			TabPanelController.PanelType tab;
			bool isTabState = GetTab(state, out tab);
			TabPanel.gameObject.SetActive(isTabState);
			if (isTabState)
			{
				TabPanel.ShowPanel(tab);
			}
		}

		return entered;
	}

	/// <summary>
	/// The tab page a state is shown on; false for the states outside the tabbed pages.
	/// </summary>
	static bool GetTab(PauseUIControllerState state, out TabPanelController.PanelType tab)
	{
		switch (state)
		{
			case PauseUIControllerState.Status:
				tab = TabPanelController.PanelType.Status;
				return true;
			case PauseUIControllerState.Command:
				tab = TabPanelController.PanelType.Command;
				return true;
			case PauseUIControllerState.MagicPreset:
			case PauseUIControllerState.MagicRename:
			case PauseUIControllerState.MagicTweaker:
				tab = TabPanelController.PanelType.MagicPreset;
				return true;
			case PauseUIControllerState.Equipment:
				tab = TabPanelController.PanelType.Equipment;
				return true;
			default:
				tab = TabPanelController.PanelType.Status;
				return false;
		}
	}

	/// <summary>
	/// Reads the members again from the party: those in the battle formation are active (back row
	/// first, then by column), the rest are reserve.
	/// </summary>
	public void RefreshActiveReserveMembers()
	{
		_ActiveMembers.Clear();
		_ReserveMembers.Clear();
		_AvailableCharName.Clear();

		PartyManager party = PartyManager.Instance;
		if (party == null || party.CharacterParty == null)
		{
			return;
		}

		if (party.BattleFormations != null)
		{
			List<BattleFormation> placed = new List<BattleFormation>(party.BattleFormations.Formations);
			placed.Sort((a, b) => a.Position.y != b.Position.y ? b.Position.y.CompareTo(a.Position.y) : a.Position.x.CompareTo(b.Position.x));
			foreach (BattleFormation formation in placed)
			{
				if (formation.Character != null && party.CharacterParty.Exists(x => x._ID == formation.Character._ID) && !_ActiveMembers.Contains(formation.Character._ID))
				{
					_ActiveMembers.Add(formation.Character._ID);
				}
			}
		}

		foreach (MainCharacter character in party.CharacterParty)
		{
			if (!_ActiveMembers.Contains(character._ID))
			{
				_ReserveMembers.Add(character._ID);
			}
			_AvailableCharName[character._ID] = character.GetName();
		}
	}
}
