/*
 * Maps the game's named ambience loops and environment-object sounds to Wwise event IDs, and posts
 * play or stop events for them through the uint-based PlaySFX overloads. Ambience played without a
 * GameObject goes through a guard: it is posted only when IsAmbiencePlayed does not report it, and
 * is then recorded in CurrentAmbience. StopSFX removes that record before it posts the matching
 * stop event. Play requests take their ID from AmbienceFXDictionary or EnvObjectSoundDictionary,
 * while stop requests take theirs from the SearchAmbienceSoundStopper and
 * SearchEnvObjectSoundStopper switches. Each _PLAY ID pairs with a _STOP ID, so the play and stop
 * switches of a kind must stay in step.
 */
using AK;
using System.Collections.Generic;
using UnityEngine;

public partial class WwiseManager : MonoBehaviour
{
	/// <summary>
	/// Only Bonfire has an explicit value (0), and every later member takes the previous value plus
	/// one, so Altered_Ambience is 42. Inserting or reordering members renumbers everything after
	/// the change, which changes the member that any stored or cast integer refers to. A new member
	/// needs a case in both SearchAmbienceSound and SearchAmbienceSoundStopper, or both switches
	/// return their default for it.
	/// </summary>
	public enum AmbienceFX
	{
		Bonfire = 0,
		Tel_Harran_Market_Ambience,
		Waterfall_Dringrs_Keep,
		Sea_Ambient_Ship,
		Sea_Ambient_Bird,
		Audience_Cheer_Kael,
		Crown_and_Munerator_Sayup,
		Crowd_Sir_Callahan,
		Seductive_Crowd,
		Kill_kill_Crowd,
		Scream_Chaos_Mayor,
		Riot_Ambient,
		Heroes_After_Battle_Ambience,
		Tel_Harran_Dungeon_Bonfire,
		Wind_Soft,
		Waterfall_Dringrs,
		Eris_Sorrow_Sand,
		Eris_Particle_Ceremony,
		Port_Sea_Ambience,
		Eris_Heal_Kael,
		Reek_of_Finias_Bonfire,
		To_Dathi_Ambience,
		History_Ambience,
		Finias_History_Ambience,
		Crowd_Arena_Ambience,
		Glorydelle_Ambience,
		Murias_Forest_Ambience,
		Inside_Murias_Castle_Ambience,
		Dark_Energy_Blessed_by_the_Flame,
		Heart_in_Exchange_Ambience,
		Bonfire_Murias_Ambience,
		Fog_Trial_Starting_Ambience,
		Snowy_Ambience_Mountain_Pass,
		Back_to_Targan_Ambience,
		Orrastan_Port_Ambience,
		Orrastan_Busy_Ambience,
		Gunther_Fog,
		The_Final_Path_Fog,
		Geddo_Armament_Particle,
		Troops_Firbolg_Battle_Play,
		Bonfire_Ambience_at_Requim,
		Fire_Portal,
		Altered_Ambience
	}

	/// <summary>
	/// Plays a non-positional ambience at most once while it is tracked. If IsAmbiencePlayed
	/// already reports f, nothing is posted, so repeated calls do not stack copies of the same
	/// loop. The event ID is read from AmbienceFXDictionary rather than from the
	/// SearchAmbienceSound switch.
	/// </summary>
	public void PlaySFX(WwiseManager.AmbienceFX f)
	{
		if (!this.IsAmbiencePlayed(f))
		{
			this.PlaySFX(this.AmbienceFXDictionary[f]);
			// The record is added only after the event has been posted. StopSFX(AmbienceFX) is
			// where this file removes it again.
			this.CurrentAmbience.Add(f);
		}
	}

	/// <summary>
	/// Posts the ambience on the given GameObject without the IsAmbiencePlayed check and without
	/// adding f to CurrentAmbience. Each call therefore posts the event again, and the tracking
	/// used by the overload above never sees this instance.
	/// </summary>
	public void PlaySFX(WwiseManager.AmbienceFX f, GameObject g)
	{
		this.PlaySFX(this.AmbienceFXDictionary[f], g);
	}

