/*
 * Holds references to the battle HUD groups and puts its direct children back to their starting
 * active states each time the panel is disabled. Awake runs once, so the saved states are those of
 * the first load, and any child turned on or off during a battle is restored when the panel
 * closes. On enable, the description text gets its font through FindFont.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Calberix.core;
using Calberix.battle;
using UnityEngine.UI;

public class StatusPanel : MonoBehaviour
{
    public GameObject StatusBarGroup;
    public GameObject ReserveBarGroup;
    public GameObject TimeHitGroup;
    public ActionPopUp ActionBar;
    public GameOverBar GameOverScreen;
    public GameObject FleeUI;
    public InfoBar EncounterBar;
    public GameObject DescriptionPanel;
    public Text Description;

    private List<VectorTransformBool> listObject;

    void Awake()
    {
        listObject = new List<VectorTransformBool>();
        // Iterating a Transform visits only direct children, so grandchildren's active states are
        // not saved or restored.
        foreach (Transform eachObj in transform)
        {
            listObject.Add(new VectorTransformBool(eachObj, eachObj.gameObject.activeInHierarchy));
        }
    }

    void OnEnable()
    {
        // The Unity object check skips the font swap when no Description is assigned or it has
        // been destroyed.
        if (Description)
        {
            Description.font = CalberixBackend.Instance.FindFont(Description.font, true);
        }
    }

    void OnDisable()
    {
        foreach (var eachObj in listObject)
        {
            eachObj.x.gameObject.SetActive(eachObj.y);
        }
    }

}
