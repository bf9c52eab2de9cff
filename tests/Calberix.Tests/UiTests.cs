/*
 * Drives the game's UI components through a real EventSystem. Buttons are built at chosen world
 * positions and selected, then Submit, Cancel, Move and typed input are sent, and the test checks
 * the resulting selection, colours, values or text. A frame is stepped wherever a component reacts
 * in Start or Update. The last test calls the radar graph directly and checks the geometry of its
 * points.
 */
using System;
using Calberix.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's menu pieces driven through the event system (selection, submit, cancel, moves and typing), and the radar graph.</summary>
public class UiTests : GameTest
{
    /// <summary>
    /// Each test makes its own EventSystem, and Select, Submit, Cancel and Move act on that one.
    /// </summary>
    static EventSystem NewEventSystem()
    {
        return new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    /// <summary>
    /// Adds a component on a fresh RectTransform object. The parent is set before the position, so
    /// even with worldPositionStays false the given position ends up as a world position.
    /// </summary>
    static T Ui<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>A CustomEventTrigger whose event the scene wires to an action, as the editor would.</summary>
    static CustomEventTrigger Trigger(GameObject go, BaseEnum.EventType type, UnityAction action)
    {
        var trigger = go.AddComponent<CustomEventTrigger>();
        // ChgEventType picks which UI signal fires the trigger's Event.
        trigger.ChgEventType = type;
        trigger.Event.AddListener(action);
        return trigger;
    }

    [Fact]
    public void ACustomTriggerRunsItsEventOnItsOwnSignal_SubmitForAClick_AndADeselectAlsoWhenTurnedOffSelected()
    {
        var es = NewEventSystem();
        var button = Ui<Button>("Confirm");
        var other = Ui<Button>("Other");
        int clicks = 0, deselects = 0;
        Trigger(button.gameObject, BaseEnum.EventType.OnClick, () => clicks++);
        Trigger(button.gameObject, BaseEnum.EventType.OnDeselect, () => deselects++);
        button.Select();

        // Cancel on the selected button must not run the OnClick trigger, while Submit counts as
        // the click and runs it once.
        Assert.True(es.Cancel());
        Assert.Equal(0, clicks);
        es.Submit();
        Assert.Equal(1, clicks);

        // Moving the selection away fires the OnDeselect trigger.
        other.Select();
        Assert.Equal(1, deselects);
        Assert.Same(other.gameObject, es.currentSelectedGameObject);
        button.Select();
        // Turning off the selected button also fires OnDeselect, which brings the count to 2.
        button.gameObject.SetActive(false);
        Assert.Equal(2, deselects);
    }

    [Fact]
    public void CityMapPointMovesToItsFirstActiveNeighbourAndNowhereElse()
    {
        var es = NewEventSystem();
        var point = Ui<Button>("Harbour");
        var hidden = Ui<Button>("Gate", new Vector3(100f, 0f, 0f));
        var market = Ui<Button>("Market", new Vector3(200f, 0f, 0f));
        hidden.gameObject.SetActive(false);
        // Right lists Gate before Market, and Gate is inactive, so the navigator must skip it.
        // With no Up neighbours, an Up move keeps Harbour selected.
        var navigator = point.gameObject.AddComponent<CitymapPointNavigator>();
        navigator.Right = new Selectable[] { hidden, market };
        // SetNavigation turns the neighbour arrays into the button's navigation, so it has to come
        // after Right is set.
        navigator.SetNavigation();
        point.Select();

        es.Move(MoveDirection.Up);
        Assert.Same(point.gameObject, es.currentSelectedGameObject);
        es.Move(MoveDirection.Right);
        Assert.Same(market.gameObject, es.currentSelectedGameObject);
    }

    [Fact]
    public void ButtonTakenOutOfNavigationIsSkippedUntilItsNavigationComesBack()
    {
        var es = NewEventSystem();
        var top = Ui<Button>("Top", new Vector3(0f, 100f, 0f));
        var middle = Ui<Button>("Middle", Vector3.zero);
        var bottom = Ui<Button>("Bottom", new Vector3(0f, -100f, 0f));
        var data = middle.gameObject.AddComponent<NavigationButtonData>();
        // One frame lets NavigationButtonData start up with Middle's current navigation before
        // anything changes it.
        Engine.Step();
        top.Select();

        // With Middle's navigation set to none, moving down from Top skips it and lands on Bottom,
        // 200 units below.
        data.ChangeToNone();
        es.Move(MoveDirection.Down);
        Assert.Same(bottom.gameObject, es.currentSelectedGameObject);

        // Restoring the navigation makes Middle reachable again, so Up from Bottom stops there.
        data.ChangeToLastNavigation();
        es.Move(MoveDirection.Up);
        Assert.Same(middle.gameObject, es.currentSelectedGameObject);
    }

    [Fact]
    public void SelectionMarkFollowsTheSelectedButtonAndHidesOverOtherControls()
    {
        var es = NewEventSystem();
        var module = es.gameObject.AddComponent<SelectedGameObjectModule>();
        var mark = new GameObject("Mark", typeof(RectTransform)).GetComponent<RectTransform>();
        // The module moves this mark onto the selected object, and ShowMarkObject allows it to be
        // shown.
        module.MarkSelectedObject = mark;
        module.ShowMarkObject();
        var button = Ui<Button>("Item", new Vector3(30f, -60f, 0f));
        var toggle = Ui<Toggle>("Option", new Vector3(30f, -120f, 0f));

        button.Select();
        // The mark follows on the next frame, so a step is needed after each Select.
        Engine.Step();
        Assert.True(mark.gameObject.activeSelf);
        Assert.Equal(button.transform.position, mark.position);

        toggle.Select();
        Engine.Step();
        // Over a Toggle the mark is hidden, yet LastSelectedGameObject keeps the last Button.
        Assert.False(mark.gameObject.activeSelf);
        Assert.Same(button.gameObject, module.LastSelectedGameObject);
    }

    [Fact]
    public void SelectingAListEntryScrollsTheBarAndTheBarMovesItsMirror()
    {
        var es = NewEventSystem();
        var bar = Ui<Scrollbar>("Scrollbar");
        var mirror = Ui<Slider>("Mirror");
        bar.gameObject.AddComponent<FakeScrollBar>().slider = mirror;
        var holder = new GameObject("List");
        // The holder stays inactive while ScrollController is added, so its Awake and OnEnable
        // wait until ScrollbarTarget and SeenRow are set.
        holder.SetActive(false);
        var list = holder.AddComponent<ScrollController>();
        list.ScrollbarTarget = bar;
        // Two visible rows out of five entries spaced 40 apart mean the list has to scroll to show
        // either end.
        list.SeenRow = 2;
        holder.SetActive(true);
        var entries = new Button[5];
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = Ui<Button>("Entry " + i, new Vector3(0f, -40f * i, 0f));
            list.AddObjectChild(entries[i].gameObject);
        }
        Engine.Step();

        // Selecting the bottom entry scrolls the bar to 0 and selecting the first scrolls it to 1,
        // so 1 is the top; FakeScrollBar copies each value to the mirror slider.
        entries[4].Select();
        Assert.Equal(0f, bar.value, 4);
        Assert.Equal(0f, mirror.value, 4);

        entries[0].Select();
        Assert.Equal(1f, bar.value, 4);
        Assert.Equal(1f, mirror.value, 4);
    }

