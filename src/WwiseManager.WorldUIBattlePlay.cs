/*
 * Plays and stops Wwise sound events for world, UI and battle effects. Every enum-based call ends
 * in the uint PlaySFX overload, which treats an event ID of 0 as "no sound" and posts nothing.
 * Play calls find their IDs in the per-category dictionaries. Stop calls post a separate stop
 * event found by a SearchStop method. The Search methods map each enum value to a generated
 * AK.EVENTS ID, with 0 for values that have no sound.
 */
using UnityEngine;

public partial class WwiseManager : MonoBehaviour
{
	/// <summary>
	/// The sound is posted on the manager's own _GameObject, so any lookup that yields 0 is
	/// silently skipped.
	/// </summary>
	public void PlaySFX(uint akEvent)
	{
		if (akEvent != 0U)
		{
			AkSoundEngine.PostEvent(akEvent, this._GameObject);
		}
	}

	/// <summary>
	/// This does the same zero check, but the sound is emitted from g instead of the manager's
	/// object.
	/// </summary>
	public void PlaySFX(uint akEvent, GameObject g)
	{
		if (akEvent != 0U)
		{
			AkSoundEngine.PostEvent(akEvent, g);
		}
	}

	/// <summary>
	/// There is no zero check here: the value goes straight to StopPlayingID.
	/// </summary>
	public void StopSFX(uint akEvent)
	{
		AkSoundEngine.StopPlayingID(akEvent);
	}

	/// <summary>
	/// The enum is resolved through WorldFXDictionary and then goes through the uint overload, so
	/// an entry of 0 stays silent.
	/// </summary>
	public void PlaySFX(WwiseManager.WorldFX f)
	{
		this.PlaySFX(this.WorldFXDictionary[f]);
	}

	public void PlaySFX(WwiseManager.WorldFX f, GameObject g)
	{
		this.PlaySFX(this.WorldFXDictionary[f], g);
	}

	/// <summary>
	/// Stopping posts a separate stop event instead of halting the playing sound. Join_Party posts
	/// JOIN_PARTY_BGM_STOP, and every other value resolves to 0 and posts nothing.
	/// </summary>
	public void StopSFX(WwiseManager.WorldFX f)
	{
		this.PlaySFX(this.SearchStopWorldFX(f));
	}

	/// <summary>
	/// Each world effect maps to its event ID, and some names differ from their event:
	/// Healing_Point gives HEAL_AREA, the same ID that UIFX.Heal_Area returns.
	/// </summary>
	public uint SearchWorldFX(WwiseManager.WorldFX f)
	{
		switch (f)
		{
		case WwiseManager.WorldFX.Poisoned:
			return AK.EVENTS.POISONED;
		case WwiseManager.WorldFX.Dringrs_Keep_Open_Door:
			return AK.EVENTS.DRINGRS_KEEP_OPEN_DOOR;
		case WwiseManager.WorldFX.Footstep_Dessert:
			return AK.EVENTS.FOOTSTEP_DESSERT;
		case WwiseManager.WorldFX.Footstep_Dringrs_Keep:
			return AK.EVENTS.FOOTSTEP_DRINGRS_KEEP;
		case WwiseManager.WorldFX.Footstep_Rock:
			return AK.EVENTS.FOOTSTEP_ROCK;
		case WwiseManager.WorldFX.Mpc_Fight_at_Market:
			return AK.EVENTS.TEL_HARRAN_MARKET_NPC_FIGHT;
		case WwiseManager.WorldFX.Treasure:
			return AK.EVENTS.TREASURE;
		case WwiseManager.WorldFX.Join_Party:
			return AK.EVENTS.JOIN_PARTY_BGM_PLAY;
		case WwiseManager.WorldFX.Healing_Point:
			return AK.EVENTS.HEAL_AREA;
		case WwiseManager.WorldFX.Speech_Bubble_Random_Npc_Dumville_Patrol:
			return AK.EVENTS.SPEECH_BUBBLE_RANDOM_NPC_DUMVILLE_PATROL;
		case WwiseManager.WorldFX.Leaves_Party:
			return AK.EVENTS.LEAVES_PARTY;
		// Both fall effects give 0, like the default case, so playing them posts nothing.
		case WwiseManager.WorldFX.Jump_Fall:
		case WwiseManager.WorldFX.Quicksand_Fall:
			return 0U;
		case WwiseManager.WorldFX.Footstep_Water:
			return AK.EVENTS.FOOTSTEP_WATER;
		case WwiseManager.WorldFX.Wood_Cupboard_Eolunn:
			return AK.EVENTS.WOOD_CUPBOARD_CRASH;
		case WwiseManager.WorldFX.Footstep_Snow:
			return AK.EVENTS.FOOTSTEP_SNOW;
		case WwiseManager.WorldFX.Footstep_Swamp:
			return AK.EVENTS.FOOTSTEP_SWAMP;
		case WwiseManager.WorldFX.Footstep_Wood:
			return AK.EVENTS.FOOTSTEP_WOOD;
		case WwiseManager.WorldFX.Poster_Backer:
			return AK.EVENTS.POP_UP_POSTER;
		case WwiseManager.WorldFX.AlterEyeOpen:
			return AK.EVENTS.ALTERED_DIMENSION_EYES_OPEN;
		case WwiseManager.WorldFX.EncounterExclamationMark:
			return AK.EVENTS.PLAY_SCREAM_NOTIF;
		default:
			return 0U;
		}
	}

