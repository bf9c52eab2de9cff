using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tabbed character pages of the pause menu (status, commands, magic presets, equipment):
/// shows the page of the chosen tab, hides the others and marks the tab button.
/// </summary>
public class TabPanelController : MonoBehaviour
{
	public enum PanelType
	{
		Status,
		Command,
		MagicPreset,
		Equipment
	}

	public static TabPanelController instance;

	public GameObject panelStatus;
	public GameObject panelCommand;
	public GameObject panelMagicPreset;
	public GameObject panelEquipment;

	/// <summary>
	/// Tab images in PanelType order; the shown tab takes SelectedColor.
	/// </summary>
	public Image[] TabImages;
	public Color SelectedColor = Color.white;
	public Color DeselectedColor = Color.gray;

	private PanelType _CurrentPanel = PanelType.Status;

	public PanelType CurrentPanel
	{
		get { return _CurrentPanel; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void ShowPanel(PanelType type)
	{
		_CurrentPanel = type;

		SetPanelActive(panelStatus, type == PanelType.Status);
		SetPanelActive(panelCommand, type == PanelType.Command);
		SetPanelActive(panelMagicPreset, type == PanelType.MagicPreset);
		SetPanelActive(panelEquipment, type == PanelType.Equipment);

		if (TabImages != null)
		{
			for (int i = 0; i < TabImages.Length; i++)
			{
				if (TabImages[i])
				{
					TabImages[i].color = i == (int)type ? SelectedColor : DeselectedColor;
				}
			}
		}
	}

	void SetPanelActive(GameObject panel, bool active)
	{
		if (panel && panel.activeSelf != active)
		{
			panel.SetActive(active);
		}
	}
}
