/*
 * Drives the game's tweening components frame by frame through Engine and checks their values
 * against elapsed frames. Each test builds bare GameObjects that carry only the components under
 * test, sets their public fields, then steps a set number of frames. The frame counts assume about
 * 30 frames cover a 0.5 s duration, so half-way checks use wide ranges and end checks use RunUntil
 * with a frame cap. Time.timeScale is set to 0 where a test shows which clock a tween runs on.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tweens (DOTween stand-in) as the game's own classes use them: moves and fades that reach the
/// value the game expects, in the time it asks for, on the clock it asks for, and call back.</summary>
public class TweenTests : GameTest
{
    /// <summary>
    /// Builds an arrow resting at (10, 0, 0) whose leg adds 20 on y over 0.5 s, so it swings y
    /// between 0 and 20 while x stays at 10.
    /// </summary>
    static PingPongMoveOverTime NewPingPong()
    {
        var go = new GameObject("Arrow", typeof(RectTransform));
        go.transform.localPosition = new Vector3(10f, 0f, 0f);
        var pingPong = go.AddComponent<PingPongMoveOverTime>();
        pingPong.Duration = 0.5f;
        pingPong.AddLocalPosition = new Vector3(0f, 20f, 0f);
        return pingPong;
    }

    static float Y(Component c) => c.transform.localPosition.y;

    [Fact]
    public void PingPongReachesItsTargetInItsDurationWhilePaused_ThenHeadsBack()
    {
        var pingPong = NewPingPong();
        // A zero time scale freezes scaled time, so any movement seen below shows that the
        // ping-pong runs on unscaled time.
        Time.timeScale = 0f;

        Engine.Step(2 + 15); // the resting position is read a frame after Start, then half the leg runs
        Assert.InRange(Y(pingPong), 1f, 19f);
        Assert.Equal(10f, pingPong.transform.localPosition.x, 4);

        // The 17 frames already stepped plus this cap of 17 allow about one leg with slack, and y
        // has to land exactly on 20 within that window.
        Assert.True(Engine.RunUntil(() => Y(pingPong) == 20f, 17));
        Engine.Step(5); // OnComplete started the leg back to the resting position
        Assert.InRange(Y(pingPong), 0.1f, 19.9f);
        // The return leg ends exactly at the resting y of 0 that was read before the first leg.
        Assert.True(Engine.RunUntil(() => Y(pingPong) == 0f, 32));
    }

    [Fact]
    public void StoppingAPingPongAtOnceFreezesItMidway_OtherwiseTheLegEndsAtTheTargetAndStaysThere()
    {
        var atOnce = NewPingPong();
        var atEnd = NewPingPong();
        // Twelve frames of a roughly 30-frame leg put y near 8, strictly between the two ends, for
        // both arrows.
        Engine.Step(2 + 10);
        float midway = Y(atOnce);

        // Stop(true) halts at the current value, while Stop(false) lets the running leg finish
        // first.
        atOnce.Stop(true);
        atEnd.Stop(false);
        Assert.True(Engine.RunUntil(() => Y(atEnd) == 20f, 22));
        // The coroutine that waited on the leg kills the next leg at most a frame after it starts.
        Engine.Step(2);
        float stopped = Y(atEnd);
        // The next leg may run one frame back from 20 before it is killed, hence the 18 to 20
        // window.
        Assert.InRange(stopped, 18f, 20f);
        // Thirty more frames, about a full leg, show that neither arrow moves once stopped.
        Engine.Step(30);
        Assert.Equal(stopped, Y(atEnd));
        Assert.Equal(midway, Y(atOnce));
        Assert.InRange(midway, 1f, 19f);
    }

    [Fact]
    public void ParticleLightFadesOutOverFadeSpeed()
    {
        // A light at intensity 2 with FadeSpeed 0.5 should reach exactly 0 in about 30 frames; one
        // frame passes before the fade starts, then 15 frames leave it part way.
        var go = new GameObject("Spark");
        var light = go.AddComponent<Light>();
        light.intensity = 2f;
        var fade = go.AddComponent<ParticleLightFade>();
        fade.FadeSpeed = 0.5f;

        Engine.Step(1 + 15);
        Assert.InRange(light.intensity, 0.01f, 1.99f);
        Assert.True(Engine.RunUntil(() => light.intensity == 0f, 17));
    }

    /// <summary>
    /// Makes a fader that starts opaque black; FadeSpeed sets the fade length and FadeDelay sets
    /// the wait before a scene-start fade begins.
    /// </summary>
    static ScreenFader NewFader(float delay)
    {
        var go = new GameObject("Fader", typeof(RectTransform));
        var image = go.AddComponent<Image>();
        image.color = Color.black;
        var fader = go.AddComponent<ScreenFader>();
        fader.FadeSpeed = 0.5f;
        fader.FadeDelay = delay;
        return fader;
    }

    [Fact]
    public void ScreenFadesInAfterItsDelayAndReportsIt()
    {
        var fader = NewFader(delay: 0.25f);
        int fadedIn = 0;
        fader.OnFadeIn = () => fadedIn++;

        // StartScene begins the fade from black to clear and flags the transition at once.
        fader.StartScene();
        Assert.True(fader.IsInTransition);
        Engine.Step(14); // still within the delay
        // Fourteen frames is just short of the 15 that 0.25 s takes, so the colour must still be
        // untouched black.
        Assert.Equal(Color.black, fader.GetCurrentColor());
        Engine.Step(1 + 15); // the delay is over and half the fade has run
        Assert.InRange(fader.GetCurrentColor().a, 0.01f, 0.99f);
        // OnFadeIn has not fired mid-fade; it fires once, at the end.
        Assert.Equal(0, fadedIn);

        Assert.True(Engine.RunUntil(() => fadedIn == 1, 20));
        Assert.Equal(Color.clear, fader.GetCurrentColor());
        // After a finished fade-in the screen is fully clear and the fader reports its resting
        // condition.
        Assert.True(fader.IsNormalCondition());
    }

    [Fact]
    public void ScreenFadesOutWhilePausedButFadesInOnlyOnGameTime()
    {
        var fader = NewFader(delay: 0f);
        Time.timeScale = 0f;
        // TransToClear puts the fader in the clear state, so EndScene starts its fade from clear.
        fader.TransToClear();
        int fadedOut = 0;
        fader.OnFadeOut = () => fadedOut++;

        fader.EndScene();
        // The fade-out finishes within 35 frames even with timeScale 0, so it runs on unscaled
        // time.
        Assert.True(Engine.RunUntil(() => fadedOut == 1, 35));
        Assert.Equal(Color.black, fader.GetCurrentColor());

        fader.StartScene();
        // Sixty frames, about two fades, leave the screen black and still in transition, because
        // the fade-in waits on scaled time, which is frozen.
        Engine.Step(60);
        Assert.Equal(Color.black, fader.GetCurrentColor());
        Assert.True(fader.IsInTransition);
    }

    [Fact]
    public void FadingOutMidFadeInFinishesTheFadeInFirst()
    {
        var fader = NewFader(delay: 0f);
        var calls = new System.Collections.Generic.List<string>();
        fader.OnFadeIn = () => calls.Add("in");
        fader.OnFadeOut = () => calls.Add("out");
        fader.StartScene();
        Engine.Step(10);

        // EndScene during a fade-in first completes that fade-in before the call returns, firing
        // OnFadeIn and snapping to clear, and only then fades out.
        fader.EndScene();
        Assert.Equal(new[] { "in" }, calls);
        Assert.Equal(Color.clear, fader.GetCurrentColor());
        // The fade-out then runs to black and fires OnFadeOut, so the calls come in the order in,
        // then out.
        Assert.True(Engine.RunUntil(() => calls.Count == 2, 35));
        Assert.Equal(Color.black, fader.GetCurrentColor());
    }

    [Fact]
    public void AnsweringStopsTheShoppingTimerBarWhereItIs()
    {
        var root = new GameObject("Input");
        var timer = new GameObject("Timer", typeof(RectTransform));
        var bar = timer.AddComponent<Image>();
        var input = root.AddComponent<ShoppingGameInputTimer>();
        // Wires the component's Timer object and TimerImage bar by name, as the scene would.
        Game.Set(input, "Timer", timer);
        Game.Set(input, "TimerImage", bar);

        // A one-second timer drains the bar, and 1 + 20 frames leave it part full.
        input.ShowTimer(1f);
        Engine.Step(1 + 20);
        float left = bar.fillAmount;
        Assert.InRange(left, 0.01f, 0.99f);

        // Answering must stop the drain where it is and hide the Timer object; the next 60 frames
        // show that the fill no longer changes.
        input.PlayerInput();
        Engine.Step(60);
        Assert.Equal(left, bar.fillAmount);
        Assert.False(timer.activeSelf);
    }

    [Fact]
    public void DeploymentCountBlinksRedThenBackToWhiteOnce()
    {
        var go = new GameObject("Deploy", typeof(RectTransform));
        var panel = go.AddComponent<DeploymentPanel>();
        panel.CountText = new GameObject("Count", typeof(RectTransform)).AddComponent<Text>();
        panel.CountText.color = Color.white;

        Engine.Step(1 + 2); // Start builds the blink, which waits for a call
        Assert.Equal(Color.white, panel.CountText.color);
        // Redblink plays the prebuilt blink: red stays at 1 while green falls, then the colour
        // returns to white.
        panel.Redblink();
        Engine.Step(2); // two frames into the red leg
        Color mid = panel.CountText.color;
        Assert.Equal(1f, mid.r);
        Assert.InRange(mid.g, 0.01f, 0.99f);
        // Five more frames finish the red leg and the return leg, which ends on exact white.
        Engine.Step(5);
        Assert.Equal(Color.white, panel.CountText.color);
    }
}
