/*
 * Fast-travel panel at a world point, shown and hidden through trigger events. Awake finds a
 * Canvas under the parent. OnEnable clears the buttons under the canvas's first child and leaves
 * the canvas hidden. While the party leader is inside and NeedActivate is set, EnterTrigger events
 * show the canvas and ExitTrigger events hide it. Leaving the area unsubscribes both and hides the
 * canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FastTravelTrigger : WorldTrigger
{
    public GameObject btnPrefab;
    private GameObject canvas;

    private List<GameObject> btnFastTravel = new List<GameObject>();

    private void Awake()
    {
        // The canvas is looked up from the parent in Awake, so it is found before OnEnable uses it
        // and may be a sibling of this object.
        canvas = transform.parent.GetComponentInChildren<Canvas>().gameObject;
    }

    private void OnEnable()
    {
        canvas.SetActive(true);

        List<FastTravelAttribute> travelPoints = PartyManager.Instance.WorldInfo.UnlockedFastTravelPoints;

        // Unity destroys objects at the end of the frame, so childCount stays the same while this
        // loop runs and every child is removed.
        for (int i = 0; i < canvas.transform.GetChild(0).childCount; i++)
        {
            Destroy(canvas.transform.GetChild(0).GetChild(i).gameObject);
        }

        btnFastTravel.Clear();

        if (btnFastTravel.Count > 0)
        {
            EventSystem.current.firstSelectedGameObject = btnFastTravel[0];
        }

        canvas.SetActive(false);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "PartyLeader")
        {
            _ObjectOnTrigger = coll.gameObject;
            // Without NeedActivate no listeners are added, so the canvas is never shown by this
            // trigger.
            if (NeedActivate)
            {
                EventManager.Instance.AddListener<EnterTrigger>(ActivateFastTravelUI);
                EventManager.Instance.AddListener<ExitTrigger>(DeactivateFastTravelUI);
            }
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "PartyLeader")
        {
            // Removing listeners is done on every exit, including when none were added.
            EventManager.Instance.RemoveListener<EnterTrigger>(ActivateFastTravelUI);
            EventManager.Instance.RemoveListener<ExitTrigger>(DeactivateFastTravelUI);
            canvas.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<EnterTrigger>(ActivateFastTravelUI);
        EventManager.Instance.RemoveListener<ExitTrigger>(DeactivateFastTravelUI);
    }

    private void ActivateFastTravelUI(EnterTrigger e)
    {
        if (!canvas.activeSelf)
        {
            canvas.SetActive(true);
        }
    }

    private void DeactivateFastTravelUI(ExitTrigger e)
    {
        if (canvas.activeSelf)
        {
            canvas.SetActive(false);
        }
    }
}
