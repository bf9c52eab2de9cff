/*
 * Wraps the Wwise sound engine in a scene singleton. On Awake it fills one table per game sound
 * enum, mapping each value to a Wwise event ID through the matching Search lookup, and then sets
 * Ready. Volume changes go through RTPCs, either at once or tweened with DOTween, and the latest
 * value is kept in RTPVColume. BGM playback keeps the playing ID of the current track so the next
 * track can fade it out, and records the last and current event IDs so PlayLastBG can switch back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Object = UnityEngine.Object;

// 2019.04.17 음원이 제작사에 보낸 후 변경될 수 있어 변수명은 최대한 직관적으로 작성.

/// <summary>
/// WWise 사운드를 관리하는 싱글톤 클래스.
/// </summary>
public partial class WwiseManager : MonoBehaviour
{
    private static WwiseManager _Instance;
    public static WwiseManager Instance
    {
        get
        {
            // The scene is searched only while the cached reference is null. Unity's null check
            // also treats a destroyed object as null, so a destroyed instance triggers a new
            // search. With no WwiseManager in the scene, callers get null.
            if (_Instance == null)
            {
                _Instance = Object.FindObjectOfType<WwiseManager>();
           }
            return _Instance;
        }
    }

    private GameObject _GameObject;
    /// <summary>
    /// This is the playing ID returned by PostEvent for the running BGM, not an event ID.
    /// StopPlayingID needs it to fade that track out, and it starts at 0.
    /// </summary>
    private uint _BGMusicID;
    /// <summary>
    /// LastBGM and CurrentBGM hold event IDs. StopBG sets CurrentBGM to 0, meaning nothing is
    /// tracked as playing.
    /// </summary>
    public uint LastBGM;
    public uint CurrentBGM;
    /// <summary>
    /// IsAmbiencePlayed reads this list, and StopAll resets it.
    /// </summary>
    public List<AmbienceFX> CurrentAmbience = new List<AmbienceFX>();
    public bool Ready;

    #region 다이나믹 사운드 Dictionary

    public Dictionary<BGM, uint> BGMDictionary;                         // BGM Dictionary.
    public Dictionary<UIFX, uint> UIFXDictionary;
    public Dictionary<WorldFX, uint> WorldFXDictionary;
    public Dictionary<ItemGrimoireFX, uint> ItemFXDictionary;
    public Dictionary<BattleFX, uint> BattleFXDictionary;
    public Dictionary<CutsceneFX, uint> CutsceneFXDictionary;
    public Dictionary<AmbienceFX, uint> AmbienceFXDictionary;           // AmbientSound Dictionary.
    public Dictionary<MinigameFX, uint> MinigameFXDictionary;
    public Dictionary<EnvObjectSound, uint> EnvObjectSoundDictionary;
    public Dictionary<ArcanaFX, uint> ArcanaFXDictionary;
    #endregion

    private void Awake()
    {
        #region ## 다이나믹 사운드 데이터 초기화 ##
        BGMDictionary = new Dictionary<BGM, uint>();
        // Each loop casts the numbers 0 through count minus 1 to the enum. The keys are therefore
        // those integers, which match the defined members only when the enum runs from zero
        // without gaps.
        for (var i = 0; i < Enum.GetValues(typeof(BGM)).Length; i++)
        {
            var BGM_Name = (BGM)i;
            BGMDictionary.Add(BGM_Name, SearchBGM(BGM_Name));
        }

        WorldFXDictionary = new Dictionary<WorldFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(WorldFX)).Length; i++)
        {
            var WorldFX_Name = (WorldFX)i;
            WorldFXDictionary.Add(WorldFX_Name, SearchWorldFX(WorldFX_Name));
        }

        BattleFXDictionary = new Dictionary<BattleFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(BattleFX)).Length; i++)
        {
            var BattleFX_Name = (BattleFX)i;
            BattleFXDictionary.Add(BattleFX_Name, SearchBattleFX(BattleFX_Name));
        }

        UIFXDictionary = new Dictionary<UIFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(UIFX)).Length; i++)
        {
            var UIFX_Name = (UIFX)i;
            UIFXDictionary.Add(UIFX_Name, SearchUIFX(UIFX_Name));
        }

        ItemFXDictionary = new Dictionary<ItemGrimoireFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(ItemGrimoireFX)).Length; i++)
        {
            var ItemFX_Name = (ItemGrimoireFX)i;
            ItemFXDictionary.Add(ItemFX_Name, SearchItemFX(ItemFX_Name));
        }

        CutsceneFXDictionary = new Dictionary<CutsceneFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(CutsceneFX)).Length; i++)
        {
            var CutsceneFX_Name = (CutsceneFX)i;
            CutsceneFXDictionary.Add(CutsceneFX_Name, SearchCutsceneSound(CutsceneFX_Name));
        }

        AmbienceFXDictionary = new Dictionary<AmbienceFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(AmbienceFX)).Length; i++)
        {
            var AmbienceFX_Name = (AmbienceFX)i;
            AmbienceFXDictionary.Add(AmbienceFX_Name, SearchAmbienceSound(AmbienceFX_Name));
        }

		MinigameFXDictionary = new Dictionary<MinigameFX, uint>();
		for (var i = 0; i < Enum.GetValues(typeof(MinigameFX)).Length; i++)
		{
			var MinigameFX_Name = (MinigameFX)i;
			MinigameFXDictionary.Add(MinigameFX_Name, SearchMinigameFX(MinigameFX_Name));
		}

        EnvObjectSoundDictionary = new Dictionary<EnvObjectSound, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(EnvObjectSound)).Length; i++)
        {
            var EnvObjectSound_Name = (EnvObjectSound)i;
            EnvObjectSoundDictionary.Add(EnvObjectSound_Name, SearchEnvObjectSound(EnvObjectSound_Name));
        }
        ArcanaFXDictionary = new Dictionary<ArcanaFX, uint>();
        for (var i = 0; i < Enum.GetValues(typeof(ArcanaFX)).Length; i++)
        {
            var ArcanaFX_Name = (ArcanaFX)i;
            ArcanaFXDictionary.Add(ArcanaFX_Name, SearchArcanaFX(ArcanaFX_Name));
        }
        #endregion

        // Ready becomes true only after every table is filled. _GameObject is the emitter later
        // used for BGM, Pause, Resume and the health RTPC.
        Ready = true;
        _GameObject = gameObject;
    }
    /// <summary>
    /// 해당 앰비언스 사운드가 재생중일 때 True.
    /// </summary>
    public bool IsAmbiencePlayed(AmbienceFX ambience)
    {
        return CurrentAmbience.Contains(ambience);
    }

    #region WWise 음원 조절

    /// <summary>
    /// Holds the current RTPC value for each SoundType, indexed by (int)type. With four slots,
    /// SoundType values must fall in 0 to 3.
    /// </summary>
    public float[] RTPVColume = new float[4] {100, 100, 100, 100};
    /// <summary>
    /// 사운드 부여 볼륨 조절 함수.
    /// 볼륨을 조건에 따라 소리를 변환.
    /// </summary>
    public void SetSoundVolume(SoundType type, float value, float time = 0)
    {
        // The value is a percentage scaled by the player's setting for that type. For example,
        // value 50 with a setting of 80 gives 0.5 * 80 = 40.
        float targetValue = (value / 100) * GameSetting.Volume[(int)type];
        string RTPCName = type.ToString();
        // With a time of 0 the value is stored and sent at once. Otherwise DOTween moves the
        // stored value toward the target over that many seconds, and OnUpdate sends each step to
        // Wwise.
        if (time == 0)
        {
            RTPVColume[(int)type] = targetValue;
            AkSoundEngine.SetRTPCValue(RTPCName, targetValue);
        }
        else
        {
            DOTween.To(
                () =>{ return RTPVColume[(int)type]; },
                (x) => { RTPVColume[(int)type] = x; },
                targetValue, time).OnUpdate(() =>
                {
                    AkSoundEngine.SetRTPCValue(RTPCName, RTPVColume[(int)type]);
                });
        }
    }

    public void SetSoundBeggarUwilRTPCValue(float value)
    {
        // Unlike SetSoundVolume, this RTPC is set on the manager's own game object.
        AkSoundEngine.SetRTPCValue(AK.GAME_PARAMETERS.UWIL_HEALTH, value, _GameObject);
    }

    #endregion

    #region WWise 허브 제어

    public void StopAll()
    {
        // A new list is assigned rather than the old one being cleared, so any reference to the
        // previous list keeps its contents.
        CurrentAmbience = new List<AmbienceFX>();
        AkSoundEngine.StopAll();
    }

    public void Pause()
    {
        AkSoundEngine.PostEvent(AK.EVENTS.PAUSE_ALL, _GameObject);
    }

    public void Resume()
    {
        AkSoundEngine.PostEvent(AK.EVENTS.RESUME_ALL, _GameObject);
    }

    #endregion

    #region ## BGM ##
    public float speed = 2f;

    public void PlayLastBG()
    {
        // Swaps the two tracks. For example, with LastBGM A and CurrentBGM B, A plays and the
        // fields become Last B and Current A. When both are equal, nothing happens.
        var temp = LastBGM;
        if (CurrentBGM != temp)
        {
            PlayBG(temp);
            LastBGM = CurrentBGM;
            CurrentBGM = temp;
        }
    }

    /// <summary>
    /// 해당 BGM 을 재생시킴.
    /// </summary>
    public void PlayBG(BGM name)
    {
        var temp = SearchBGM(name);
        // Comparing event IDs means that requesting the track already playing does not restart it.
        if (CurrentBGM != temp)
        {
            PlayBG(temp);
            LastBGM = CurrentBGM;
            CurrentBGM = temp;
        }
    }

    /// <summary>
    /// 해당 BGM 을 재생시킴.
    /// </summary>
    public void PlayBG(uint akEvent)
    {
        // The previous track fades out over 750 ms on an exponential curve before the new event is
        // posted. This overload does not update LastBGM or CurrentBGM.
        AkSoundEngine.StopPlayingID(_BGMusicID, 750, AkCurveInterpolation.AkCurveInterpolation_Exp1);
        _BGMusicID = AkSoundEngine.PostEvent(akEvent, _GameObject);
    }

    /// <summary>
    /// 해당 BGM 을 정지시킴.
    /// </summary>
    public void StopBG()
    {
        AkSoundEngine.StopPlayingID(_BGMusicID, 750, AkCurveInterpolation.AkCurveInterpolation_Exp1);
        // Clearing CurrentBGM lets the next PlayBG call start any track, including the one just
        // stopped. LastBGM is left unchanged.
        CurrentBGM = 0;
    }
    #endregion
    #region ## Ambience ## 

    private List<AmbienceFX> _AmbienceList = new List<AmbienceFX>();
    #endregion
}