	/// <summary>
	/// Removes f from CurrentAmbience and posts its stop event. The stop is posted even when f was
	/// never recorded. It always goes through the object-less PlaySFX(uint) overload, whichever
	/// overload started the sound.
	/// </summary>
	public void StopSFX(WwiseManager.AmbienceFX f)
	{
		this.CurrentAmbience.Remove(f);
		// The stop ID comes from the switch, not from a dictionary. For a value with no case the
		// switch yields 0u, and that value is passed to PlaySFX unchanged.
		this.PlaySFX(this.SearchAmbienceSoundStopper(f));
	}

	/// <summary>
	/// Returns the play-event ID for f from the AK.EVENTS constants. Every named member has a case,
	/// so the 0u default is reached only by an integer cast to AmbienceFX that names no member, for
	/// example (AmbienceFX)43.
	/// </summary>
	public uint SearchAmbienceSound(WwiseManager.AmbienceFX f)
	{
		switch (f)
		{
		case WwiseManager.AmbienceFX.Bonfire:
			return EVENTS.BONFIRE_RAHAS_CAVE_CUTSCENE_PLAY;
		case WwiseManager.AmbienceFX.Tel_Harran_Market_Ambience:
			return EVENTS.TEL_HARRAN_MARKET_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Waterfall_Dringrs_Keep:
			return EVENTS.WATERFALL_DRINGRS_KEEP_PLAY;
		case WwiseManager.AmbienceFX.Sea_Ambient_Ship:
			return EVENTS.SEA_AMBIENT_PLAY;
		case WwiseManager.AmbienceFX.Sea_Ambient_Bird:
			return EVENTS.BIRD_AMBIENT_SHIP_DOCK_PLAY;
		case WwiseManager.AmbienceFX.Audience_Cheer_Kael:
			return EVENTS.AUDIENCE_CHEERING_KAEL_VS_BONE_GNAWER_PLAY;
		case WwiseManager.AmbienceFX.Crown_and_Munerator_Sayup:
			return EVENTS.CROWD_AND_MUNERATOR_SAYUP_SAYUP_DARI_ARENA_PLAY;
		case WwiseManager.AmbienceFX.Crowd_Sir_Callahan:
			return EVENTS.CROWD_SIR_CALLAHAN_APPEAR_PLAY;
		case WwiseManager.AmbienceFX.Seductive_Crowd:
			return EVENTS.SEDUCTIVE_CROWD_PLAY;
		case WwiseManager.AmbienceFX.Kill_kill_Crowd:
			return EVENTS.KILL_KILL_KILL_CROWD_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Scream_Chaos_Mayor:
			return EVENTS.SCREAM_CHAOS_DEAD_MAJOR_PLAY;
		case WwiseManager.AmbienceFX.Riot_Ambient:
			return EVENTS.RIOT_FIRE_BURNING_SWORD_CLASH_PLAY;
		case WwiseManager.AmbienceFX.Heroes_After_Battle_Ambience:
			return EVENTS.HEROES_2_AFTER_BATTLE_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Tel_Harran_Dungeon_Bonfire:
			return EVENTS.BONFIRE_AMBIENCE_TEL_HARAN_DUNGEON_PLAY;
		case WwiseManager.AmbienceFX.Wind_Soft:
			return EVENTS.WIND_SOFT_PLAY;
		// Returns the same event as Waterfall_Dringrs_Keep. The two members are separate entries
		// in CurrentAmbience, yet both post one identical Wwise event.
		case WwiseManager.AmbienceFX.Waterfall_Dringrs:
			return EVENTS.WATERFALL_DRINGRS_KEEP_PLAY;
		case WwiseManager.AmbienceFX.Eris_Sorrow_Sand:
			return EVENTS.ERIS_SORROW_SAND_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Eris_Particle_Ceremony:
			return EVENTS.ERIS_PARTICLE_CEREMONY_PLAY;
		case WwiseManager.AmbienceFX.Port_Sea_Ambience:
			return EVENTS.TO_PORT_SEA_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Eris_Heal_Kael:
			return EVENTS.ERIS_HEAL_KAEL_PLAY;
		case WwiseManager.AmbienceFX.Reek_of_Finias_Bonfire:
			return EVENTS.REEK_OF_FINIAS_BONFIRE_PLAY;
		case WwiseManager.AmbienceFX.To_Dathi_Ambience:
			return EVENTS.TO_DATHI_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.History_Ambience:
			return EVENTS.HISTORY_AMBIENCE_PLAY;
		// Shares HISTORY_AMBIENCE_PLAY with History_Ambience, in the same way as the waterfall
		// pair above.
		case WwiseManager.AmbienceFX.Finias_History_Ambience:
			return EVENTS.HISTORY_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Crowd_Arena_Ambience:
			return EVENTS.CROWD_ARENA_TRIBUNE_PLAY;
		case WwiseManager.AmbienceFX.Glorydelle_Ambience:
			return EVENTS.GLORYNDELLE_RIVER_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Murias_Forest_Ambience:
			return EVENTS.MURIAS_FOREST_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Inside_Murias_Castle_Ambience:
			return EVENTS.INSIDE_MURIAS_CASTLE_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Dark_Energy_Blessed_by_the_Flame:
			return EVENTS.DARK_ENERGY_BLESSED_BY_THE_FLAME_PLAY;
		case WwiseManager.AmbienceFX.Heart_in_Exchange_Ambience:
			return EVENTS.HEART_IN_EXCHANGE_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Bonfire_Murias_Ambience:
			return EVENTS.BONFIRE_MURIAS_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Fog_Trial_Starting_Ambience:
			return EVENTS.FOG_TRIAL_STARTING_PLAY;
		case WwiseManager.AmbienceFX.Snowy_Ambience_Mountain_Pass:
			return EVENTS.SNOW_AMBIENCE_MOUNTAIN_PASS_PLAY;
		case WwiseManager.AmbienceFX.Back_to_Targan_Ambience:
			return EVENTS.BACK_TO_TARGAN_PLAY;
		// The two Orrastan cases appear in the reverse of their enum order. A switch matches by
		// value, so case order has no effect on the result.
		case WwiseManager.AmbienceFX.Orrastan_Busy_Ambience:
			return EVENTS.ORRASTAN_PORT_BUSY_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Orrastan_Port_Ambience:
			return EVENTS.ORRASTAN_PORT_SEA_AMBIENCE_PLAY;
		case WwiseManager.AmbienceFX.Gunther_Fog:
			return EVENTS.GUNTHER_FOG_PLAY;
		case WwiseManager.AmbienceFX.The_Final_Path_Fog:
			return EVENTS.THE_FINAL_PATH_FOG_PLAY;
		case WwiseManager.AmbienceFX.Geddo_Armament_Particle:
			return EVENTS.GEDDO_ARMAMENT_PARTICLE_PLAY;
		case WwiseManager.AmbienceFX.Troops_Firbolg_Battle_Play:
			return EVENTS.TROOPS_FIR_BOLG_BATTLE_PLAY;
		case WwiseManager.AmbienceFX.Bonfire_Ambience_at_Requim:
			return EVENTS.BONFIRE_AMBIENCE_CHAPTER_8_PLAY;
		case WwiseManager.AmbienceFX.Fire_Portal:
			return EVENTS.FIRE_PORTAL_PLAY;
		case WwiseManager.AmbienceFX.Altered_Ambience:
			return EVENTS.ALTERED_DIMENSION_AMBIENCE_PLAY;
		default:
			return 0u;
		}
	}