	/// <summary>
	/// Only Join_Party has a stop counterpart, which pairs with JOIN_PARTY_BGM_PLAY from
	/// SearchWorldFX.
	/// </summary>
	public uint SearchStopWorldFX(WwiseManager.WorldFX f)
	{
		WwiseManager.WorldFX worldFX = f;
		if (worldFX == WwiseManager.WorldFX.Join_Party)
		{
			return AK.EVENTS.JOIN_PARTY_BGM_STOP;
		}
		return 0U;
	}

	public void PlaySFX(WwiseManager.UIFX f)
	{
		this.PlaySFX(this.UIFXDictionary[f]);
	}

	public void PlaySFX(WwiseManager.UIFX f, GameObject g)
	{
		this.PlaySFX(this.UIFXDictionary[f], g);
	}

	/// <summary>
	/// SearchStopUIFX returns 0 for every value, so this call posts nothing.
	/// </summary>
	public void StopSFX(WwiseManager.UIFX f)
	{
		this.PlaySFX(this.SearchStopUIFX(f));
	}

	/// <summary>
	/// UI effects not listed fall to the default 0 and stay silent through PlaySFX. Some names
	/// differ from their event, such as Scroll giving TAB_CHANGE.
	/// </summary>
	public uint SearchUIFX(WwiseManager.UIFX f)
	{
		switch (f)
		{
		case WwiseManager.UIFX.Confirm:
			return AK.EVENTS.CONFIRM;
		case WwiseManager.UIFX.Cancel:
			return AK.EVENTS.CANCEL;
		case WwiseManager.UIFX.Cursor_Moving:
			return AK.EVENTS.CURSOR_MOVING;
		case WwiseManager.UIFX.Item_Use:
			return AK.EVENTS.ITEM_USE;
		case WwiseManager.UIFX.Battle_Pointer:
			return AK.EVENTS.BATTLE_POINTER;
		case WwiseManager.UIFX.Dialog_confirm:
			return AK.EVENTS.DIALOG_CONFIRM;
		case WwiseManager.UIFX.Heal_Area:
			return AK.EVENTS.HEAL_AREA;
		case WwiseManager.UIFX.Receive_Item:
			return AK.EVENTS.RECEIVE_ITEM;
		case WwiseManager.UIFX.Save_Button:
			return AK.EVENTS.SAVE_BUTTON;
		case WwiseManager.UIFX.Add_Status_Character:
			return AK.EVENTS.ADD_STATUS_CHARACTER;
		case WwiseManager.UIFX.Buy:
			return AK.EVENTS.BUY;
		case WwiseManager.UIFX.Baloon:
			return AK.EVENTS.BALOON;
		case WwiseManager.UIFX.Live_2d_Confirm:
			return AK.EVENTS.LIVE_2D_CONFIRM;
		case WwiseManager.UIFX.Exp_Gain:
			return AK.EVENTS.EXP_GAIN;
		case WwiseManager.UIFX.Level_Up:
			return AK.EVENTS.LEVEL_UP;
		case WwiseManager.UIFX.Scroll:
			return AK.EVENTS.TAB_CHANGE;
		case WwiseManager.UIFX.Abdomens_Given:
			return AK.EVENTS.ABDOMEN_GIVEN;
		case WwiseManager.UIFX.Wishing_Well_CoinFlip:
			return AK.EVENTS.COIN_FLIP;
		case WwiseManager.UIFX.Wishing_Well_Danaar_Increase:
			return AK.EVENTS.DANAAR_AMOUNT;
		case WwiseManager.UIFX.Storage_Increase_Item:
			return AK.EVENTS.ITEM_STORAGE_AMOUNT;
		case WwiseManager.UIFX.Storage_Move_Objects:
			return AK.EVENTS.ITEM_MOVE_DROP;
		case WwiseManager.UIFX.Alchemy_SFX:
			return AK.EVENTS.ALCHEMY;
		case WwiseManager.UIFX.Crafting_SFX:
			return AK.EVENTS.CRAFTING;
		default:
			return 0U;
		}
	}

	public uint SearchStopUIFX(WwiseManager.UIFX f)
	{
		return 0U;
	}

	/// <summary>
	/// Battle effects are resolved through BattleFXDictionary and then follow the same zero check
	/// as the uint overload.
	/// </summary>
	public void PlaySFX(WwiseManager.BattleFX f)
	{
		this.PlaySFX(this.BattleFXDictionary[f]);
	}

	public void PlaySFX(WwiseManager.BattleFX f, GameObject g)
	{
		this.PlaySFX(this.BattleFXDictionary[f], g);
	}

	public void StopSFX(WwiseManager.BattleFX f)
	{
	}
}
