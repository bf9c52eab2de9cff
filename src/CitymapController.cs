/*
 * Controls the city map screen, a set of child Buttons standing for city points. Enabling it mutes
 * UI sound, announces the move, subscribes a one-shot handler to AreaController.OnSubAreaLoaded,
 * restores keyboard navigation, may start music and selects the button for the current portal.
 * When the sub-area finishes loading, the handler turns on unlocked points, refreshes visited
 * markers and rebuilds neighbour links. LockCityPointsEvent can hide points by name at any time
 * after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CitymapController : SubAreaController
{
    private Button[] cityPoints;

    protected override void Awake()
    {
        base.Awake();

        // Passing true includes inactive buttons, so points that are still hidden can later be
        // found by name.
        cityPoints = GetComponentsInChildren<Button>(true);

        // To lock some city points when startup.
        EventManager.Instance.AddListener<LockCityPointsEvent>(LockMap);
    }

    private void CityMapLoaded()
    {
        // The handler unsubscribes itself first, so it runs once per OnEnable subscription.
        AreaController.OnSubAreaLoaded -= CityMapLoaded;

        SetCameraVerticalFOV();
        // Points are activated before SetNavigation because each navigator links only to
        // neighbours that are active in the hierarchy.
        SetCityPointsActive();
        SetNavigation();
        StartCoroutine(HighlightCurrentCityPoint(AreaController.Instance.CurrPortal));
    }

    private void OnEnable()
    {
        // When the citymap UI activate, turn off the SFX.
        EventManager.Instance.TriggerEvent(new SoundUIEvent(true));

        EventManager.Instance.TriggerEvent(new PlayerMoveAreaEvent(AreaController.Instance.CurrAreaData, AreaController.Instance.CurrSubAreaData, AreaController.Instance.CurrPortal));

        AreaController.OnSubAreaLoaded += CityMapLoaded;

        // Buttons that DisableNavigation set to None after a click are switched back to Explicit
        // here; their neighbour links are then refreshed by SetNavigation.
        foreach (var point in cityPoints)
        {
            // Change back navigation mode to Explicit for the navigation of keyboard input.
            if (point.navigation.mode == Navigation.Mode.None)
            {
                var nav = point.navigation;
                nav.mode = Navigation.Mode.Explicit;
                point.navigation = nav;
            }
        }

        // Music only starts when BGM isn't globally disabled, the sub-area has a track, the game
        // isn't in the PREP phase and the area controller is active.
        if (!AreaController.Instance.DisableBGM && subArea.GetBGM() != WwiseManager.BGM.NONE && PartyManager.Instance.State.currPhase != ConstGameMode.GamePhase.PREP && AreaController.Instance.active == true)
        {
            WwiseManager.Instance.PlayBG(subArea.GetBGM());
        }

        // To disable/enable the navigator component that change the navigation of this button.
        SetNavigation();
        StartCoroutine(HighlightCurrentCityPoint(AreaController.Instance.CurrPortal));
    }

    private void OnDisable()
    {
        // When the citymap UI deactivate, turn on the SFX back.
        EventManager.Instance.TriggerEvent(new SoundUIEvent(false));
    }

    private void OnDestroy()
    {

        // When the citymap UI deactivate, turn on the SFX back.
        EventManager.Instance.TriggerEvent(new SoundUIEvent(false));

        EventManager.Instance.RemoveListener<LockCityPointsEvent>(LockMap);
        AreaController.OnSubAreaLoaded -= CityMapLoaded;
    }

    private void LockMap(LockCityPointsEvent e)
    {
        // An empty list does nothing, names with no matching button are ignored, and only the
        // first button with a given name is hidden.
        if (e.pointsToLock.Length > 0)
        {
            foreach (var name in e.pointsToLock)
            {
                for (int i = 0; i < cityPoints.Length; i++)
                {
                    if (cityPoints[i].name == name)
                    {
                        cityPoints[i].gameObject.SetActive(false);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first button whose object name matches, or null.
    /// </summary>
    private Button GetCityPoints(string name)
    {
        foreach (var point in cityPoints)
        {
            if (point.name == name)
            {
                return point;
            }
        }

        return null;
    }

    private void SetNavigation()
    {
        foreach (var point in cityPoints)
        {
            CitymapPointNavigator pointNavigator = point.GetComponent<CitymapPointNavigator>();
            if (pointNavigator != null)
            {
                pointNavigator.SetNavigation();
            }
        }
    }

    private void SetCityPointsActive()
    {
        for (int i = 0; i < cityPoints.Length; i++)
        {
            var point = cityPoints[i];
            CityPointInfo info = PartyManager.Instance.WorldInfo.UnlockedCityPoints.Find(item => item.name == point.gameObject.name);

            BlinkImageOverTime blink = CalberixUtility.GetComponentInChildren<BlinkImageOverTime>(point.gameObject);
            // This only switches points on; a point missing from UnlockedCityPoints keeps whatever
            // active state it already has.
            if (info != null)
            {
                point.gameObject.SetActive(true);
            }

            MapPointSelection mapPointSelection = point.GetComponent<MapPointSelection>();
            if (mapPointSelection != null && mapPointSelection.ShowIsVisited && blink != null)
            {
                Fact fact = PartyManager.Instance.WorldInfo.GetFact(point.gameObject.name + " visited");
                // A missing "<name> visited" fact is read as 0; the blink marker is hidden only
                // when the value equals ConstAnswer.TRUE.
                double value = 0;
                if (fact != null)
                {
                    value = fact.Value;
                }

                if (value == ConstAnswer.TRUE)
                {
                    blink.gameObject.SetActive(false);
                }
                else
                {
                    blink.gameObject.SetActive(true);
                }
            }

            // UnlockAllPoint overrides the unlock list and activates every point.
            if (AreaController.Instance != null && AreaController.Instance.UnlockAllPoint == true)
            {
                point.gameObject.SetActive(true);
            }
        }
    }

    private IEnumerator HighlightCurrentCityPoint(string point)
    {
        // The button is looked up now, but selecting it waits until after the one-frame yield.
        Button currentPoint = GetCityPoints(point);

        yield return null;
        if (currentPoint != null)
        {
            EventSystem.current.SetSelectedGameObject(currentPoint.gameObject);
        }
    }

    /// <summary>
    /// Setting the mode to None stops keyboard moves away from the clicked button until OnEnable
    /// restores Explicit.
    /// </summary>
    public void DisableNavigation(Button clickedButton)
    {
        var nav = clickedButton.navigation;
        nav.mode = Navigation.Mode.None;
        clickedButton.navigation = nav;
    }
}
