/*
 * Checks the EventManager bus: delivery order, once-listeners, listeners removed or added while an
 * event is delivered, duplicate registrations, RemoveAll, and the bus singleton across a scene
 * load. Some tests call AddListener, TriggerEvent and RemoveListener directly. Others reach the
 * bus through game scripts (BattlerInfo, FTeleport, ResumeSequenceDialogue) that use
 * EventManager.Instance. Those tests make the bus with NewBus before creating such objects, since
 * the scripts need a bus to find.
 */
using System.Collections.Generic;
using Calberix.War;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EventBusTests : GameTest
{
    /// <summary>
    /// A fresh bus on its own GameObject; in tests that use both, this is also the object
    /// EventManager.Instance returns.
    /// </summary>
    static EventManager NewBus()
    {
        return new GameObject("EventManager").AddComponent<EventManager>();
    }

    [Fact]
    public void ListenersAreCalledInTheOrderTheyRegistered()
    {
        var bus = NewBus();
        var calls = new List<string>();
        bus.AddListener<Calberix.battle.UpdateInfoTextEvent>(e => calls.Add("first " + e.NewInfo));
        bus.AddListener<Calberix.battle.UpdateInfoTextEvent>(e => calls.Add("second " + e.NewInfo));
        var info = new GameObject("Battler").AddComponent<BattlerInfo>();
        info.AttributeInfoText = "Fire ";
        info.InfoText = "weak";

        // SendMessage calls OnMouseDown as a click would; the event carries AttributeInfoText and
        // InfoText joined, so "Fire " and "weak" arrive as "Fire weak".
        info.SendMessage("OnMouseDown");

        Assert.Equal(new[] { "first Fire weak", "second Fire weak" }, calls);
    }

    [Fact]
    public void OnceListenerIsGoneBeforeItsCall_SoAReplyRaisedInsideDoesNotReachItAgain()
    {
        // As the attribute simulation does: the once-listener's event is raised again while it runs.
        var bus = NewBus();
        int calls = 0;
        // Declared null first so the lambda can name itself in its HasListener check.
        EventManager.EventDelegate<DistributeExpEvent> handler = null;
        handler = e =>
        {
            calls++;
            // Inside its own call the once-listener is already unregistered, so the nested
            // TriggerEvent finds no listener and cannot recurse into it.
            Assert.False(bus.HasListener(handler));
            bus.TriggerEvent(new DistributeExpEvent());
        };
        bus.AddListenerOnce(handler);

        // Two outer triggers and one nested trigger make three raises, yet the count must stay at
        // 1.
        bus.TriggerEvent(new DistributeExpEvent());
        bus.TriggerEvent(new DistributeExpEvent());

        Assert.Equal(1, calls);
    }

    [Fact]
    public void CutscenesThatStopListeningWhenTheyResumeDoNotMakeTheNextOneMissTheArrival()
    {
        // Two cutscenes wait, through FTeleport, for the player to arrive; each handler removes
        // itself while the arrival is delivered.
        NewBus();
        var sequences = new List<Flux.FSequence>();
        for (int i = 0; i < 2; i++)
        {
            var cutscene = new GameObject("Cutscene" + i);
            sequences.Add(cutscene.AddComponent<Flux.FSequence>());
            // The metadata has two comma-separated parts; the arrival event sent below names only
            // the second, "Gate".
            cutscene.AddComponent<Flux.FTeleport>().metadata = "Town,Gate";
            sequences[i].Play();
            // Play leaves the sequence paused at once while FTeleport waits for the arrival.
            Assert.True(sequences[i].IsPaused);
        }

        // One arrival must resume both sequences, although each handler removes itself during this
        // same delivery.
        EventManager.Instance.TriggerEvent(new PlayerMoveAreaEvent(null, null, "Gate"));
        Assert.All(sequences, s => Assert.False(s.IsPaused));

        // Pausing again and sending a second arrival shows both handlers are gone after the first.
        sequences.ForEach(s => s.Pause());
        EventManager.Instance.TriggerEvent(new PlayerMoveAreaEvent(null, null, "Gate"));
        Assert.All(sequences, s => Assert.True(s.IsPaused));
    }

    [Fact]
    public void ACutsceneWaitingOnADialogueResumesOnTheFirstEndSignalOnly()
    {
        NewBus();
        var cutscene = new GameObject("Cutscene");
        var sequence = cutscene.AddComponent<Flux.FSequence>();
        cutscene.AddComponent<Flux.ResumeSequenceDialogue>();
        sequence.Play();
        Assert.True(sequence.IsPaused);

        // DialogWindowClosed is the first end signal and resumes the sequence.
        EventManager.Instance.TriggerEvent(new DialogWindowClosed());
        Assert.False(sequence.IsPaused);

        // The handler also dropped the other signal's listener.
        sequence.Pause();
        // The other signal, ResumeSequenceEvent, must find no handler left, even after two frames.
        EventManager.Instance.TriggerEvent(new ResumeSequenceEvent());
        Engine.Step(2);
        Assert.True(sequence.IsPaused);
    }

    [Fact]
    public void DuringDeliveryARemovedListenerIsSkipped_AndAnAddedOneWaitsForTheNextEvent()
    {
        var bus = NewBus();
        var calls = new List<string>();
        // late is registered after the first handler; added is not registered yet.
        EventManager.EventDelegate<ExitTrigger> late = e => calls.Add("late");
        EventManager.EventDelegate<ExitTrigger> added = e => calls.Add("added");
        // The first handler removes late before its turn comes, and adds added only when
        // HasListener says it is absent, so the second event does not add it twice.
        bus.AddListener<ExitTrigger>(e =>
        {
            calls.Add("first");
            bus.RemoveListener(late);
            if (!bus.HasListener(added)) bus.AddListener(added);
        });
        bus.AddListener(late);

        bus.TriggerEvent(new ExitTrigger());
        // late was skipped because it was removed during the delivery, and added, registered
        // during it, waits for the next event.
        Assert.Equal(new[] { "first" }, calls);

        bus.TriggerEvent(new ExitTrigger());
        // Second event: first runs, then added, each once.
        Assert.Equal(new[] { "first", "first", "added" }, calls);
    }

    [Fact]
    public void AHandlerAddedTwiceIsCalledTwice_AndEachRemovalTakesOneAway()
    {
        // A boss that casts twice listens twice until a death event removes one registration.
        var bus = NewBus();
        int calls = 0;
        EventManager.EventDelegate<DeathEvent> death = e => calls++;
        // The same delegate added twice counts as two registrations.
        bus.AddListener(death);
        bus.AddListener(death);

        // Two calls here and one on the next trigger, after one removal leaves one registration,
        // make 3; the third RemoveListener finds none left and changes nothing.
        bus.TriggerEvent(new DeathEvent(3));
        bus.RemoveListener(death);
        Assert.True(bus.HasListener(death));
        bus.TriggerEvent(new DeathEvent(3));
        bus.RemoveListener(death);
        bus.RemoveListener(death);

        Assert.Equal(3, calls);
        Assert.False(bus.HasListener(death));
    }

    [Fact]
    public void RemoveAllDropsEveryListener()
    {
        var bus = NewBus();
        int calls = 0;
        bus.AddListener<PauseEvent>(e => calls++);
        // A plain listener and a once-listener, so RemoveAll is shown to drop both kinds.
        bus.AddListenerOnce<UnPauseEvent>(e => calls++);

        bus.RemoveAll();
        bus.TriggerEvent(new PauseEvent());
        bus.TriggerEvent(new UnPauseEvent());

        Assert.Equal(0, calls);
    }

    [Fact]
    public void TheBusIsFoundInTheScene_OutlivesSceneLoads_AndASecondOneStepsAside()
    {
        // A Unity Object's implicit bool is false here because no bus exists yet.
        Assert.False(EventManager.Instance);
        // The World scene makes its own EventManager on load; that one must give way to the bus
        // made before the load.
        Engine.RegisterScene("World", () => new GameObject("EventManager").AddComponent<EventManager>());
        var bus = new GameObject("EventManager").AddComponent<EventManager>();
        int calls = 0;
        bus.AddListener<RefreshRoomEvent>(e => calls++);

        // The load takes effect on the next frame, hence the step before the checks.
        UnityEngine.SceneManagement.SceneManager.LoadScene("World");
        Engine.Step(1);

        Assert.Same(bus, EventManager.Instance);
        // A single EventManager remains after the load, and the listener added before it still
        // receives events.
        Assert.Single(Object.FindObjectsOfType<EventManager>());
        EventManager.Instance.TriggerEvent(new RefreshRoomEvent());
        Assert.Equal(1, calls);
    }
}
