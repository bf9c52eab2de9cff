/*
 * Maps the game's sound enums for minigames, grimoire items and cutscenes to event ID constants in
 * AK.EVENTS, and sends play and stop requests for them to the uint-based PlaySFX overload,
 * optionally tied to a GameObject. Play requests look their ID up in per-category dictionaries
 * held on the class. Stop requests instead call the switch-based stop lookups directly and post
 * whatever ID comes back through the same PlaySFX path, so stopping a sound means posting a
 * separate stop event. Ambience sounds are tracked in a shared list, so each one is started once
 * and stopped only if it was started.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class WwiseManager : MonoBehaviour
{
    #region ARCANA STUFF
    public uint SearchStopArcanaFX(ArcanaFX f)
    {
       return 0; 
    }

    
    #endregion

    #region MINIGAME STUFF

    /// <summary>
    /// Takes its event ID from MinigameFXDictionary rather than from SearchMinigameFX, so the
    /// dictionary contents decide what plays. There is no ContainsKey guard here, unlike the
    /// cutscene overloads, so every MinigameFX passed in needs an entry in that dictionary.
    /// </summary>
    public void PlaySFX(MinigameFX f)
    {
        PlaySFX(MinigameFXDictionary[f]);
    }

    /// <summary>
    /// Does the same dictionary lookup as the one-argument overload, then passes g on to the
    /// GameObject overload of PlaySFX. The same rule applies: f must have a dictionary entry.
    /// </summary>
    public void PlaySFX(MinigameFX f, GameObject g)
    {
        PlaySFX(MinigameFXDictionary[f], g);
    }

    /// <summary>
    /// Stops a sound by posting the matching stop event through PlaySFX, not through a separate
    /// stop call. For example, BEU_ChargeAttack resolves to CHARGE_STOP and that ID is played.
    /// Values without a stop mapping, such as Fencing_Win, resolve to 0, and PlaySFX receives 0.
    /// The dictionary is not consulted here, so a missing entry does not prevent this call.
    /// </summary>
    public void StopSFX(MinigameFX f)
    {
        PlaySFX(this.SearchStopMinigameFX(f));
    }

    /// <summary>
    /// A flat switch from each MinigameFX value to one event ID. The enum prefix (BEU_, Shopping_,
    /// Fencing_, Fishing_, TargetHit_, War_) groups the cases by minigame. A value not listed falls
    /// to default and yields 0, the same sentinel the other lookups return for "no event". Several
    /// values share an ID, so changing one of those constants changes every value mapped to it.
    /// </summary>
    public uint SearchMinigameFX(MinigameFX f)
    {
        switch (f)
        {
            case MinigameFX.BEU_ChargeAttack:
                return AK.EVENTS.CHARGE_PLAY;
            case MinigameFX.BEU_DashMove:
                return AK.EVENTS.DASH;
            case MinigameFX.BEU_Die:
                return AK.EVENTS.DIE;
            case MinigameFX.BEU_ItemPowerUp:
                return AK.EVENTS.ITEM_POWER_UP;
            case MinigameFX.BEU_Jump:
                return AK.EVENTS.LONCAT;
            case MinigameFX.BEU_MonsterDie:
                return AK.EVENTS.MONSTER_MATI;
            case MinigameFX.BEU_SpecialAttack:
                return AK.EVENTS.SPECIAL_ATTACK;
            case MinigameFX.BEU_SwordAttack:
                return AK.EVENTS.SWORD_ATTACK;
            case MinigameFX.BEU_Slash:
                return AK.EVENTS.SWORD_ATTACK_FAIL;
            case MinigameFX.BEU_Monster_Attack1:
                return AK.EVENTS.MONSTER_BUSTER_FLURDIAANUM_ATTACK;
            case MinigameFX.BEU_Monster_Attack2:
                return AK.EVENTS.MONSTER_BUSTER_KOJVAANA_ATTACK;
            case MinigameFX.BEU_Monster_Attack3:
                return AK.EVENTS.MONSTER_BUSTER_LONTARM_ATTACK;
            case MinigameFX.BEU_Monster_Attack4:
                return AK.EVENTS.MONSTER_BUSTER_RUGGAMSH_ATTACK;
            case MinigameFX.BEU_TrapDamage:
                return AK.EVENTS.FIRE_TRAP;
            case MinigameFX.BEU_TrapDarkMagic:
                return AK.EVENTS.BLACK_MAGIC_TRAP;
            case MinigameFX.BEU_TrapSlow:
                return AK.EVENTS.FREEZE_TRAP;
            case MinigameFX.BEU_TrapStun:
                return AK.EVENTS.PINK_TRAP;
            case MinigameFX.Shopping_Answer_Correct:
                return AK.EVENTS.CORRECT_ANSWER;
            case MinigameFX.Shopping_Answer_Wrong:
                return AK.EVENTS.WRONG_ANSWER;
            case MinigameFX.Shopping_Timeout:
                return AK.EVENTS.TIME_OUT;
            case MinigameFX.Fencing_Start:
                return AK.EVENTS.FENCING_START;
            case MinigameFX.Fencing_Slash:
                return AK.EVENTS.FENCING_SLASH;
            // Fencing_Pierce maps to the same FENCING_SLASH event as Fencing_Slash, so the two
            // actions sound identical unless this case is given its own ID.
            case MinigameFX.Fencing_Pierce:
                return AK.EVENTS.FENCING_SLASH;
            case MinigameFX.Fencing_Score:
                return AK.EVENTS.FENCING_SCORE;
            case MinigameFX.Fencing_Select:
                return AK.EVENTS.FENCING_SELECT;
            case MinigameFX.Fencing_Ulti_Start:
                return AK.EVENTS.FENCING_PAUSE_ZOOM;
            case MinigameFX.Fencing_Clash:
                return AK.EVENTS.FENCING_CLASH;
            case MinigameFX.Fencing_Win:
                return AK.EVENTS.FENCING_WIN;
            case MinigameFX.Fencing_Lose:
                return AK.EVENTS.FENCING_LOSE;
            case MinigameFX.Fencing_Jump:
                return AK.EVENTS.FENCING_JUMP;
            case MinigameFX.Fishing_PerfectHit:
                return AK.EVENTS.CURSOR_POINT_TIME_HIT;

            case MinigameFX.Fishing_GetFish:
                return AK.EVENTS.DAPET_IKAN;

            case MinigameFX.Fishing_GoodHit:
                return AK.EVENTS.GOOD;
            // Fishing_BadHit and Fishing_MissHit both resolve to MISS, so the two outcomes cannot
            // be told apart by sound.
            case MinigameFX.Fishing_BadHit:
                return AK.EVENTS.MISS;
            case MinigameFX.Fishing_MissHit:
                return AK.EVENTS.MISS;
            case MinigameFX.Fishing_FishPopup:
                return AK.EVENTS.POP_UP_GAMBAR_IKAN;
            case MinigameFX.Fishing_CastBait:
                return AK.EVENTS.LEMPAR_PANCING;
            case MinigameFX.Fishing_PowerBar:
                return AK.EVENTS.POWER_BAR;
            // TargetHit_Charge reuses CHARGE_PLAY from BEU_ChargeAttack, and SearchStopMinigameFX
            // gives both values CHARGE_STOP, so stopping either charge posts the same stop event.
            case MinigameFX.TargetHit_Charge:
                return AK.EVENTS.CHARGE_PLAY;
            case MinigameFX.TargetHit_KnifeThrowing:
                return AK.EVENTS.LEMPAR_PISAU;
            case MinigameFX.TargetHit_Explode:
                return AK.EVENTS.TARGET_EXPLODE;
            case MinigameFX.TargetHit_StoneHit:
                return AK.EVENTS.STONE_HIT;
            case MinigameFX.War_Arcana:
                return AK.EVENTS.WAR_ARCANA;
            case MinigameFX.War_Blast:
                return AK.EVENTS.WAR_BLAST;
            case MinigameFX.War_Cancel:
                return AK.EVENTS.WAR_CANCEL;
            case MinigameFX.War_Clash_Gada:
                return AK.EVENTS.WAR_CLASH_GADA;
            case MinigameFX.War_Clash_Panah:
                return AK.EVENTS.WAR_CLASH_PANAH;
            case MinigameFX.War_Clash_Panah_Gryphon:
                return AK.EVENTS.WAR_CLASH_PANAH_GRYPHON;
            case MinigameFX.War_Clash_Panah_Tombak:
                return AK.EVENTS.WAR_CLASH_PANAH_TOMBAK;
            case MinigameFX.War_Clash_Pedang:
                return AK.EVENTS.WAR_CLASH_PEDANG;
            case MinigameFX.War_Clash_Pisau:
                return AK.EVENTS.WAR_CLASH_PISAU;
            case MinigameFX.War_Confirm:
                return AK.EVENTS.WAR_CONFIRM;
            case MinigameFX.War_Cursor:
                return AK.EVENTS.WAR_CURSOR;
            case MinigameFX.War_Debuf:
                return AK.EVENTS.WAR_DEBUF;
            case MinigameFX.War_Lose_Fanfare:
                return AK.EVENTS.WAR_LOSE_FANFARE;
            case MinigameFX.War_Pion_Moving:
                return AK.EVENTS.WAR_PION_MOVING;
            case MinigameFX.War_Pop_Up_Attack:
                return AK.EVENTS.WAR_POP_UP_ATTACK;
            case MinigameFX.War_Ranjau_Woosh:
                return AK.EVENTS.WAR_RANJAU_WOOSH;
            case MinigameFX.War_Start:
                return AK.EVENTS.WAR_START;
            case MinigameFX.Win_Fanfare:
                return AK.EVENTS.WIN_FANFARE;
            case MinigameFX.War_Death:
                return AK.EVENTS.WAR_DEATH;
            // Unlisted values, and any value cast into the enum from an out-of-range number, end
            // up here and return 0 instead of throwing.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only BEU_ChargeAttack and TargetHit_Charge produce a non-zero result, both CHARGE_STOP.
    /// Every other MinigameFX returns 0. A new minigame sound that needs stopping must be added
    /// here as well as to SearchMinigameFX, otherwise StopSFX posts 0.
    /// </summary>
    public uint SearchStopMinigameFX(MinigameFX f)
    {
        switch (f)
        {
            case MinigameFX.BEU_ChargeAttack:
                return AK.EVENTS.CHARGE_STOP;
            case MinigameFX.TargetHit_Charge:
                return AK.EVENTS.CHARGE_STOP;
            // The explicit Fencing_Win and Fencing_Lose cases return the same 0 as the default
            // case, so StopSFX with either value posts ID 0, exactly as for an unlisted value.
            case MinigameFX.Fencing_Win:
                return 0;
            case MinigameFX.Fencing_Lose:
                return 0;
            default:
                return 0;
        }
    }
    #endregion

    #region ITEM GRIMOIRE

    /// <summary>
    /// Plays the ID stored for f in ItemFXDictionary. Like the minigame overloads it indexes
    /// without a ContainsKey check, so f must be present in that dictionary.
    /// </summary>
    public void PlaySFX(ItemGrimoireFX f)
    {
        PlaySFX(ItemFXDictionary[f]);
    }

    /// <summary>
    /// Same lookup as the one-argument grimoire overload, with g passed on so the event is tied to
    /// that GameObject.
    /// </summary>
    public void PlaySFX(ItemGrimoireFX f, GameObject g)
    {
        PlaySFX(ItemFXDictionary[f], g);
    }

    public void StopSFX(ItemGrimoireFX f)
    {
    }

    /// <summary>
    /// Only four ItemGrimoireFX values have an event here: Bloodstone, Crossbone, Debuff and Buff.
    /// Any other value returns 0. Debuff and Buff reuse character-action events rather than
    /// item-specific ones, so changing those constants also changes the item sounds.
    /// </summary>
    public uint SearchItemFX(ItemGrimoireFX f)
    {
        switch (f)
        {
            case ItemGrimoireFX.Bloodstone:
                return AK.EVENTS.BLOODSTONE;

            case ItemGrimoireFX.Crossbone:
                return AK.EVENTS.CROSSBONE;

            case ItemGrimoireFX.Debuff:
                return AK.EVENTS.SIR_CALLAHAN_USING_ITEM;

            case ItemGrimoireFX.Buff:
                return AK.EVENTS.SIR_CALLAHAN_CHANNELING;

            default:
                return 0;
        }
    }

    public uint SearchStopUIFX(ItemGrimoireFX f)
    {
        return 0;
    }
    #endregion

    #region CUTSCENE

    /// <summary>
    /// Checks ContainsKey before indexing, so a CutsceneFX with no dictionary entry is silently
    /// skipped instead of reaching the indexer. Removing this check would make a missing entry fail
    /// the same way the minigame and grimoire overloads would.
    /// </summary>
    public void PlaySFX(CutsceneFX f)
    {
        if (CutsceneFXDictionary.ContainsKey(f))
        {
            PlaySFX(CutsceneFXDictionary[f]);
        }
    }

    /// <summary>
    /// Same guarded lookup as the one-argument cutscene overload, passing g through. An unknown key
    /// produces no call at all.
    /// </summary>
    public void PlaySFX(CutsceneFX f, GameObject g)
    {
        if (CutsceneFXDictionary.ContainsKey(f))
        {
            PlaySFX(CutsceneFXDictionary[f], g);
        }
    }

    /// <summary>
    /// Posts the stop event from SearchStopCutsceneSound through PlaySFX. For example,
    /// Snow_Storm_Rahas_Cave_Cutscene resolves to SNOW_STORM_RAHAS_CAVE_CUTSCENE_STOP, while
    /// Earthquake has no stop case and resolves to 0. Unlike the play overloads, this path checks
    /// nothing, so 0 reaches PlaySFX for any value without a stop event.
    /// </summary>
    public void StopSFX(CutsceneFX f)
    {
        PlaySFX(this.SearchStopCutsceneSound(f));
    }

    /// <summary>
    /// A one-to-one switch from CutsceneFX to a play event ID, with 0 for anything unlisted. Where
    /// an event constant ends in _PLAY, the same CutsceneFX usually has a _STOP counterpart in
    /// SearchStopCutsceneSound, and the two switches must be kept in step when such a pair is added
    /// or renamed.
    /// </summary>
    public uint SearchCutsceneSound(CutsceneFX f)
    {
        switch (f)
        {
            case CutsceneFX.Arkwora_Voice:
                return AK.EVENTS.ARKWORA_VOICE;
            case CutsceneFX.Before_Aria_Appear:
                return AK.EVENTS.BEFORE_ARIA_APPEAR;
            case CutsceneFX.Blacksmith:
                return AK.EVENTS.BLACKSMITH;
            case CutsceneFX.Blood_Splash_Rahas_Cave_Cutscene:
                return AK.EVENTS.BLOOD_SPLASH_RAHAS_CAVE_CUTSCENE;
            case CutsceneFX.Clowthers_Sound:
                return AK.EVENTS.CLOWTHERS_SOUND;
            case CutsceneFX.Clowthers_wing_down:
                return AK.EVENTS.CLOWTHERS_WING_DOWN;
            case CutsceneFX.Clowthers_wing_up:
                return AK.EVENTS.CLOWTHERS_WING_UP;
            case CutsceneFX.Dream_Geddo_Face_Zoom_In_Cutscene:
                return AK.EVENTS.DREAM_GEDDO_FACE_ZOOM_IN_CUTSCENE;
            case CutsceneFX.Dringrs_Keep_Ground:
                return AK.EVENTS.DRINGRS_KEEP_GROUND;
            case CutsceneFX.Earthquake:
                return AK.EVENTS.EARTHQUAKE;
            case CutsceneFX.Finn_Cough:
                return AK.EVENTS.FINN_COUGH;
            case CutsceneFX.Finn_Drinking:
                return AK.EVENTS.FINN_DRINKING;
            case CutsceneFX.Horor_Scream:
                return AK.EVENTS.HOROR_SCREAM_DRINGRS_KEEP_ENTRANCE;
            case CutsceneFX.Magic_Eris_Explotion:
                return AK.EVENTS.MAGIC_ERIS_EXPLOTION;
            case CutsceneFX.Munerator_Hit_Finn:
                return AK.EVENTS.MUNERATOR_HIT_FINN;
            case CutsceneFX.Nutt:
                return AK.EVENTS.NUTT;
            case CutsceneFX.Rampoks_Hit_Finn_Cutscene:
                return AK.EVENTS.RAMPOKS_HIT_FINN_CUTSCENE;
            // This value has a play/stop pair: the _PLAY event here and the _STOP event in
            // SearchStopCutsceneSound under the same CutsceneFX key.
            case CutsceneFX.Snow_Storm_Rahas_Cave_Cutscene:
                return AK.EVENTS.SNOW_STORM_RAHAS_CAVE_CUTSCENE_PLAY;
            case CutsceneFX.Sword_Slash:
                return AK.EVENTS.SWORD_SLASH;
            case CutsceneFX.Unsheath_Weapon_Rampoks:
                return AK.EVENTS.UNSHEATH_WEAPON_RAMPOKS;
            case CutsceneFX.White_Splash_Cutscene:
                return AK.EVENTS.LAZARUS_WHITE_SPLASH;
            case CutsceneFX.Geddo_Battle_with_Rampoks:
                return AK.EVENTS.GEDDO_BATTLE_WITH_RAMPOKS_PLAY;
            case CutsceneFX.Geddo_Slash_by_Rampoks:
                return AK.EVENTS.GEDDO_SLASH_BY_RAMPOKS;
            case CutsceneFX.Klahmaran_Fall:
                return AK.EVENTS.KLAHMARAN_FALL_BEFORE_DEATH;
            case CutsceneFX.Klahmaran_Death:
                return AK.EVENTS.KLAHMARAN_DEATH_SCREAM;
            case CutsceneFX.Eris_Slurp:
                return AK.EVENTS.ERIS_SLURP_SOUND;
            case CutsceneFX.Rampoks_Laugh:
                return AK.EVENTS.RAMPOKS_LAUGHING_AT_RAHAS_CAVE;
            case CutsceneFX.Shaking_Eris_Angry:
                return AK.EVENTS.SHAKING_ERIS_ANGRY_PLAY;
            case CutsceneFX.Rampoks_Dead_by_Eris:
                return AK.EVENTS.RAMPOKS_DEAD_BY_ERIS_POWER;
            case CutsceneFX.Eris_Heal_Aria:
                return AK.EVENTS.ERIS_HEAL_ARIA;
            case CutsceneFX.Ship_Destroy_Arkwora:
                return AK.EVENTS.WOOD_SHIP_DESTROYED_BY_ARKWORA_WATER_SPLASHES;
            case CutsceneFX.Dunabad_Chaos:
                return AK.EVENTS.SFX_CHAOS_DUNABAD_DOCK_PLAY;
            case CutsceneFX.Kael_White_Sword:
                return AK.EVENTS.KAEL_WHITE_SWORD_SLASH_AFTER_BATTLE_WITH_ARKWORA;
            case CutsceneFX.Arkwora_Bleeding:
                return AK.EVENTS.ARKWORA_BLEEDING_BY_KAEL;
            case CutsceneFX.Eris_Heal_Kael:
                return AK.EVENTS.ERIS_HEAL_KAEL_PLAY;
            case CutsceneFX.Hero_of_Dunabad_SFX:
                return AK.EVENTS.HERO_OF_DUNABAD_APPLAUSE;
            case CutsceneFX.Trumpet_Tribune:
                return AK.EVENTS.TRUMPET_TRIBUN_ARENA;
            case CutsceneFX.Monster_Hitted:
                return AK.EVENTS.MONSTER_HITTED;
            case CutsceneFX.Finishing_Crowd:
                return AK.EVENTS.FINISHING_AND_CROWD_SOUND;
            case CutsceneFX.Gumbalad_Scream:
                return AK.EVENTS.GUMBALAD_SCREAM;
            case CutsceneFX.Finn_vs_Kael:
                return AK.EVENTS.SANGKAKALA_FINN_VS_KAEL;
            case CutsceneFX.Kael_Slash_mayor:
                return AK.EVENTS.KAEL_SLASH_MAJOR;
            case CutsceneFX.Whispering_sound:
                return AK.EVENTS.WHISPERING_SOUND_AT_FINIAS_ENTRANCE_PLAY;
            case CutsceneFX.Protege_Ritual:
                return AK.EVENTS.PROTEGE_RITUAL;
            case CutsceneFX.Protege_Spell:
                return AK.EVENTS.PROTEGE_SPELL;
            case CutsceneFX.Protege_Bigger_Quake:
                return AK.EVENTS.BIGGER_EARTHQUAKE_PROTEGE;
            case CutsceneFX.Morning_Bird_SFX:
                return AK.EVENTS.MORNING_BIRD_SFX;
            case CutsceneFX.Raider_Stabself:
                return AK.EVENTS.RAIDERS_LEADER_STAB_HIMSELF;
            case CutsceneFX.Dringr_FlyBy:
                return AK.EVENTS.CLOWTHERS_SHADOW_CUTSCENE;
            case CutsceneFX.Klahmaran_Ground_Slam:
                return AK.EVENTS.KLAHMARAN_HIT_GROUND_INTRO;
            case CutsceneFX.Geddo_Appear:
                return AK.EVENTS.GEDDO_SOUL_APPEAR;
            case CutsceneFX.Arkwora_Attack_Eris:
                return AK.EVENTS.ARKWORA_ATTACK;
            case CutsceneFX.Kael_Jump_Arkwora:
                return AK.EVENTS.KAEL_JUMP_INTO_ARKWORA;
            // Fandor_trumpet shares TRUMPET_TRIBUN_ARENA with Trumpet_Tribune, so both cutscene
            // cues fire the same event.
            case CutsceneFX.Fandor_trumpet:
                return AK.EVENTS.TRUMPET_TRIBUN_ARENA;
            case CutsceneFX.WhiteSplash_Scatia:
                return AK.EVENTS.WHITE_SPLASH_SCATIA_CUTSCENE;
            case CutsceneFX.AriaShot_Protege:
                return AK.EVENTS.DEATHLY_FORM_ARIA_SHOT_PROTEGE;
            case CutsceneFX.Protege_FireBlast:
                return AK.EVENTS.PROTEGE_FIRE_BLAST_CUTSCENE;
            case CutsceneFX.Protege_Shield:
                return AK.EVENTS.SCATIA_SHOOT_PROTEGE;
            case CutsceneFX.Cupboard_Crash:
                return AK.EVENTS.WOOD_CUPBOARD_CRASH;
            case CutsceneFX.Leader_Slash_Local_Folk:
                return AK.EVENTS.LEADER_SLASH_LOCAL_FOLK;
            case CutsceneFX.Eris_Channeling_Astoukar:
                return AK.EVENTS.ERIS_CHANELLING_ASTOUKAR_PLAY;
            case CutsceneFX.Astoukar_Red_Particle:
                return AK.EVENTS.ASTOUKAR_RED_PARTICLE;
            case CutsceneFX.White_Splash_Drahvanir:
                return AK.EVENTS.WHITE_SPLASH_DRALVAHNIIR;
            case CutsceneFX.Eris_Heal_Lantoine:
                return AK.EVENTS.ERIS_HEAL_LANTOINE_PLAY;
            case CutsceneFX.Blessed_SFX:
                return AK.EVENTS.BLESSED_SFX;
            case CutsceneFX.White_Fog_Trial:
                return AK.EVENTS.WHITE_FOG_STARTING_TRIAL_SFX;
            case CutsceneFX.Path_of_Heroes_DarkEnergy:
                return AK.EVENTS.PATH_OF_HEROES_DARK_ENERGY_PLAY;
            case CutsceneFX.Eris_Heal_Azzam_Scatia:
                return AK.EVENTS.ERIS_HEAL_AZAM_SCATIA_PLAY;
            case CutsceneFX.Roshua_Tree_Armament:
                return AK.EVENTS.ROSHUA_TREE_ARMAMENT_PLAY;
            case CutsceneFX.Roshua_Tree_Armament_Dissapear:
                return AK.EVENTS.ROSHUA_TREE_ARMAMENT_DISAPPEAR;
            case CutsceneFX.Armament_Hit_Ground:
                return AK.EVENTS.ARMAMENT_HIT_GROUND_SFX;
            case CutsceneFX.Receive_Kael_Letter:
                return AK.EVENTS.RECEIVE_KAEL_LETTER_SFX;
            case CutsceneFX.Finn_Slashed:
                return AK.EVENTS.FINN_SLASHED;
            case CutsceneFX.Aria_Shoot_Finn:
                return AK.EVENTS.ARIA_SHOOT_FINN;
            case CutsceneFX.Ice_Break:
                return AK.EVENTS.ICE_BREAK_PLAY;
            case CutsceneFX.explosion:
                return AK.EVENTS.EXPLOTION_SIDE_QUEST;
            case CutsceneFX.Finn_Armament_Appear:
                return AK.EVENTS.FINN_ARMAMENT_APPEAR;
            case CutsceneFX.Finn_Dringr_Flame:
                return AK.EVENTS.FINN_DRINGR_FLAME;
            case CutsceneFX.Scatia_Spear_Hit_Ground:
                return AK.EVENTS.SCATIA_SPEAR_HIT_GROUND;
            case CutsceneFX.The_Final_Path_White_Splash:
                return AK.EVENTS.THE_FINAL_PATH_WHITE_SPLASH;
            case CutsceneFX.Tortus_Trial_Scatia_Spear:
                return AK.EVENTS.TORTUS_TRIAL_SCATIA_SPEAR;
            case CutsceneFX.Tortus_Earthquake:
                return AK.EVENTS.TORTUS_EARTHQUAKE;
            case CutsceneFX.Tree_Opened:
                return AK.EVENTS.TREE_OPENED;
            case CutsceneFX.Scatia_Fire:
                return AK.EVENTS.SCATIA_FIRE_PLAY;
            case CutsceneFX.Baby_Eris:
                return AK.EVENTS.BABY_ERIS;
            case CutsceneFX.Dumbdi_Scream:
                return AK.EVENTS.DUMDI_SCREAM_AT_REACHING_THE_DEN_1;
            case CutsceneFX.Dumbdi_Attack:
                return AK.EVENTS.DUMDI_ATTACK_AT_REACHING_THE_DEN_1;
            case CutsceneFX.Kael_Slash_Nugaria:
                return AK.EVENTS.KAEL_SLASH_NUGARIA;
            case CutsceneFX.Firbolg_Scream_Last_Armament:
                return AK.EVENTS.FIR_BLOG_SCREAM_AT_THE_LAST_ARMAMENT;
            case CutsceneFX.Eris_Channeling_at_Fandor:
                return AK.EVENTS.ERIS_CHANNELING_AT_FANDOR_PLAY;
            case CutsceneFX.Aria_Shoot_Roland:
                return AK.EVENTS.ARIA_SHOOT_ROLLAND;
            case CutsceneFX.Roland_Guard:
                return AK.EVENTS.ROLAND_GUARD;
            case CutsceneFX.Roland_Fire_Guard:
                return AK.EVENTS.ROLAND_FIRE_GUARD_PLAY;
            case CutsceneFX.Roland_Attack_at_Behind:
                return AK.EVENTS.ROLAND_ATTACK_AT_BEHIND_THE_MASSARE;
            case CutsceneFX.Roland_Channeling_Cutscene:
                return AK.EVENTS.ROLAND_CHANNELING_AT_KING_OF_THE_NORTH_1_PLAY;
            case CutsceneFX.Kael_Attack_King:
                return AK.EVENTS.KAEL_ATTACK_AT_KING_OF_THE_NORTH_2;
            case CutsceneFX.Finn_Attack_King:
                return AK.EVENTS.FINN_ATTACK_AT_KING_OF_THE_NORTH_2;
            case CutsceneFX.Aria_Attack_King:
                return AK.EVENTS.ARIA_ATTACK_AT_KING_OF_THE_NORTH_2;
            case CutsceneFX.Aria_Attack_Protege:
                return AK.EVENTS.ARIA_ATTACK_AT_THE_PROTEGE_1;
            case CutsceneFX.Protege_Channeling:
                return AK.EVENTS.PROTEGE_CHANNELING_AT_THE_PROTEGE_1_PLAY;
            case CutsceneFX.Asgaroth_Zoom:
                return AK.EVENTS.AZGAROTH_ZOOM;
            case CutsceneFX.Asgaroth_Appear:
                return AK.EVENTS.AZGAROTH_APPEAR;
            case CutsceneFX.Asgaroth_Attack_at_Protege:
                return AK.EVENTS.ASGAROTH_ATTACK_AT_THE_PROTEGE_2;
            case CutsceneFX.Asgaroth_Particle:
                return AK.EVENTS.AZGAROTH_PARTICLE_LOOP_PLAY;
            case CutsceneFX.Kael_Attack_GoingRogue:
                return AK.EVENTS.KAEL_ATTACK_AT_GOING_ROUGE;
            case CutsceneFX.Kael_Suicide:
                return AK.EVENTS.KAEL_SUICIDE;
            case CutsceneFX.Kael_Soul:
                return AK.EVENTS.KAEL_SOUL;
            case CutsceneFX.Asgaroth_Intro:
                return AK.EVENTS.ASGAROTH_INTRO_AT_GOING_ROUGE;
            case CutsceneFX.Asgaroth_Scream:
                return AK.EVENTS.ASGAROTH_SCREAM_AT_GOING_ROUGE_PLAY;
            case CutsceneFX.Finn_Attack:
                return AK.EVENTS.FINN_ATTACK_AT_BEHIND_THE_MASSACRE;
            case CutsceneFX.Enter_the_Portal:
                return AK.EVENTS.ENTER_THE_PORTAL;
            case CutsceneFX.Shield_Break:
                return AK.EVENTS.SHIELD_BREAK;
            case CutsceneFX.Aria_Give_Water_Finn:
                return AK.EVENTS.ARIA_GIVE_WATER_SKINN_TO_FINN;
            // Returning 0 for unknown values lets callers and dictionary builders treat 0 as "no
            // event" without having to catch an exception.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Exactly 20 CutsceneFX values have a stop event, each the counterpart of that value's play
    /// event in SearchCutsceneSound. Every other value returns 0. Both switches are keyed by the
    /// same enum value, so a new stoppable cutscene sound needs a case in each.
    /// </summary>
    public uint SearchStopCutsceneSound(CutsceneFX f)
    {
        switch (f)
        {
            case CutsceneFX.Hero_of_Dunabad_SFX:
                return AK.EVENTS.HERO_OF_DUNABAD_APPLAUSE_STOP;
            case CutsceneFX.Snow_Storm_Rahas_Cave_Cutscene:
                return AK.EVENTS.SNOW_STORM_RAHAS_CAVE_CUTSCENE_STOP;
            case CutsceneFX.Geddo_Battle_with_Rampoks:
                return AK.EVENTS.GEDDO_BATTLE_WITH_RAMPOKS_STOP;
            case CutsceneFX.Shaking_Eris_Angry:
                return AK.EVENTS.SHAKING_ERIS_ANGRY_STOP;
            case CutsceneFX.Dunabad_Chaos:
                return AK.EVENTS.SFX_CHAOS_DUNABAD_DOCK_STOP;
            case CutsceneFX.Eris_Heal_Kael:
                return AK.EVENTS.ERIS_HEAL_KAEL_STOP;
            case CutsceneFX.Whispering_sound:
                return AK.EVENTS.WHISPERING_SOUND_AT_FINIAS_ENTRANCE_STOP;
            case CutsceneFX.Eris_Channeling_Astoukar:
                return AK.EVENTS.ERIS_CHANELLING_ASTOUKAR_STOP;
            case CutsceneFX.Eris_Heal_Lantoine:
                return AK.EVENTS.ERIS_HEAL_LANTOINE_STOP;
            case CutsceneFX.Eris_Heal_Azzam_Scatia:
                return AK.EVENTS.ERIS_HEAL_AZAM_SCATIA_STOP;
            case CutsceneFX.Path_of_Heroes_DarkEnergy:
                return AK.EVENTS.PATH_OF_HEROES_DARK_ENERGY_STOP;
            case CutsceneFX.Roshua_Tree_Armament:
                return AK.EVENTS.ROSHUA_TREE_ARMAMENT_STOP;
            case CutsceneFX.Ice_Break:
                return AK.EVENTS.ICE_BREAK_STOP;
            case CutsceneFX.Scatia_Fire:
                return AK.EVENTS.SCATIA_FIRE_STOP;
            case CutsceneFX.Eris_Channeling_at_Fandor:
                return AK.EVENTS.ERIS_CHANNELING_AT_FANDOR_STOP;
            case CutsceneFX.Roland_Fire_Guard:
                return AK.EVENTS.ROLAND_FIRE_GUARD_STOP;
            case CutsceneFX.Roland_Channeling_Cutscene:
                return AK.EVENTS.ROLAND_CHANNELING_AT_KING_OF_THE_NORTH_1_STOP;
            case CutsceneFX.Protege_Channeling:
                return AK.EVENTS.PROTEGE_CHANNELING_AT_THE_PROTEGE_1_STOP;
            case CutsceneFX.Asgaroth_Particle:
                return AK.EVENTS.AZGAROTH_PARTICLE_LOOP_STOP;
            case CutsceneFX.Asgaroth_Scream:
                return AK.EVENTS.ASGAROTH_SCREAM_AT_GOING_ROUGE_STOP;
            default:
                return 0;
        }
    }
    #endregion

    #region AMBIENCE

    /// <summary>
    /// Treats _AmbienceList as a set of currently playing ambience sounds. A second Add of the same
    /// value is ignored, so the sound is not started twice, and the list holds at most one entry
    /// per value while it is only changed through these two methods.
    /// </summary>
    public void AmbienceAdd(AmbienceFX sfx)
    {
        // List.Exists runs a linear scan with the predicate. Comparing enum values with == matches
        // by value, so any instance of the same AmbienceFX counts as already present.
        if (!_AmbienceList.Exists(element => element == sfx))
        {
            // The sound is started before the list is updated. If PlaySFX throws, the value is
            // never recorded, so a later AmbienceAdd will try to start it again rather than
            // treating it as playing.
            PlaySFX(sfx);
           _AmbienceList.Add(sfx);
        }
    }

    /// <summary>
    /// Stops an ambience sound only if AmbienceAdd recorded it. Removing a value that was never
    /// added, or was already removed, does nothing and posts no stop.
    /// </summary>
    public void AmbienceRemove(AmbienceFX sfx)
    {
        if (_AmbienceList.Exists(element => element == sfx))
        {
            // The stop is posted while the value is still in the list. If StopSFX throws, the
            // entry stays, and a later AmbienceRemove can retry.
            StopSFX(sfx);
            // List.Remove deletes only the first matching entry. Because AmbienceAdd never inserts
            // a duplicate, that clears the value completely, and a following AmbienceAdd will
            // start the sound again.
            _AmbienceList.Remove(sfx);
        }
    }
    #endregion
}
