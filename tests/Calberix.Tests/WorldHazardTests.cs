using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldHazardTests
{
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    [Fact]
    public void QuicksandPullsTheLeaderDownAndInWhileInside_AndGravityReturnsOnExit()
    {
        Engine.Reset();
        var sand = new GameObject("Quicksand");
        sand.AddComponent<SphereCollider>().isTrigger = true;
        var quicksand = sand.AddComponent<Quicksand>();
        Set(quicksand, "verticalSpeed", 2f);
        Set(quicksand, "horizontalSpeed", 1f);
        var leader = new GameObject("Leader") { tag = "PartyLeader" };
        var body = leader.AddComponent<Rigidbody>();
        var col = leader.AddComponent<CapsuleCollider>();
        leader.transform.position = new Vector3(3f, 1f, 0f);

        sand.SendMessage("OnTriggerEnter", col);
        Assert.False(body.useGravity);
        Engine.Step(1);
        sand.SendMessage("OnTriggerStay", col);
        Assert.Equal(1f - 2f / 60f, leader.transform.position.y, 4);
        Assert.Equal(3f - 1f / 60f, leader.transform.position.x, 4);
        for (int i = 0; i < 120; i++) { Engine.Step(1); sand.SendMessage("OnTriggerStay", col); }
        Assert.Equal(0f, leader.transform.position.y, 4);
        sand.SendMessage("OnTriggerExit", col);
        Assert.True(body.useGravity);
    }

    [Fact]
    public void QuicksandIgnoresWhatIsNotTheLeader()
    {
        Engine.Reset();
        var sand = new GameObject("Quicksand");
        var quicksand = sand.AddComponent<Quicksand>();
        Set(quicksand, "verticalSpeed", 2f);
        var npc = new GameObject("Npc");
        var body = npc.AddComponent<Rigidbody>();
        var col = npc.AddComponent<BoxCollider>();
        npc.transform.position = new Vector3(0f, 1f, 0f);
        sand.SendMessage("OnTriggerEnter", col);
        Engine.Step(1);
        sand.SendMessage("OnTriggerStay", col);
        Assert.True(body.useGravity);
        Assert.Equal(1f, npc.transform.position.y);
    }
}