	/// <summary>
	/// Mirror of SearchAmbienceSound that returns the _STOP event for each member, and
	/// StopSFX(AmbienceFX) depends on it. Finias_History_Ambience is checked last, which changes
	/// nothing because cases match by value. It returns the same HISTORY_AMBIENCE_STOP as
	/// History_Ambience.
	/// </summary>
	public uint SearchAmbienceSoundStopper(WwiseManager.AmbienceFX f)
	{
		switch (f)
		{
		case WwiseManager.AmbienceFX.Bonfire:
			return EVENTS.BONFIRE_RAHAS_CAVE_CUTSCENE_STOP;
		case WwiseManager.AmbienceFX.Tel_Harran_Market_Ambience:
			return EVENTS.TEL_HARRAN_MARKET_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Waterfall_Dringrs_Keep:
			return EVENTS.WATERFALL_DRINGRS_KEEP_STOP;
		case WwiseManager.AmbienceFX.Sea_Ambient_Ship:
			return EVENTS.SEA_AMBIENT_STOP;
		case WwiseManager.AmbienceFX.Sea_Ambient_Bird:
			return EVENTS.BIRD_AMBIENT_SHIP_DOCK_STOP;
		case WwiseManager.AmbienceFX.Audience_Cheer_Kael:
			return EVENTS.AUDIENCE_CHEERING_KAEL_VS_BONE_GNAWER_STOP;
		case WwiseManager.AmbienceFX.Crown_and_Munerator_Sayup:
			return EVENTS.CROWD_AND_MUNERATOR_SAYUP_SAYUP_DARI_ARENA_STOP;
		case WwiseManager.AmbienceFX.Crowd_Sir_Callahan:
			return EVENTS.CROWD_SIR_CALLAHAN_APPEAR_STOP;
		case WwiseManager.AmbienceFX.Seductive_Crowd:
			return EVENTS.SEDUCTIVE_CROWD_STOP;
		case WwiseManager.AmbienceFX.Kill_kill_Crowd:
			return EVENTS.KILL_KILL_KILL_CROWD_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Scream_Chaos_Mayor:
			return EVENTS.SCREAM_CHAOS_DEAD_MAJOR_STOP;
		case WwiseManager.AmbienceFX.Riot_Ambient:
			return EVENTS.RIOT_FIRE_BURNING_SWORD_CLASH_STOP;
		case WwiseManager.AmbienceFX.Heroes_After_Battle_Ambience:
			return EVENTS.HEROES_2_AFTER_BATTLE_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Tel_Harran_Dungeon_Bonfire:
			return EVENTS.BONFIRE_AMBIENCE_TEL_HARAN_DUNGEON_STOP;
		case WwiseManager.AmbienceFX.Wind_Soft:
			return EVENTS.WIND_SOFT_STOP;
		// Shares WATERFALL_DRINGRS_KEEP_STOP with Waterfall_Dringrs_Keep, which matches their
		// shared play event.
		case WwiseManager.AmbienceFX.Waterfall_Dringrs:
			return EVENTS.WATERFALL_DRINGRS_KEEP_STOP;
		case WwiseManager.AmbienceFX.Eris_Sorrow_Sand:
			return EVENTS.ERIS_SORROW_SAND_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Eris_Particle_Ceremony:
			return EVENTS.ERIS_PARTICLE_CEREMONY_STOP;
		case WwiseManager.AmbienceFX.Port_Sea_Ambience:
			return EVENTS.TO_PORT_SEA_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Eris_Heal_Kael:
			return EVENTS.ERIS_HEAL_KAEL_STOP;
		case WwiseManager.AmbienceFX.Reek_of_Finias_Bonfire:
			return EVENTS.REEK_OF_FINIAS_BONFIRE_STOP;
		case WwiseManager.AmbienceFX.To_Dathi_Ambience:
			return EVENTS.TO_DATHI_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.History_Ambience:
			return EVENTS.HISTORY_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Crowd_Arena_Ambience:
			return EVENTS.CROWD_ARENA_TRIBUNE_STOP;
		case WwiseManager.AmbienceFX.Glorydelle_Ambience:
			return EVENTS.GLORYNDELLE_RIVER_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Murias_Forest_Ambience:
			return EVENTS.MURIAS_FOREST_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Inside_Murias_Castle_Ambience:
			return EVENTS.INSIDE_MURIAS_CASTLE_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Dark_Energy_Blessed_by_the_Flame:
			return EVENTS.DARK_ENERGY_BLESSED_BY_THE_FLAME_STOP;
		case WwiseManager.AmbienceFX.Heart_in_Exchange_Ambience:
			return EVENTS.HEART_IN_EXCHANGE_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Bonfire_Murias_Ambience:
			return EVENTS.BONFIRE_MURIAS_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Fog_Trial_Starting_Ambience:
			return EVENTS.FOG_TRIAL_STARTING_STOP;
		case WwiseManager.AmbienceFX.Snowy_Ambience_Mountain_Pass:
			return EVENTS.SNOW_AMBIENCE_MOUNTAIN_PASS_STOP;
		case WwiseManager.AmbienceFX.Back_to_Targan_Ambience:
			return EVENTS.BACK_TO_TARGAN_STOP;
		case WwiseManager.AmbienceFX.Orrastan_Busy_Ambience:
			return EVENTS.ORRASTAN_PORT_BUSY_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Orrastan_Port_Ambience:
			return EVENTS.ORRASTAN_PORT_SEA_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Gunther_Fog:
			return EVENTS.GUNTHER_FOG_STOP;
		case WwiseManager.AmbienceFX.The_Final_Path_Fog:
			return EVENTS.THE_FINAL_PATH_FOG_STOP;
		case WwiseManager.AmbienceFX.Geddo_Armament_Particle:
			return EVENTS.GEDDO_ARMAMENT_PARTICLE_STOP;
		case WwiseManager.AmbienceFX.Troops_Firbolg_Battle_Play:
			return EVENTS.TROOPS_FIR_BOLG_BATTLE_STOP;
		case WwiseManager.AmbienceFX.Bonfire_Ambience_at_Requim:
			return EVENTS.BONFIRE_AMBIENCE_CHAPTER_8_STOP;
		case WwiseManager.AmbienceFX.Fire_Portal:
			return EVENTS.FIRE_PORTAL_STOP;
		case WwiseManager.AmbienceFX.Altered_Ambience:
			return EVENTS.ALTERED_DIMENSION_AMBIENCE_STOP;
		case WwiseManager.AmbienceFX.Finias_History_Ambience:
			return EVENTS.HISTORY_AMBIENCE_STOP;
		// Reached only by a cast integer that names no member. 0u is then posted as the stop ID.
		default:
			return 0u;
		}
	}

