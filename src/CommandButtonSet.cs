using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

/// <summary>
/// One battle command slot of a member, shown in the menu: the command's name (an item slot also
/// shows how many of the item the party holds) and, for an item, its icon.
/// </summary>
public class CommandButtonSet : MonoBehaviour
{
	public CommandPos panelPosition;
	public CommandPos slotPosition;

	public Text CommandText;
	public Image IconImage;
	public Sprite EmptyIcon;

	private string _CharId = string.Empty;

	/// <summary>
	/// Shows the slot of the given member.
	/// </summary>
	public void SetCommand(string charId)
	{
		_CharId = charId;
		SetCommand();
	}

	/// <summary>
	/// Shows the slot again for the member last given.
	/// </summary>
	public void SetCommand()
	{
		MainCharacter character = PartyManager.Instance.GetCharacter(_CharId);
		if (character == null)
		{
			character = PartyManager.Instance.GetReserveCharacter(_CharId);
		}
		CommandData command = character != null ? character.GetCommand(panelPosition, slotPosition) : null;

		Sprite icon = EmptyIcon;
		string name = CommandName(character, command, ref icon);

		if (CommandText)
		{
			CommandText.font = CalberixBackend.Instance.FindFont(CommandText.font, true);
			CommandText.text = name;
		}
		if (IconImage)
		{
			IconImage.sprite = icon;
		}
	}

	static string CommandName(MainCharacter character, CommandData command, ref Sprite icon)
	{
		string none = CalberixBackend.Instance.GetLanguageData("L_None");
		if (command == null)
		{
			return none;
		}

		switch ((CommandTypes)command.CommandType)
		{
			case CommandTypes.Attack:
				return CalberixBackend.Instance.GetLanguageData("L_Attack");
			case CommandTypes.Change:
				return CalberixBackend.Instance.GetLanguageData("L_Change");
			case CommandTypes.Flee:
				return CalberixBackend.Instance.GetLanguageData("L_Flee");
			case CommandTypes.Move:
				return CalberixBackend.Instance.GetLanguageData("L_Move");
			case CommandTypes.Guard:
				return CalberixBackend.Instance.GetLanguageData("L_Guard");
			case CommandTypes.Info:
				return CalberixBackend.Instance.GetLanguageData("L_Info");
			case CommandTypes.Charging:
				return CalberixBackend.Instance.GetLanguageData("L_Charging");
			case CommandTypes.Magic:
				{
					CharacterMagicPreset preset = character.Magics.GetMagicPreset(command.CommandValue);
					return preset != null ? preset.MagicPreset.GetName() : none;
				}
			case CommandTypes.SkillUlti:
				return character.BattleOffensiveSkill != null ? character.BattleOffensiveSkill.GetName() : none;
			case CommandTypes.Skill:
				{
					NormalSkill skill = character.GetNormalSkill(command.CommandValue);
					return skill != null ? skill.GetName() : none;
				}
			case CommandTypes.Item:
				{
					// The value is the index of the member's item slot; the count is the party's.
					ItemSlot slot = command.CommandValue >= 0 && command.CommandValue < character.Items.Count ? character.Items[command.CommandValue] : null;
					if (slot == null || slot.ItemMaster == null)
					{
						return none;
					}
					icon = slot.ItemMaster.Icon;
					return slot.ItemMaster.GetName() + " x " + PartyManager.Instance.Inventory.GetStackItem(slot.ItemMaster);
				}
			default:
				return none;
		}
	}
}