    [Fact]
    public void OnScreenKeyboardTakesTypingAndCancelReturnsToTheButtonThatOpenedIt()
    {
        var es = NewEventSystem();
        var rename = Ui<Button>("Rename");
        var panel = new GameObject("Keyboard", typeof(RectTransform));
        // The keyboard panel is built inactive and opened only after Rename is selected, so a
        // cancel can go back to Rename.
        panel.SetActive(false);
        var caret = panel.AddComponent<InputFieldCaret>();
        var keyboard = panel.AddComponent<CancelInputKeyboard>();
        var rows = Ui<VerticalLayoutGroup>("Rows", parent: panel.transform);
        for (int i = 0; i < 8; i++) Ui<HorizontalLayoutGroup>("Row " + i, parent: rows.transform);
        var field = Ui<InputField>("Name", parent: panel.transform);
        field.textComponent = Ui<Text>("Text", parent: field.transform);
        caret.targetTextField = field;
        caret.caretBlinkImage = Ui<Image>("Caret", parent: panel.transform);
        // A trigger routes Cancel on the input field to the keyboard's OnCancel.
        Trigger(field.gameObject, BaseEnum.EventType.OnCancel, keyboard.OnCancel);

        rename.Select();
        panel.SetActive(true);
        field.Select();
        Input.Type("Lyon");
        Engine.Step();
        // MoveToLast puts the caret after the last character, and the next frame lets it be
        // placed.
        caret.MoveToLast();
        Engine.Step();

        Assert.Equal("Lyon", field.text);
        Assert.Equal("Lyon", field.textComponent.text);
        float border = field.textComponent.rectTransform.offsetMin.x;
        // Four characters at 22 units each put the caret 88 units right of the text's left offset.
        Assert.Equal(border + 4 * 22, caret.caretBlinkImage.rectTransform.localPosition.x, 3);

        // Cancel clears the typed name, closes the panel and hands the selection back to Rename.
        es.Cancel();
        Assert.Equal("", field.text);
        Assert.Same(rename.gameObject, es.currentSelectedGameObject);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void TheRadarGraphPlacesEachValueOnItsAxis_ClampedToTheRim()
    {
        var radar = new GameObject("Radar").AddComponent<RadarGraphUI>();
        // Radius 10 and maxValue 20 place a value v at 10 × v / 20 from the centre, capped at the
        // rim: 10 goes to 5, 20 and 40 both go to 10, and 0 stays at the centre.
        radar.Radius = 10f;
        radar.districtValue = new[] { 10, 20, 0, 40, 5 };
        radar.maxValue = 20f;
        radar.UpdateGraph();

        Assert.True(radar.IsReady);
        // The first axis points straight up, so the value 10 becomes (0, 5).
        Assert.Equal(5f, radar.Points[0].y, 4);
        Assert.Equal(0f, radar.Points[0].x, 4);
        Assert.Equal(10f, radar.Points[1].magnitude, 4);
        Assert.Equal(Vector2.zero, radar.Points[2]);
        Assert.Equal(10f, radar.Points[3].magnitude, 4);
        // The second point lies right of the first axis, so the axes run clockwise from the top.
        Assert.True(radar.Points[1].x > 0f);
    }
}
