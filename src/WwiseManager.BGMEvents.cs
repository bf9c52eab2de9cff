/*
 * Turns a value of the nested BGM enum into the uint event ID that the Wwise integration works
 * with, reading the constants of the generated AK.EVENTS class. The lookup is one switch with no
 * state: a caller passes a BGM value, gets an ID back, and decides for itself what to do with it,
 * because nothing here posts, stops or queues an event. Several enum members resolve to the same
 * event, so the mapping is many-to-one and an ID cannot be turned back into a single member. Any
 * value without a case label, including an integer cast to the enum that names no member, yields
 * 0.
 */
using UnityEngine;

public partial class WwiseManager : MonoBehaviour
{
	/// <summary>
	/// The result depends only on b, since the method reads no instance field and changes nothing.
	/// It matches the exact enum value, so the order of the case labels has no effect on which ID
	/// comes back. C# rejects a second case label for the same constant, so each BGM member can
	/// appear at most once here. Calling it twice with the same input always gives the same uint.
	/// </summary>
	public uint SearchBGM(WwiseManager.BGM b)
	{
		// Every branch returns at once, so there is no fall-through and no code runs after the
		// switch. A BGM member that has no case here does not cause a compile error; it quietly
		// reaches the default branch and yields 0.
		switch (b)
		{
			// After_Battle and Win_Battle further down both return PLAY_WINNING_BATTLE, so the
			// returned ID alone cannot tell these two members apart.
			case WwiseManager.BGM.After_Battle:
			{
				return AK.EVENTS.PLAY_WINNING_BATTLE;
			}
			// Althea, Kael_kill_Arkwora and Tel_Harran all return PLAY_TEL_HARAN, so changing what
			// that one event plays changes the music for all three. Altea_BGM near the end is a
			// separate member with its own ALTEA_BGM_PLAY event.
			case WwiseManager.BGM.Althea:
			{
				return AK.EVENTS.PLAY_TEL_HARAN;
			}
			case WwiseManager.BGM.Battle_BGM:
			{
				return AK.EVENTS.BATTLE_BGM_PLAY;
			}
			// Boss_Battle_1 and Final_Boss_Theme share BOSS_BATTLE_1_PLAY:
			// SearchBGM(BGM.Final_Boss_Theme) and SearchBGM(BGM.Boss_Battle_1) return the same
			// uint.
			case WwiseManager.BGM.Boss_Battle_1:
			{
				return AK.EVENTS.BOSS_BATTLE_1_PLAY;
			}
			// Boss_Battle_2 returns the same RAMPOKS_BATTLE_PLAY constant as Rampoks_Battle_Play
			// and Rampoks_Battle further down, so those three members produce one ID.
			case WwiseManager.BGM.Boss_Battle_2:
			{
				return AK.EVENTS.RAMPOKS_BATTLE_PLAY;
			}
			// Cutscene tracks are looked up in the same way as area or battle music. The switch
			// draws no line between kinds of track, and every branch returns a constant.
			case WwiseManager.BGM.Cave_Cutscene_BGM:
			{
				return AK.EVENTS.INSIDE_RAHAS_CAVE_CUTSCENE_BGM_PLAY;
			}
			case WwiseManager.BGM.Dringrs_Keep:
			{
				return AK.EVENTS.PLAY_DRINGRS_KEEP;
			}
			// Dunabad_Cave, Dunabad_Entrance and Dunabad_Port share DUNABAD_THEME_PLAY, while
			// Dunabad_City has its own event. SearchBGM(BGM.Dunabad_Port), for example, returns
			// the same ID as SearchBGM(BGM.Dunabad_Cave).
			case WwiseManager.BGM.Dunabad_Cave:
			{
				return AK.EVENTS.DUNABAD_THEME_PLAY;
			}
			case WwiseManager.BGM.Dunabad_Entrance:
			{
				return AK.EVENTS.DUNABAD_THEME_PLAY;
			}
			case WwiseManager.BGM.Dunabad_Port:
			{
				return AK.EVENTS.DUNABAD_THEME_PLAY;
			}
			case WwiseManager.BGM.Dunabad_City:
			{
				return AK.EVENTS.DUNABAD_CITY_PLAY;
			}
			// Eris_House returns SHAPUR_BGM_PLAY. That is a different constant from
			// SHAPUR_THEME_PLAY, which Shapur returns, so the two members give different IDs.
			case WwiseManager.BGM.Eris_House:
			{
				return AK.EVENTS.SHAPUR_BGM_PLAY;
			}
			case WwiseManager.BGM.Final_Boss_Theme:
			{
				return AK.EVENTS.BOSS_BATTLE_1_PLAY;
			}
			case WwiseManager.BGM.Finn_Bad_Dream:
			{
				return AK.EVENTS.FINN_BAD_DREAM_CUTSCENE_PLAY;
			}
			case WwiseManager.BGM.Hero_Kael:
			{
				return AK.EVENTS.KAEL_HEROIC_BGM_PLAY;
			}
			case WwiseManager.BGM.Kael_kill_Arkwora:
			{
				return AK.EVENTS.PLAY_TEL_HARAN;
			}
			// Kael_Market and Kael_Dark_Theme further down both return MEET_KAEL_BGM_PLAY.
			case WwiseManager.BGM.Kael_Market:
			{
				return AK.EVENTS.MEET_KAEL_BGM_PLAY;
			}
			case WwiseManager.BGM.Lazarus:
			{
				return AK.EVENTS.LAZARUS_APPROACH_BGM_PLAY;
			}
			// Lyon_Battle_Theme returns the protege battle event. LYON_BATTLE_BOSS_BGM_PLAY is
			// returned only for Lyon_Battle_Boss_BGM, so the two Lyon members give different IDs.
			case WwiseManager.BGM.Lyon_Battle_Theme:
			{
				return AK.EVENTS.PROTEGE_BATTLE_BGM_PLAY;
			}
			case WwiseManager.BGM.Main_Menu:
			{
				return AK.EVENTS.PLAY_MAIN_MENU;
			}
			case WwiseManager.BGM.Rahas_Desert:
			{
				return AK.EVENTS.PLAY_RAHAS_DESERT;
			}
			case WwiseManager.BGM.Shapur:
			{
				return AK.EVENTS.SHAPUR_THEME_PLAY;
			}
			case WwiseManager.BGM.Tel_Harran:
			{
				return AK.EVENTS.PLAY_TEL_HARAN;
			}
			// War_Menu_Theme, War_Theme and War_BGM all return WAR_BGM_PLAY, so changing what that
			// event plays changes all three.
			case WwiseManager.BGM.War_Menu_Theme:
			{
				return AK.EVENTS.WAR_BGM_PLAY;
			}
			case WwiseManager.BGM.War_Theme:
			{
				return AK.EVENTS.WAR_BGM_PLAY;
			}
			case WwiseManager.BGM.World_Map:
			{
				return AK.EVENTS.WORLD_MAP_BGM_PLAY;
			}
			// Game_Over is the only member that returns PLAY_LOSING_BATTLE.
			case WwiseManager.BGM.Game_Over:
			{
				return AK.EVENTS.PLAY_LOSING_BATTLE;
			}
			case WwiseManager.BGM.Win_Battle:
			{
				return AK.EVENTS.PLAY_WINNING_BATTLE;
			}
			// Spend_Night, Spend_Night_At_Eris and Maiden_Inn_Spend_Night each have a constant of
			// their own, so the three give three different IDs.
			case WwiseManager.BGM.Spend_Night:
			{
				return AK.EVENTS.SPEND_THE_NIGHT;
			}
			case WwiseManager.BGM.Intense_Before_Rampoks:
			{
				return AK.EVENTS.INTENSE_BEFORE_RAMPOKS;
			}
			case WwiseManager.BGM.Intense_Before_Klahmaran:
			{
				return AK.EVENTS.INTENSE_BEFORE_BATTLE_WITH_KLAHMARAN;
			}
			case WwiseManager.BGM.Sad_Eris_House:
			{
				return AK.EVENTS.SAD_MUSIC_ERIS_HOUSE_PLAY;
			}
			case WwiseManager.BGM.Eris_House_Front:
			{
				return AK.EVENTS.ERIS_THEME_FRONT_OF_ERIS_HOUSE_PLAY;
			}
			case WwiseManager.BGM.Spend_Night_At_Eris:
			{
				return AK.EVENTS.SPEND_THE_NIGHT_AT_ERIS_HOUSE;
			}
			case WwiseManager.BGM.Eris_Angry_Rahas:
			{
				return AK.EVENTS.ERIS_ANGRY_MUSIC_RAHAS_CAVE_PLAY;
			}
			case WwiseManager.BGM.Eris_Soul_Ceremony:
			{
				return AK.EVENTS.ERIS_SOUL_CEREMONY_BGM_PLAY;
			}
			case WwiseManager.BGM.Intense_before_Arkwora:
			{
				return AK.EVENTS.INTENSE_BGM_BEFORE_ARKWORA_BATTLE_PLAY;
			}
			// Hero_of_Dunabad_BGM and Reward_from_Jamaal further down share the same event
			// constant.
			case WwiseManager.BGM.Hero_of_Dunabad_BGM:
			{
				return AK.EVENTS.HAPPY_ACHEIVMENT_DUNABAD_UNLOCK_BGM_PLAY;
			}
			case WwiseManager.BGM.Eris_Theme_Ship:
			{
				return AK.EVENTS.ERIS_THEME_SHIP_DOCK_ROMANTIC_CALM_PLAY;
			}
			case WwiseManager.BGM.Ostia_City:
			{
				return AK.EVENTS.OSTIA_CITY_BGM_PLAY;
			}
			case WwiseManager.BGM.Ostia_Maiden_Inn:
			{
				return AK.EVENTS.MAIDEN_INN_BGM_PLAY;
			}
			case WwiseManager.BGM.Kael_Join:
			{
				return AK.EVENTS.KAEL_JOIN_PARTY;
			}
			case WwiseManager.BGM.Maiden_Inn_Spend_Night:
			{
				return AK.EVENTS.SPEND_THE_NIGHT_MAIDEN_INN_1;
			}
			case WwiseManager.BGM.Intense_Sir_Callahan:
			{
				return AK.EVENTS.INTENSE_MUSIC_SIR_CALLAHAN_APPEAR_PLAY;
			}
			case WwiseManager.BGM.Dumville_Bgm:
			{
				return AK.EVENTS.DUMVILLE_BGM_PLAY;
			}
			// Boss_Battle_4 and Dumville_War both return BOSS_BATTLE_CHAPTER_4_PLAY.
			case WwiseManager.BGM.Boss_Battle_4:
			{
				return AK.EVENTS.BOSS_BATTLE_CHAPTER_4_PLAY;
			}
			case WwiseManager.BGM.Dumville_War:
			{
				return AK.EVENTS.BOSS_BATTLE_CHAPTER_4_PLAY;
			}
			case WwiseManager.BGM.MonsterBuster_bgm:
			{
				return AK.EVENTS.MONSTER_BUSTER_BGM_PLAY;
			}
			case WwiseManager.BGM.ShoppingGame_bgm:
			{
				return AK.EVENTS.SHOPING_BGM_PLAY;
			}
			case WwiseManager.BGM.Fencing_BGM:
			{
				return AK.EVENTS.FENCING_BGM_PLAY;
			}
			case WwiseManager.BGM.Fishing_BGM:
			{
				return AK.EVENTS.FISHING_BGM_PLAY;
			}
			case WwiseManager.BGM.TargetHit_BGM:
			{
				return AK.EVENTS.TARGET_HIT_BGM_PLAY;
			}
			// War_BGM is the third member that returns WAR_BGM_PLAY, after War_Menu_Theme and
			// War_Theme.
			case WwiseManager.BGM.War_BGM:
			{
				return AK.EVENTS.WAR_BGM_PLAY;
			}
			case WwiseManager.BGM.Belfas_BGM:
			{
				return AK.EVENTS.BELFAS_BGM_PLAY;
			}
			case WwiseManager.BGM.Finnias_BGM:
			{
				return AK.EVENTS.FINIAS_BGM_PLAY;
			}
			case WwiseManager.BGM.Gwenelle_BGM:
			{
				return AK.EVENTS.GWENELLE_FOREST_BGM_PLAY;
			}
			case WwiseManager.BGM.MountainPass_BGM:
			{
				return AK.EVENTS.MOUNTAIN_PASS_BGM_PLAY;
			}
			case WwiseManager.BGM.Lazarus_Ending:
			{
				return AK.EVENTS.LAZARUS_ENDING_BGM_PLAY;
			}
			// Roland_Theme returns ROLLAND_THEME_PLAY, spelled as the AK.EVENTS class spells it.
			// Roland_Battle_Boss_BGM returns the separately named ROLAND_BATTLE_BOSS_BGM_PLAY.
			// Each case must use the identifier exactly as declared or it will not compile.
			case WwiseManager.BGM.Roland_Theme:
			{
				return AK.EVENTS.ROLLAND_THEME_PLAY;
			}
			case WwiseManager.BGM.Winged_Beast:
			{
				return AK.EVENTS.WINGED_BEAST_BGM_PLAY;
			}
			case WwiseManager.BGM.Geddo_Death:
			{
				return AK.EVENTS.GEDDO_BATTLE_WITH_RAMPOKS_BGM_PLAY;
			}
			case WwiseManager.BGM.Intense_After_Harpies:
			{
				return AK.EVENTS.INTENSE_BGM_AFTER_HARPIES_BATTLE_PLAY;
			}
			case WwiseManager.BGM.Finn_Aria_Meet:
			{
				return AK.EVENTS.FINN_ARIA_FIRST_MET_BGM_PLAY;
			}
			case WwiseManager.BGM.Dringrs_Keep_Entrance:
			{
				return AK.EVENTS.AFTER_DRINGRS_KEEP_APPEAR_BGM_PLAY;
			}
			case WwiseManager.BGM.Lazarus_Library:
			{
				return AK.EVENTS.LAZARUS_LIBRARY_BGM_PLAY;
			}
			case WwiseManager.BGM.Bonfire_Eris_House:
			{
				return AK.EVENTS.BONFIRE_ERIS_HOUSE_PLAY;
			}
			case WwiseManager.BGM.Eris_Sorrow_Intense:
			{
				return AK.EVENTS.ERIS_SORROW_INTENSE_BGM_PLAY;
			}
			case WwiseManager.BGM.After_Eris_Kills_Rampoks:
			{
				return AK.EVENTS.AFTER_ERIS_KILLS_RAMPOKS_PLAY;
			}
			case WwiseManager.BGM.Recruiting_Eris:
			{
				return AK.EVENTS.RECRUITING_ERIS_BGM_PLAY;
			}
			case WwiseManager.BGM.Entering_Dunabad:
			{
				return AK.EVENTS.ENTERING_DUNABAD_PLAY;
			}
			case WwiseManager.BGM.Entering_the_Cave:
			{
				return AK.EVENTS.ENTERING_THE_CAVE_CUTSCENE_PLAY;
			}
			case WwiseManager.BGM.Intense_After_Arkwora:
			{
				return AK.EVENTS.INTENSE_BGM_AFTER_ARKWORA_BATTLE_PLAY;
			}
			case WwiseManager.BGM.Kael_Inside_Arkwora:
			{
				return AK.EVENTS.KAEL_INSIDE_ARKWORA_BGM_PLAY;
			}
			// Kael_Dark_Theme returns the same MEET_KAEL_BGM_PLAY as Kael_Market above.
			case WwiseManager.BGM.Kael_Dark_Theme:
			{
				return AK.EVENTS.MEET_KAEL_BGM_PLAY;
			}
			case WwiseManager.BGM.Reward_from_Jamaal:
			{
				return AK.EVENTS.HAPPY_ACHEIVMENT_DUNABAD_UNLOCK_BGM_PLAY;
			}
			case WwiseManager.BGM.Eris_Diary:
			{
				return AK.EVENTS.ERIS_DIARY_BGM_PLAY;
			}
			case WwiseManager.BGM.Intense_Dunabad_Port:
			{
				return AK.EVENTS.INTENSE_BGM_DUNABAD_PORT_PLAY;
			}
			case WwiseManager.BGM.Gladiator_Battle_Play:
			{
				return AK.EVENTS.GLADIATOR_BATTLE_PLAY;
			}
			case WwiseManager.BGM.Rampoks_Battle_Play:
			{
				return AK.EVENTS.RAMPOKS_BATTLE_PLAY;
			}
			case WwiseManager.BGM.Finn_Lost:
			{
				return AK.EVENTS.FINN_LOST_MEMORY_PLAY;
			}
			case WwiseManager.BGM.Ostia_Low_Life:
			{
				return AK.EVENTS.OSTIA_LOW_LIFE_DOGS_BGM_PLAY;
			}
			case WwiseManager.BGM.Gate_of_Glory:
			{
				return AK.EVENTS.GATE_OF_GLORY_BGM_PLAY;
			}
			case WwiseManager.BGM.Reek_of_Finias:
			{
				return AK.EVENTS.REEK_OF_FINIAS_BGM_PLAY;
			}
			case WwiseManager.BGM.Blood_Moon_Intense:
			{
				return AK.EVENTS.BLOOD_MOON_INTENSE_BGM_PLAY;
			}
			case WwiseManager.BGM.Scatia_Theme:
			{
				return AK.EVENTS.SCATIA_THEME_PLAY;
			}
			case WwiseManager.BGM.Protege_Theme:
			{
				return AK.EVENTS.PROTEGE_THEME_PLAY;
			}
			case WwiseManager.BGM.The_Departure:
			{
				return AK.EVENTS.THE_DEPARTURE_BGM_PLAY;
			}
			case WwiseManager.BGM.Castle_of_Dumville:
			{
				return AK.EVENTS.CASTLE_OF_DUMVILLE_CUTSCENE_PLAY;
			}
			case WwiseManager.BGM.Identity_Crisis:
			{
				return AK.EVENTS.IDENTITY_CRISIS_BGM_PLAY;
			}
			case WwiseManager.BGM.Local_Folk:
			{
				return AK.EVENTS.LOCAL_FOLK_PLAY;
			}
			case WwiseManager.BGM.Eolunn_Bolda:
			{
				return AK.EVENTS.EOLUNN_BOLDA_BGM_PLAY;
			}
			case WwiseManager.BGM.Dumville_map:
			{
				return AK.EVENTS.DUMVILLE_MAP_PLAY;
			}
			case WwiseManager.BGM.Capturing_the_Leader:
			{
				return AK.EVENTS.CAPTURING_THE_LEADER_PLAY;
			}
			case WwiseManager.BGM.Leader_Slash_Local:
			{
				return AK.EVENTS.LEADER_SLASH_LOCAL_FOLK;
			}
			case WwiseManager.BGM.Staying_at_Dumville:
			{
				return AK.EVENTS.STAYING_AT_DUMVILLE_PLAY;
			}
			case WwiseManager.BGM.Dathi_Tree_Gone:
			{
				return AK.EVENTS.DATHI_TREE_GONE_BGM_PLAY;
			}
			case WwiseManager.BGM.Gorias:
			{
				return AK.EVENTS.GORIAS_BGM_PLAY;
			}
			case WwiseManager.BGM.Dorei:
			{
				return AK.EVENTS.DOREI_BGM_PLAY;
			}
			case WwiseManager.BGM.Murias:
			{
				return AK.EVENTS.MURIAS_BGM_PLAY;
			}
			case WwiseManager.BGM.Riot_Inside_Maiden_Inn:
			{
				// Enum member names and event names need not share wording. Riot_Inside_Maiden_Inn
				// returns CHAOS_OUTSIDE_THE_INN_PLAY, and renaming either side does not rename the
				// other.
				return AK.EVENTS.CHAOS_OUTSIDE_THE_INN_PLAY;
			}
			case WwiseManager.BGM.Belfas_Cave:
			{
				return AK.EVENTS.BELFAS_CAVE_BGM_PLAY;
			}
			case WwiseManager.BGM.Heart_of_Murias:
			{
				return AK.EVENTS.HEART_OF_MURIAS_PLAY;
			}
			case WwiseManager.BGM.The_Floating_Lantern:
			{
				return AK.EVENTS.THE_FLOATING_LANTERN_CUTSCENE_PLAY;
			}
			case WwiseManager.BGM.A_Ship_To_Dorei:
			{
				return AK.EVENTS.A_SHIP_TO_DOREI_BGM_PLAY;
			}
			case WwiseManager.BGM.Confession:
			{
				return AK.EVENTS.CONFESSION_BGM_PLAY;
			}
			case WwiseManager.BGM.Arrive_In_Dorei:
			{
				return AK.EVENTS.ARRIVE_IN_DOREI_BGM_PLAY;
			}
			case WwiseManager.BGM.Abduction:
			{
				return AK.EVENTS.ABDUCTION_BGM_PLAY;
			}
			case WwiseManager.BGM.Eris_the_Green:
			{
				return AK.EVENTS.ERIS_THE_GREEN_BGM_PLAY;
			}
			case WwiseManager.BGM.Astoukar_Beast:
			{
				return AK.EVENTS.ASTOUKAR_BEAST_CUTSCENE_PLAY;
			}
			case WwiseManager.BGM.Homecoming:
			{
				return AK.EVENTS.HOMECOMING_BGM_PLAY;
			}
			// The_Gwendelle returns THE_GWINDELLE_BGM_PLAY. The member and the constant are
			// spelled independently, and each must match its own declaration.
			case WwiseManager.BGM.The_Gwendelle:
			{
				return AK.EVENTS.THE_GWINDELLE_BGM_PLAY;
			}
			case WwiseManager.BGM.Trial_Starting:
			{
				return AK.EVENTS.TRIAL_STARTING_BGM_PLAY;
			}
			case WwiseManager.BGM.Meticulous_Path_to_Murias:
			{
				return AK.EVENTS.METICULOUS_PATH_TO_MURIAS_PLAY;
			}
			case WwiseManager.BGM.Entering_Murias:
			{
				return AK.EVENTS.ENTERING_MURIAS_BGM_PLAY;
			}
			case WwiseManager.BGM.Meticulous_Path_to_Mammoura:
			{
				return AK.EVENTS.METICULOUS_TO_MAMMOURA_PLAY;
			}
			// Get_Into_the_Heart and Heart_in_Exchange a few cases below both return
			// GET_INTO_THE_HEART_BGM_PLAY.
			case WwiseManager.BGM.Get_Into_the_Heart:
			{
				return AK.EVENTS.GET_INTO_THE_HEART_BGM_PLAY;
			}
			// Remains_of_Dhravanir returns REMAINS_OF_DRALVAHNIIR_PLAY. The two spellings belong
			// to different declarations and are linked only by this case.
			case WwiseManager.BGM.Remains_of_Dhravanir:
			{
				return AK.EVENTS.REMAINS_OF_DRALVAHNIIR_PLAY;
			}
			case WwiseManager.BGM.Heart_in_Exchange:
			{
				return AK.EVENTS.GET_INTO_THE_HEART_BGM_PLAY;
			}
			case WwiseManager.BGM.Inside_Murias_Castle:
			{
				return AK.EVENTS.INSIDE_MURIAS_CASTLE_BGM_PLAY;
			}
			// The member is spelled Blessded and the constant BLESSED_BGM_PLAY. Callers must use
			// the member name as it stands to reach this branch.
			case WwiseManager.BGM.Blessded:
			{
				return AK.EVENTS.BLESSED_BGM_PLAY;
			}
			case WwiseManager.BGM.Vanishing_Divinity:
			{
				return AK.EVENTS.VANISHING_DIVINITY_BGM_PLAY;
			}
			case WwiseManager.BGM.Entering_the_Trial:
			{
				return AK.EVENTS.ENTERING_THE_TRIAL_BGM_PLAY;
			}
			case WwiseManager.BGM.Path_Of_Heroes:
			{
				return AK.EVENTS.PATH_OF_HEROES_BGM_PLAY;
			}
			case WwiseManager.BGM.Path_Of_Heroes_2:
			{
				return AK.EVENTS.PATH_OF_HEROES_2_BGM_PLAY;
			}
			case WwiseManager.BGM.Uneasy_Bussiness:
			{
				return AK.EVENTS.UNEASY_BUSINESS_BGM_PLAY;
			}
			case WwiseManager.BGM.Path_Of_Heroes_3:
			{
				return AK.EVENTS.PATH_OF_HEROES_3_BGM_PLAY;
			}
			// Truth_be_Told returns TRUTH_TO_BE_TOLD_BGM_PLAY, another case where the member and
			// event names differ in wording.
			case WwiseManager.BGM.Truth_be_Told:
			{
				return AK.EVENTS.TRUTH_TO_BE_TOLD_BGM_PLAY;
			}
			case WwiseManager.BGM.Eyes_Of_The_Storm:
			{
				return AK.EVENTS.EYES_OF_THE_STORM_BGM_PLAY;
			}
			case WwiseManager.BGM.Battle_of_Dumville:
			{
				return AK.EVENTS.BATTLE_OF_DUMVILLE_BGM_PLAY;
			}
			case WwiseManager.BGM.Battles_Over:
			{
				return AK.EVENTS.BATTLES_OVER_BGM_PLAY;
			}
			case WwiseManager.BGM.Friend_and_Foe_3:
			{
				return AK.EVENTS.FRIEND_AND_FOE_3_BGM_PLAY;
			}
			case WwiseManager.BGM.Puzzled:
			{
				return AK.EVENTS.PUZZLED_CUTSCENE_PLAY;
			}
			case WwiseManager.BGM.Self_Revelation:
			{
				return AK.EVENTS.SELF_REVELATION_BGM_PLAY;
			}
			// Gorias_Prison returns the same GORIAS_BGM_PLAY as Gorias above.
			case WwiseManager.BGM.Gorias_Prison:
			{
				return AK.EVENTS.GORIAS_BGM_PLAY;
			}
			case WwiseManager.BGM.After_Denial:
			{
				return AK.EVENTS.AFTER_DENIAL_BGM_PLAY;
			}
			case WwiseManager.BGM.Back_to_Targan:
			{
				return AK.EVENTS.BACK_TO_TARGAN_BGM_PLAY;
			}
			case WwiseManager.BGM.Between_Two_Flame:
			{
				return AK.EVENTS.BEETWEEN_TWO_FLAME_BGM_PLAY;
			}
			// The numbered Blessed_by_The_Flame members pair with events of the same number.
			// SearchBGM(BGM.Blessed_by_The_Flame_3), for example, returns
			// BLESSED_BY_THE_FLAME_3_BGM_PLAY, and the six members give six different IDs.
			case WwiseManager.BGM.Blessed_by_The_Flame_1:
			{
				return AK.EVENTS.BLESSED_BY_THE_FLAME_1_BGM_PLAY;
			}
			case WwiseManager.BGM.Blessed_by_The_Flame_2:
			{
				return AK.EVENTS.BLESSED_BY_THE_FLAME_2_BGM_PLAY;
			}
			case WwiseManager.BGM.Blessed_by_The_Flame_3:
			{
				return AK.EVENTS.BLESSED_BY_THE_FLAME_3_BGM_PLAY;
			}
			case WwiseManager.BGM.Blessed_by_The_Flame_4:
			{
				return AK.EVENTS.BLESSED_BY_THE_FLAME_4_BGM_PLAY;
			}
			case WwiseManager.BGM.Blessed_by_The_Flame_5:
			{
				return AK.EVENTS.BLESSED_BY_THE_FLAME_5_BGM_PLAY;
			}
			case WwiseManager.BGM.Blessed_by_The_Flame_6:
			{
				return AK.EVENTS.BLESSED_BY_THE_FLAME_6_BGM_PLAY;
			}
			case WwiseManager.BGM.Casted_Heroes:
			{
				return AK.EVENTS.CASTED_HEROES_BGM_PLAY;
			}
			// Denial and Back_and_Forth further down both return DENIAL_BGM_PLAY.
			case WwiseManager.BGM.Denial:
			{
				return AK.EVENTS.DENIAL_BGM_PLAY;
			}
			case WwiseManager.BGM.Dont_Fear_Me:
			{
				return AK.EVENTS.DONT_FEAR_ME_BGM_PLAY;
			}
			case WwiseManager.BGM.Four:
			{
				return AK.EVENTS.FOUR_BGM_PLAY;
			}
			case WwiseManager.BGM.Friend_in_Need:
			{
				return AK.EVENTS.FRIEND_IN_NEED_BGM_PLAY;
			}
			case WwiseManager.BGM.Get_Closer:
			{
				return AK.EVENTS.GET_CLOSER_BGM_PLAY;
			}
			// In_The_Nutshell and The_Requiem further down both return IN_THE_NUTSHELL_BGM_PLAY.
			case WwiseManager.BGM.In_The_Nutshell:
			{
				return AK.EVENTS.IN_THE_NUTSHELL_BGM_PLAY;
			}
			case WwiseManager.BGM.Northern_Desperation:
			{
				return AK.EVENTS.NORTHERN_DESPERATION_BGM_PLAY;
			}
			case WwiseManager.BGM.Prisonbreak_1:
			{
				return AK.EVENTS.PRISONBREAK_1_BGM_PLAY;
			}
			case WwiseManager.BGM.Prisonbreak_2:
			{
				return AK.EVENTS.PRISONBREAK_2_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Final_Path_1:
			{
				return AK.EVENTS.THE_FINAL_PATH_1_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Unbelievers:
			{
				return AK.EVENTS.THE_UNBELIEVERS_BGM_PLAY;
			}
			case WwiseManager.BGM.Tortus_Trial:
			{
				return AK.EVENTS.TORTUS_TRIAL_BGM_PLAY;
			}
			case WwiseManager.BGM.Getting_back_the_Cold:
			{
				return AK.EVENTS.GETTING_BACK_THE_COLD_BGM_PLAY;
			}
			// Crimson_Situation_1 returns CRIMSON_INSIDE_BGM_PLAY. The member and event names
			// differ, and only this case ties them together.
			case WwiseManager.BGM.Crimson_Situation_1:
			{
				return AK.EVENTS.CRIMSON_INSIDE_BGM_PLAY;
			}
			case WwiseManager.BGM.Shadow_that_Binds:
			{
				return AK.EVENTS.SHADOW_THAT_BINDS_BGM_PLAY;
			}
			case WwiseManager.BGM.Back_to_Crimson:
			{
				return AK.EVENTS.BACK_TO_CRIMSON_BGM_PLAY;
			}
			case WwiseManager.BGM.Reaching_the_Den_1:
			{
				return AK.EVENTS.REACHING_THE_DEN_1_BGM_PLAY;
			}
			case WwiseManager.BGM.Reaching_the_Den_2:
			{
				return AK.EVENTS.REACHING_THE_DEN_2_BGM_PLAY;
			}
			case WwiseManager.BGM.Entering_the_Mist:
			{
				return AK.EVENTS.ENTERING_THE_MIST_BGM_PLAY;
			}
			case WwiseManager.BGM.Inside_the_Mist:
			{
				return AK.EVENTS.INSIDE_THE_MIST_BGM_PLAY;
			}
			case WwiseManager.BGM.Family_Affair:
			{
				return AK.EVENTS.FAMILY_AFFAIR_BGM_PLAY;
			}
			case WwiseManager.BGM.Twisted_Offer:
			{
				return AK.EVENTS.TWISTED_OFFER_BGM_PLAY;
			}
			case WwiseManager.BGM.Get_Prepared:
			{
				return AK.EVENTS.GET_PREPARED_BGM_PLAY;
			}
			case WwiseManager.BGM.Regrouping:
			{
				return AK.EVENTS.REGROUPING_PLAY;
			}
			case WwiseManager.BGM.Strike_for_Mugna:
			{
				return AK.EVENTS.STRIKE_FOR_MUGNA_PLAY;
			}
			// These cases return the FIGHT_FIR_MUGNA constants as the AK.EVENTS class names them,
			// so the case text must match those identifiers exactly.
			case WwiseManager.BGM.Fight_for_Mugna_1:
			{
				return AK.EVENTS.FIGHT_FIR_MUGNA_1_BGM_PLAY;
			}
			case WwiseManager.BGM.Fight_for_Mugna_3:
			{
				return AK.EVENTS.FIGHT_FIR_MUGNA_3_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Last_Armament:
			{
				return AK.EVENTS.THE_LAST_ARMAMENT_BGM_PLAY;
			}
			case WwiseManager.BGM.Preliminary_Invasion:
			{
				return AK.EVENTS.PRELIMINARY_INVASION_BGM_PLAY;
			}
			case WwiseManager.BGM.Holding_Havoc:
			{
				return AK.EVENTS.HOLDING_HAVOC_BGM_PLAY;
			}
			case WwiseManager.BGM.Calm_before_the_Storm:
			{
				return AK.EVENTS.CALM_BEFORE_THE_STORM_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Garrison:
			{
				return AK.EVENTS.THE_GARRISON_BGM_PLAY;
			}
			case WwiseManager.BGM.Ruined_Memories:
			{
				return AK.EVENTS.RUINED_MEMORIES_BGM_PLAY;
			}
			// The_Requiem returns the IN_THE_NUTSHELL_BGM_PLAY constant, so it plays the same
			// event as In_The_Nutshell.
			case WwiseManager.BGM.The_Requiem:
			{
				return AK.EVENTS.IN_THE_NUTSHELL_BGM_PLAY;
			}
			case WwiseManager.BGM.Final_Departure:
			{
				return AK.EVENTS.FINAL_DEPARTURE_BGM_PLAY;
			}
			case WwiseManager.BGM.Deathly_Kingdom_1:
			{
				return AK.EVENTS.DEATHLY_KINGDOM_1_BGM_PLAY;
			}
			case WwiseManager.BGM.Deathly_Kingdom_2:
			{
				return AK.EVENTS.DEATHLY_KINGDOM_2_BGM_PLAY;
			}
			case WwiseManager.BGM.Behind_the_Massacre:
			{
				return AK.EVENTS.BEHIND_THE_MASSACRE_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Dun_Eideann:
			{
				return AK.EVENTS.THE_DUN_EIDEANN_BGM_PLAY;
			}
			case WwiseManager.BGM.Sign_of_Confusion:
			{
				return AK.EVENTS.SIGN_OF_CONFUSION_BGM_PLAY;
			}
			case WwiseManager.BGM.Odd_Aparatus:
			{
				return AK.EVENTS.ODD_APARATUS_BGM_PLAY;
			}
			// Back_and_Forth returns DENIAL_BGM_PLAY and gives the same ID as Denial.
			case WwiseManager.BGM.Back_and_Forth:
			{
				return AK.EVENTS.DENIAL_BGM_PLAY;
			}
			case WwiseManager.BGM.King_of_the_North_1:
			{
				return AK.EVENTS.KING_OF_THE_NORTH_1_BGM_PLAY;
			}
			case WwiseManager.BGM.King_of_the_North_2:
			{
				return AK.EVENTS.KING_OF_THE_NORTH_2_BGM_PLAY;
			}
			case WwiseManager.BGM.Firbolg_Rank:
			{
				return AK.EVENTS.FIRBOLG_RANK_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Protege_1:
			{
				return AK.EVENTS.THE_PROTEGE_1_BGM_PLAY;
			}
			case WwiseManager.BGM.The_Protege_2:
			{
				return AK.EVENTS.THE_PROTEGE_2_BGM_PLAY;
			}
			case WwiseManager.BGM.Take_Form:
			{
				return AK.EVENTS.TAKE_FORM_BGM_PLAY;
			}
			case WwiseManager.BGM.Going_Rogue:
			{
				return AK.EVENTS.GOING_ROGUE_BGM_PLAY;
			}
			// Ostia_Riot_BGM returns OSTIA_CHAOS_BGM_PLAY, which is separate from the
			// CHAOS_OUTSIDE_THE_INN_PLAY returned for Riot_Inside_Maiden_Inn.
			case WwiseManager.BGM.Ostia_Riot_BGM:
			{
				return AK.EVENTS.OSTIA_CHAOS_BGM_PLAY;
			}
			case WwiseManager.BGM.Highelm_BGM:
			{
				return AK.EVENTS.HIGHELM_BGM_PLAY;
			}
			case WwiseManager.BGM.Orrastan_BGM:
			{
				return AK.EVENTS.ORRASTAN_BGM_PLAY;
			}
			case WwiseManager.BGM.Fandor_BGM:
			{
				return AK.EVENTS.FANDOR_BGM_PLAY;
			}
			case WwiseManager.BGM.Den_Of_Thieves_BGM:
			{
				return AK.EVENTS.DEN_OF_THIEVES_PLAY;
			}
			// From here through Uwil_Battle_Boss_BGM, each boss member returns its own event, one
			// to one. The pair members such as Aria_X_Kael_Battle_Boss_BGM map to constants
			// written without the X separators.
			case WwiseManager.BGM.Klahmaran_Battle_Boss_BGM:
			{
				return AK.EVENTS.KLAHMARAN_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Arkwora_Battle_Boss_BGM:
			{
				return AK.EVENTS.ARKWORA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Gumbalad_Battle_Boss_BGM:
			{
				return AK.EVENTS.GUMBALAD_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Rogar_Enc_Battle_Boss_BGM:
			{
				return AK.EVENTS.ROGAR_ENC_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Kael_Enc_Battle_Boss_BGM:
			{
				return AK.EVENTS.KAEL_ENC_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Azzam_Enc_Battle_Boss_BGM:
			{
				return AK.EVENTS.AZZAM_ENC_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Callahan_Battle_Boss_BGM:
			{
				return AK.EVENTS.CALLAHAN_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Protege_Battle_Boss_BGM:
			{
				return AK.EVENTS.PROTEGE_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Mammoura_Battle_Boss_BGM:
			{
				return AK.EVENTS.MAMMOURA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Lucia_Battle_Boss_BGM:
			{
				return AK.EVENTS.LUCIA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Cain_Battle_Boss_BGM:
			{
				return AK.EVENTS.CAIN_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Aria_X_Kael_Battle_Boss_BGM:
			{
				return AK.EVENTS.ARIAXKAEL_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Scatia_X_Azzam_Battle_Boss_BGM:
			{
				return AK.EVENTS.SCATIAXAZZAM_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Nugaria_Battle_Boss_BGM:
			{
				return AK.EVENTS.NUGARIA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Gunther_Battle_Boss_BGM:
			{
				return AK.EVENTS.GUNTHER_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Roland_Battle_Boss_BGM:
			{
				return AK.EVENTS.ROLAND_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Vithrali_Battle_Boss_BGM:
			{
				return AK.EVENTS.VITHRALI_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Fensriga_Battle_Boss_BGM:
			{
				return AK.EVENTS.FENSRIGA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Eris_Battle_Boss_BGM:
			{
				return AK.EVENTS.ERIS_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Aria_Battle_Boss_BGM:
			{
				return AK.EVENTS.ARIA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Kael_Battle_Boss_BGM:
			{
				return AK.EVENTS.KAEL_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Azzam_Battle_Boss_BGM:
			{
				return AK.EVENTS.AZZAM_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Scatia_Battle_Boss_BGM:
			{
				return AK.EVENTS.SCATIA_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Finn_Battle_Boss_BGM:
			{
				return AK.EVENTS.FINN_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Lyon_Battle_Boss_BGM:
			{
				return AK.EVENTS.LYON_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Azgaroth_Battle_Boss_BGM:
			{
				return AK.EVENTS.AZGAROTH_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Azgaroth_ft_Kael_Battle_Boss_BGM:
			{
				return AK.EVENTS.AZGAROTH_FT_KAEL_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Dumbdi_Battle_Boss_BGM:
			{
				return AK.EVENTS.DUMBDI_BATTLE_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Uwil_Battle_Boss_BGM:
			{
				return AK.EVENTS.UWIL_BATTLE_BOSS_BGM_PLAY;
			}
			// Rampoks_Battle is the third member on RAMPOKS_BATTLE_PLAY, after Boss_Battle_2 and
			// Rampoks_Battle_Play. It is separate from Rampoks_Pendant_Eris_Mini_Boss_BGM below,
			// which has its own event.
			case WwiseManager.BGM.Rampoks_Battle:
			{
				return AK.EVENTS.RAMPOKS_BATTLE_PLAY;
			}
			// Each mini-boss member from here through Klahmaran_Mini_Boss_BGM returns a constant
			// of its own. Klahmaran_Mini_Boss_BGM and Klahmaran_Battle_Boss_BGM, for example, give
			// different IDs.
			case WwiseManager.BGM.Clowther_Mini_Boss_BGM:
			{
				return AK.EVENTS.CLOWTHER_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Clowther3_Mini_Boss_BGM:
			{
				return AK.EVENTS.CLOWTHER3_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Flurdiaanum_Mom_Mini_Boss_BGM:
			{
				return AK.EVENTS.FLURDIAANUM_MOM_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Rampoks_Pendant_Eris_Mini_Boss_BGM:
			{
				return AK.EVENTS.RAMPOKS_PENDANT_ERIS_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.King_Ruggamsh_Mini_Boss_BGM:
			{
				return AK.EVENTS.KING_RUGGAMSH_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Steel_Ayyler_Mini_Boss_BGM:
			{
				return AK.EVENTS.STEEL_AYYLER_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.King_Sorajund_Mini_Boss_BGM:
			{
				return AK.EVENTS.KING_SORAJUND_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Queen_Truliorre_Mini_Boss_BGM:
			{
				return AK.EVENTS.QUEEN_TRULIORRE_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Holy_Flurdiaanum_Mini_Boss_BGM:
			{
				return AK.EVENTS.HOLY_FLURDIAANUM_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Montage_Lontarm_Mini_Boss_BGM:
			{
				return AK.EVENTS.MONTAGE_LONTARM_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Queen_Smutar_Mini_Boss_BGM:
			{
				return AK.EVENTS.QUEEN_SMUTAR_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Queen_Narruba_Sulja_Mini_Boss_BGM:
			{
				return AK.EVENTS.QUEEN_NARRUBA_SULJA_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Queen_Mefetha_Mini_Boss_BGM:
			{
				return AK.EVENTS.QUEEN_MEFETHA_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Kluberahamh_Mini_Boss_BGM:
			{
				return AK.EVENTS.KLUBERAHAMH_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Ablumors_Mini_Boss_BGM:
			{
				return AK.EVENTS.ABLUMORS_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Gryphon_Mini_Boss_BGM:
			{
				return AK.EVENTS.GRYPHON_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Dark_Ruggamsh_Mini_Boss_BGM:
			{
				return AK.EVENTS.DARK_RUGGAMSH_MINI_BOSS_BGM_PLAY;
			}
			case WwiseManager.BGM.Klahmaran_Mini_Boss_BGM:
			{
				return AK.EVENTS.KLAHMARAN_MINI_BOSS_BGM_PLAY;
			}
			// Altea_BGM returns ALTEA_BGM_PLAY and is separate from Althea, which returns
			// PLAY_TEL_HARAN.
			case WwiseManager.BGM.Altea_BGM:
			{
				return AK.EVENTS.ALTEA_BGM_PLAY;
			}
			// Altered_BGM returns ALTERED_DIMENSION_BGM_PLAY, the last explicit mapping before the
			// default branch.
			case WwiseManager.BGM.Altered_BGM:
			{
				return AK.EVENTS.ALTERED_DIMENSION_BGM_PLAY;
			}
			// Reached by any BGM value that has no case above: a member given no mapping, or an
			// integer cast to the enum that names no member. Returning 0 instead of throwing means
			// the method always returns normally. Callers that want to spot an unmapped track must
			// check for 0 themselves before passing the value on.
			default:
			{
				return 0;
			}
		}
	}
}