	/// <summary>
	/// Returns the play-event ID for a positional (3D) environment object. The PlaySFX overload
	/// below reads EnvObjectSoundDictionary instead of this switch.
	/// </summary>
	public uint SearchEnvObjectSound(WwiseManager.EnvObjectSound envsfx)
	{
		switch (envsfx)
		{
		// FirbolgHorn maps to the FIRBOLG_SPIKE_3D pair in both this switch and the stopper
		// switch. A change to either side must keep the two matched.
		case WwiseManager.EnvObjectSound.FirbolgHorn:
			return EVENTS.FIRBOLG_SPIKE_3D_PLAY;
		case WwiseManager.EnvObjectSound.Fountain:
			return EVENTS.FOUNTAIN_3D_PLAY;
		case WwiseManager.EnvObjectSound.Beehives:
			return EVENTS.BEEHIVES_3D_PLAY;
		case WwiseManager.EnvObjectSound.Bonfire:
			return EVENTS.BONFIRE_3D_PLAY;
		case WwiseManager.EnvObjectSound.Fireplace:
			return EVENTS.FIRE_PLACE_3D_PLAY;
		case WwiseManager.EnvObjectSound.Lava:
			return EVENTS.LAVA_3D_PLAY;
		case WwiseManager.EnvObjectSound.PortalToAlter:
			return EVENTS.PORTAL_3D_PLAY;
		case WwiseManager.EnvObjectSound.Quicksand:
			return EVENTS.QUICKSAND_3D_PLAY;
		case WwiseManager.EnvObjectSound.Sandfall:
			return EVENTS.SANDFALL_3D_PLAY;
		case WwiseManager.EnvObjectSound.Sea:
			return EVENTS.SEA_AMBIENCE_3D_PLAY;
		case WwiseManager.EnvObjectSound.Torch:
			return EVENTS.TORCH_3D_PLAY;
		case WwiseManager.EnvObjectSound.Waterfall:
			return EVENTS.WATERFALL_3D_PLAY;
		case WwiseManager.EnvObjectSound.Waterstream:
			return EVENTS.WATERSTREAM_3D_PLAY;
		// Any EnvObjectSound value without a case here yields 0u.
		default:
			return 0u;
		}
	}

