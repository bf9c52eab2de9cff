using UnityEngine;
using UnityEngine.EventSystems;
using Calberix.core;

/// <summary>
/// A command slot button of the inventory's member panels (its slot is the one its CommandButtonSet
/// shows). Focusing it makes it the slot being arranged; it puts the chosen item into the slot,
/// and swaps two slots of the member: the first SwapCommand picks the slot, the second one (on the
/// other slot) swaps them.
/// </summary>
[RequireComponent(typeof(CommandButtonSet))]
public class AssignCommandMagicItemToChar : MonoBehaviour, ISelectHandler
{
	public WwiseManager.UIFX ForbiddenSound;

	/// <summary>
	/// The slot picked by a first SwapCommand, waiting for the second.
	/// </summary>
	private static AssignCommandMagicItemToChar s_SwapFrom;

	public CommandPos panelPosition
	{
		get { return GetComponent<CommandButtonSet>().panelPosition; }
	}

	public CommandPos slotPosition
	{
		get { return GetComponent<CommandButtonSet>().slotPosition; }
	}

	/// <summary>
	/// The slot's command value for the selected member; for an item command, the index of the
	/// member's item slot.
	/// </summary>
	public int valueId
	{
		get
		{
			MainCharacter character = SelectedCharacter();
			CommandData command = character != null ? character.GetCommand(panelPosition, slotPosition) : null;
			return command != null ? command.CommandValue : -1;
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
		if (PanelInventoryController.Instance)
		{
			PanelInventoryController.Instance.AssignCommandToArrange = this;
		}
	}

	/// <summary>
	/// Makes the slot an item command holding the chosen consumable, then goes back to the
	/// inventory list. The item leaves any other slot of the member that held it. The slot keeps
	/// its item slot when it was already an item command, else takes the first item slot no item
	/// command uses; with none free, or an item that is not a consumable, nothing changes.
	/// </summary>
	public void AssignCommand()
	{
		PanelInventoryController inventory = PanelInventoryController.Instance;
		MainCharacter character = SelectedCharacter();
		Item item = inventory.AssignedItem != null ? inventory.AssignedItem : inventory.CurrentItem;
		CommandData command = character != null ? character.GetCommand(panelPosition, slotPosition) : null;

		int itemIndex = command != null && item != null && item.ItemType == Item.Type.Consumable ? FreeItemIndex(character, command) : -1;
		if (itemIndex < 0)
		{
			WwiseManager.Instance.PlaySFX(ForbiddenSound);
			return;
		}

		foreach (CommandData other in character.CommandPresets)
		{
			if (other != command && other.CommandType == (int)CommandTypes.Item && other.CommandValue >= 0 && other.CommandValue < character.Items.Count)
			{
				ItemSlot held = character.Items[other.CommandValue];
				if (held != null && held.ItemMaster != null && held.ItemMaster._ID == item._ID)
				{
					character.ReturnItem(other.CommandValue);
				}
			}
		}

		character.AddItems(item, itemIndex);
		character.SetCommand(panelPosition, slotPosition, CommandTypes.Item, itemIndex);

		GetComponent<CommandButtonSet>().SetCommand();
		EventManager.Instance.TriggerEvent(new AssignNewCommandEvent(character._ID));

		inventory.PanelActionOption.SetActive(false);
		inventory.ActionBlocker.SetActive(false);
		inventory.InventoryBlocker.SetActive(false);
		inventory.MemberBlocker.SetActive(true);
		inventory.DisableShownMembersBtn();
		inventory.BackToInventoryList();
	}

	/// <summary>
	/// The first call picks this slot; the next call, on another slot, swaps the two slots'
	/// commands. Calling it again on the picked slot drops the pick.
	/// </summary>
	public void SwapCommand()
	{
		if (s_SwapFrom == null)
		{
			s_SwapFrom = this;
			return;
		}

		AssignCommandMagicItemToChar from = s_SwapFrom;
		s_SwapFrom = null;
		if (from == this)
		{
			return;
		}

		MainCharacter character = SelectedCharacter();
		CommandData first = character != null ? character.GetCommand(from.panelPosition, from.slotPosition) : null;
		CommandData second = character != null ? character.GetCommand(panelPosition, slotPosition) : null;
		if (first == null || second == null)
		{
			return;
		}

		int type = first.CommandType;
		int value = first.CommandValue;
		character.SetCommand(from.panelPosition, from.slotPosition, (CommandTypes)second.CommandType, second.CommandValue);
		character.SetCommand(panelPosition, slotPosition, (CommandTypes)type, value);
		EventManager.Instance.TriggerEvent(new AssignNewCommandEvent(character._ID));
	}

	static int FreeItemIndex(MainCharacter character, CommandData command)
	{
		if (command.CommandType == (int)CommandTypes.Item && command.CommandValue >= 0 && command.CommandValue < character.Items.Count)
		{
			return command.CommandValue;
		}

		for (int i = 0; i < character.Items.Count; i++)
		{
			if (!character.CommandPresets.Exists(x => x.CommandType == (int)CommandTypes.Item && x.CommandValue == i))
			{
				return i;
			}
		}
		return -1;
	}

	static MainCharacter SelectedCharacter()
	{
		string id = PauseUIController.Instance.selectedCharId;
		MainCharacter character = PartyManager.Instance.GetCharacter(id);
		return character != null ? character : PartyManager.Instance.GetReserveCharacter(id);
	}
}
