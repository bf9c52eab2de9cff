using UnityEngine;
using Xunit;

/// <summary>Tweens (DOTween stand-in) as the game's own classes use them: moves and fades that reach the
/// value the game expects, in the time it asks for, on the clock it asks for, and call back.</summary>
public class TweenTests
{
    static PingPongMoveOverTime NewPingPong(bool ignoreTime)
    {
        Engine.Reset();
        var go = new GameObject("Arrow", typeof(RectTransform));
        go.transform.localPosition = new Vector3(10f, 0f, 0f);
        var pingPong = go.AddComponent<PingPongMoveOverTime>();
        pingPong.Duration = 0.5f;
        pingPong.AddLocalPosition = new Vector3(0f, 20f, 0f);
        pingPong.IgnoreTime = ignoreTime;
        return pingPong;
    }

    static float Y(Component c) => c.transform.localPosition.y;

    [Fact]
    public void PingPongReachesItsTargetInItsDurationWhilePaused_ThenHeadsBack()
    {
        var pingPong = NewPingPong(ignoreTime: true);
        Time.timeScale = 0f;

        Engine.Step(2 + 15); // the resting position is read a frame after Start, then half the leg runs
        Assert.InRange(Y(pingPong), 1f, 19f);
        Assert.Equal(10f, pingPong.transform.localPosition.x, 4);

        Assert.True(Engine.RunUntil(() => Y(pingPong) == 20f, 17));
        Engine.Step(5); // OnComplete started the leg back to the resting position
        Assert.InRange(Y(pingPong), 0.1f, 19.9f);
        Assert.True(Engine.RunUntil(() => Y(pingPong) == 0f, 32));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PingPongOnGameTimeHoldsStillWhilePaused()
    {
        var pingPong = NewPingPong(ignoreTime: false);
        Time.timeScale = 0f;

        Engine.Step(40);
        Assert.Equal(0f, Y(pingPong));

        Time.timeScale = 2f; // twice as fast: the half-second leg takes a quarter of a second
        Assert.True(Engine.RunUntil(() => Y(pingPong) == 20f, 17));
    }

    [Fact]
    public void StoppingAPingPongLetsTheLegEndAtTheTargetAndStayThere()
    {
        var pingPong = NewPingPong(ignoreTime: true);
        Engine.Step(2 + 10);

        pingPong.Stop(false);
        Assert.True(Engine.RunUntil(() => Y(pingPong) == 20f, 22));
        // The coroutine that waited on the leg kills the next leg at most a frame after it starts.
        Engine.Step(2);
        float stopped = Y(pingPong);
        Assert.InRange(stopped, 18f, 20f);
        Engine.Step(30);
        Assert.Equal(stopped, Y(pingPong));
    }

    [Fact]
    public void StoppingAPingPongAtOnceFreezesItMidway()
    {
        var pingPong = NewPingPong(ignoreTime: true);
        Engine.Step(2 + 10);
        float midway = Y(pingPong);

        pingPong.Stop(true);
        Engine.Step(60);
        Assert.Equal(midway, Y(pingPong));
        Assert.InRange(midway, 1f, 19f);
    }

    [Fact]
    public void ParticleLightFadesOutOverFadeSpeed()
    {
        Engine.Reset();
        var go = new GameObject("Spark");
        var light = go.AddComponent<Light>();
        light.intensity = 2f;
        var fade = go.AddComponent<ParticleLightFade>();
        fade.FadeSpeed = 0.5f;

        Engine.Step(1 + 15);
        Assert.InRange(light.intensity, 0.01f, 1.99f);
        Assert.True(Engine.RunUntil(() => light.intensity == 0f, 17));
    }
}
