/*
 * These tests build a WwiseManager on a new GameObject, drive its music, effect, ambience and
 * volume calls, and then read what AkSoundEngine recorded: its Posts and Stops lists, its Playing
 * set and its RTPC values. Each test checks which event was posted, on which GameObject, and how
 * many times. Creating a manager posts nothing by itself, so the post counts in each test come
 * only from the calls that test makes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Music and sound requests through WwiseManager reach the sound engine.</summary>
public class SoundTests : GameTest
{
    static WwiseManager NewManager()
    {
        var manager = new GameObject("Wwise").AddComponent<WwiseManager>();
        // Each test starts from a manager that reports Ready before any request is made.
        Assert.True(manager.Ready);
        return manager;
    }

    /// <summary>
    /// This indexes Posts.Count - 1, so it is read only after a post is expected.
    /// </summary>
    static AkPost LastPost => AkSoundEngine.Posts[AkSoundEngine.Posts.Count - 1];

    [Fact]
    public void AnEffectPostsItsMappedEventOnTheManagerOrTheTarget_OneWithoutAnEventPostsNothing()
    {
        var manager = NewManager();
        var target = new GameObject("Target");
        // Jump_Fall maps to no event, so nothing reaches the engine.
        manager.PlaySFX(WwiseManager.WorldFX.Jump_Fall);
        Assert.Empty(AkSoundEngine.Posts);

        manager.PlaySFX(WwiseManager.UIFX.Confirm);
        // With no target given, a UI effect posts the id that SearchUIFX returns, on the manager's
        // own GameObject.
        Assert.Equal(manager.SearchUIFX(WwiseManager.UIFX.Confirm), LastPost.EventId);
        Assert.Same(manager.gameObject, LastPost.GameObject);

        // When a target is passed, the event is posted on the target instead of the manager.
        manager.PlaySFX(WwiseManager.BattleFX.Guard, target);
        Assert.Equal(AK.EVENTS.GUARD, LastPost.EventId);
        Assert.Same(target, LastPost.GameObject);
    }

    [Fact]
    public void AMusicRequestPlaysOnTheManager_TheSameTrackIsNotRestartedAndANewTrackFadesTheOldOneOut()
    {
        var manager = NewManager();
        manager.PlayBG(WwiseManager.BGM.Main_Menu);
        Assert.Equal(AK.EVENTS.PLAY_MAIN_MENU, LastPost.EventId);
        Assert.Same(manager.gameObject, LastPost.GameObject);
        uint first = LastPost.PlayingId;
        Assert.True(AkSoundEngine.IsPlaying(first));

        // A request for the track already current is dropped, so Posts still holds one entry.
        manager.PlayBG(WwiseManager.BGM.Main_Menu);
        Assert.Single(AkSoundEngine.Posts);

        // War_Theme and War_BGM are two requests for one event.
        manager.PlayBG(WwiseManager.BGM.War_Theme);
        // The new track adds one post, and the old track's playing id gets a Stop with a 750 ms
        // fade. The old event id moves into LastBGM.
        Assert.Equal(2, AkSoundEngine.Posts.Count);
        AkStop stop = AkSoundEngine.Stops.Last();
        Assert.Equal(first, stop.PlayingId);
        Assert.Equal(750, stop.FadeMilliseconds);
        Assert.True(stop.WasPlaying);
        Assert.Equal(AK.EVENTS.PLAY_MAIN_MENU, manager.LastBGM);

        // The event is already current, so the post count stays at 2.
        manager.PlayBG(WwiseManager.BGM.War_BGM);
        Assert.Equal(2, AkSoundEngine.Posts.Count);

        // Each of a piece's numbered tracks plays its own event.
        manager.PlayBG(WwiseManager.BGM.The_Protege_1);
        Assert.Equal(AK.EVENTS.THE_PROTEGE_1_BGM_PLAY, LastPost.EventId);
        manager.PlayBG(WwiseManager.BGM.The_Protege_2);
        Assert.Equal(AK.EVENTS.THE_PROTEGE_2_BGM_PLAY, LastPost.EventId);
    }

    [Fact]
    public void PlayLastBGTogglesBetweenTheLastTwoTracks()
    {
        var manager = NewManager();
        manager.PlayBG(WwiseManager.BGM.Main_Menu);
        manager.PlayBG(WwiseManager.BGM.Battle_BGM);

        // A trace of PlayLastBG: after Main_Menu then Battle_BGM, current is Battle and last is
        // Main_Menu. Each call plays the last track and stores the one it replaced as last, so two
        // calls end back on Battle_BGM.
        manager.PlayLastBG();
        Assert.Equal(AK.EVENTS.PLAY_MAIN_MENU, LastPost.EventId);
        Assert.Equal(AK.EVENTS.BATTLE_BGM_PLAY, manager.LastBGM);

        manager.PlayLastBG();
        Assert.Equal(AK.EVENTS.BATTLE_BGM_PLAY, LastPost.EventId);
        Assert.Equal(AK.EVENTS.BATTLE_BGM_PLAY, manager.CurrentBGM);
    }

    [Fact]
    public void StopBGKeepsTheLastTrackToReturnTo()
    {
        var manager = NewManager();
        manager.PlayBG(WwiseManager.BGM.Main_Menu);
        uint playing = LastPost.PlayingId;

        // StopBG ends the playing id and clears CurrentBGM to 0, while LastBGM is kept.
        manager.StopBG();
        Assert.False(AkSoundEngine.IsPlaying(playing));
        Assert.Equal(0u, manager.CurrentBGM);

        // The same track starts again after a stop.
        manager.PlayBG(WwiseManager.BGM.Main_Menu);
        // CurrentBGM was cleared, so Main_Menu is not treated as a repeat and posts again.
        Assert.Equal(2, AkSoundEngine.Posts.Count);
    }

    [Fact]
    public void AmbienceStartsOnceAndStopsThroughItsStopEvent()
    {
        var manager = NewManager();
        // In this state StopAll posts nothing, since Posts holds a single entry after the plays
        // below.
        manager.StopAll();

        manager.PlaySFX(WwiseManager.AmbienceFX.Wind_Soft);
        // A second request for an ambience that is already playing posts nothing.
        manager.PlaySFX(WwiseManager.AmbienceFX.Wind_Soft);
        Assert.Single(AkSoundEngine.Posts);
        Assert.True(manager.IsAmbiencePlayed(WwiseManager.AmbienceFX.Wind_Soft));

        manager.StopSFX(WwiseManager.AmbienceFX.Wind_Soft);
        Assert.Equal(AK.EVENTS.WIND_SOFT_STOP, LastPost.EventId);
        Assert.False(manager.IsAmbiencePlayed(WwiseManager.AmbienceFX.Wind_Soft));

        // StopAll ends every ambience, so it may start again afterwards.
        manager.PlaySFX(WwiseManager.AmbienceFX.Wind_Soft);
        // StopAll empties the engine's Playing set and clears the ambience's played flag.
        manager.StopAll();
        Assert.Empty(AkSoundEngine.Playing);
        manager.PlaySFX(WwiseManager.AmbienceFX.Wind_Soft);
        Assert.Equal(AK.EVENTS.WIND_SOFT_PLAY, LastPost.EventId);
    }

    [Fact]
    public void AmbienceRemovePostsAStopOnlyForAnAddedAmbience()
    {
        var manager = NewManager();

        // Removing an ambience that was never added posts nothing.
        manager.AmbienceRemove(WwiseManager.AmbienceFX.Bonfire);
        Assert.Empty(AkSoundEngine.Posts);

        manager.AmbienceAdd(WwiseManager.AmbienceFX.Bonfire);
        // A repeated Add posts no second play event; one Remove is enough to post the stop.
        manager.AmbienceAdd(WwiseManager.AmbienceFX.Bonfire);
        manager.AmbienceRemove(WwiseManager.AmbienceFX.Bonfire);
        Assert.Equal(new[] { AK.EVENTS.BONFIRE_RAHAS_CAVE_CUTSCENE_PLAY, AK.EVENTS.BONFIRE_RAHAS_CAVE_CUTSCENE_STOP },
            AkSoundEngine.Posts.Select(p => p.EventId));
    }

    [Fact]
    public void LoopingEffectsStopThroughTheirPairedStopEvent_OthersPostNothing()
    {
        var manager = NewManager();

        // Confirm and Fencing_Win have no paired stop event and post nothing. Join_Party and
        // TargetHit_Charge post their stop events in call order.
        manager.StopSFX(WwiseManager.UIFX.Confirm);
        manager.StopSFX(WwiseManager.WorldFX.Join_Party);
        manager.StopSFX(WwiseManager.MinigameFX.TargetHit_Charge);
        manager.StopSFX(WwiseManager.MinigameFX.Fencing_Win);

        Assert.Equal(new[] { AK.EVENTS.JOIN_PARTY_BGM_STOP, AK.EVENTS.CHARGE_STOP },
            AkSoundEngine.Posts.Select(p => p.EventId));
    }

    [Fact]
    public void AVolumeIsScaledByThePlayersSetting_AtOnceOrFadedOverTheTimeGiven()
    {
        var manager = NewManager();
        GameSetting.Volume[(int)WwiseManager.SoundType.SFX] = 80;
        // The value sent to the RTPC is the requested volume scaled by the player's setting as a
        // percent: 50 × 80 / 100 = 40.
        manager.SetSoundVolume(WwiseManager.SoundType.SFX, 50);
        Assert.Equal(40f, AkSoundEngine.RTPCValue("SFX"));

        GameSetting.Volume[(int)WwiseManager.SoundType.BGM] = 20;

        // The third argument fades the RTPC over that many seconds, toward 100 × 20 / 100 = 20.
        manager.SetSoundVolume(WwiseManager.SoundType.BGM, 100, 1f);
        Engine.RunSeconds(0.5f);
        float half = AkSoundEngine.RTPCValue("BGM").Value;
        Assert.InRange(half, 21f, 99f);

        // At 1.5 s the one-second fade is over, and the value equals 20 to three decimals.
        Engine.RunSeconds(1f);
        Assert.Equal(20f, AkSoundEngine.RTPCValue("BGM").Value, 3);
    }

    [Fact]
    public void EnvironmentObjectPlaysWhileEnabledOnItself()
    {
        var manager = NewManager();
        var torch = new GameObject("Torch");
        torch.SetActive(false);
        // Sound is set while the object is inactive, so the play checked below comes from
        // activation.
        torch.AddComponent<EnvObjectSound>().Sound = WwiseManager.EnvObjectSound.Torch;

        torch.SetActive(true);
        Assert.Equal(AK.EVENTS.TORCH_3D_PLAY, LastPost.EventId);
        Assert.Same(torch, LastPost.GameObject);

        torch.SetActive(false);
        Assert.Equal(AK.EVENTS.TORCH_3D_STOP, LastPost.EventId);
        Assert.Same(torch, LastPost.GameObject);
    }

    [Fact]
    public void AnimationEventNamesACutsceneEffect()
    {
        NewManager();
        var listener = new GameObject("Cutscene").AddComponent<SFXEventListener>();

        // The effect is chosen by its name as a string; an unknown name throws ArgumentException.
        listener.PlayBattleSFX("Earthquake");
        Assert.Equal(AK.EVENTS.EARTHQUAKE, LastPost.EventId);

        Assert.Throws<ArgumentException>(() => listener.PlayBattleSFX("NoSuchEffect"));
    }
}