	/// <summary>
	/// Stop counterpart of SearchEnvObjectSound, read by StopSFX(EnvObjectSound, GameObject). A
	/// value that gets a play case above needs a matching stop case here.
	/// </summary>
	public uint SearchEnvObjectSoundStopper(WwiseManager.EnvObjectSound envsfx)
	{
		switch (envsfx)
		{
		case WwiseManager.EnvObjectSound.FirbolgHorn:
			return EVENTS.FIRBOLG_SPIKE_3D_STOP;
		case WwiseManager.EnvObjectSound.Fountain:
			return EVENTS.FOUNTAIN_3D_STOP;
		case WwiseManager.EnvObjectSound.Beehives:
			return EVENTS.BEEHIVES_3D_STOP;
		case WwiseManager.EnvObjectSound.Bonfire:
			return EVENTS.BONFIRE_3D_STOP;
		case WwiseManager.EnvObjectSound.Fireplace:
			return EVENTS.FIRE_PLACE_3D_STOP;
		case WwiseManager.EnvObjectSound.Lava:
			return EVENTS.LAVA_3D_STOP;
		case WwiseManager.EnvObjectSound.PortalToAlter:
			return EVENTS.PORTAL_3D_STOP;
		case WwiseManager.EnvObjectSound.Quicksand:
			return EVENTS.QUICKSAND_3D_STOP;
		case WwiseManager.EnvObjectSound.Sandfall:
			return EVENTS.SANDFALL_3D_STOP;
		case WwiseManager.EnvObjectSound.Sea:
			return EVENTS.SEA_AMBIENCE_3D_STOP;
		case WwiseManager.EnvObjectSound.Torch:
			return EVENTS.TORCH_3D_STOP;
		case WwiseManager.EnvObjectSound.Waterfall:
			return EVENTS.WATERFALL_3D_STOP;
		case WwiseManager.EnvObjectSound.Waterstream:
			return EVENTS.WATERSTREAM_3D_STOP;
		default:
			return 0u;
		}
	}

	/// <summary>
	/// Posts the object's 3D event on g, so Wwise positions the sound at that GameObject. Nothing
	/// is tracked, so two calls on the same g post two play events.
	/// </summary>
	public void PlaySFX(WwiseManager.EnvObjectSound envsfx, GameObject g)
	{
		this.PlaySFX(this.EnvObjectSoundDictionary[envsfx], g);
	}

	/// <summary>
	/// Posts the stop event on the GameObject that is passed in. It must be the same object that
	/// was given to PlaySFX, or the stop is sent to a different game object than the one playing.
	/// </summary>
	public void StopSFX(WwiseManager.EnvObjectSound envsfx, GameObject g)
	{
		this.PlaySFX(this.SearchEnvObjectSoundStopper(envsfx), g);
	}
}
