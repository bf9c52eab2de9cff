/*
 * Displays a character's five base attributes as text and, when a radar graph is assigned, as a
 * radar chart scaled to the largest value. The character id comes from PauseUIController while it
 * is active, from ChangeUICharSelectedID events when HandleChangeChar is set, or from a caller of
 * the public RefreshData. Each refresh reads stored experience and attributes at once. The
 * attribute texts and the chart are written only after the graph reports ready, through a
 * coroutine.
 */
using Calberix.core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowCharacterAttribute : MonoBehaviour
{
    /// <summary>
    /// Last id shown. It is kept when the pause menu is inactive, so later refreshes reuse the
    /// event's id.
    /// </summary>
    string currSelectedCharId;
    int STR;
    int VIT;
    int INT;
    int WIS;
    int AGI;
    float expSTR;
    float expVIT;
    float expINT;
    float expWIS;
    float expAGI;

    [SerializeField, Header("Is used to show Current Exp Character Have")] Text CharRemainExpText;
    [SerializeField] Text AgiText;
    [SerializeField] Text StrText;
    [SerializeField] Text VitText;
    [SerializeField] Text IntText;
    [SerializeField] Text WisText;
    [SerializeField] Image AgiExpImg;
    [SerializeField] Image StrExpImg;
    [SerializeField] Image VitExpImg;
    [SerializeField] Image IntExpImg;
    [SerializeField] Image WisExpImg;
    [SerializeField] RadarGraphUI RadarGraph;
    [SerializeField, Header("Determine if handle character change based on ChangeCharSelectedId Event")] bool HandleChangeChar = true;

    private void Start()
    {
        if (RadarGraph)
            RadarGraph.Init();

        if (HandleChangeChar)
            RefreshData();
    }

    private void OnEnable()
    {
        if (HandleChangeChar)
        {
            EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        }

        // Refreshing on enable needs both managers to exist.
        if (PauseUIController.Instance != null && PartyManager.Instance != null && HandleChangeChar)
        {
            RefreshData();
        }
    }

    private void OnDisable()
    {
        if (EventManager.Instance && HandleChangeChar)
        {
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        }
    }

    private void Update()
    {
    }

    private void ChangeCharSelectedIdHandler(ChangeUICharSelectedID c)
    {
        currSelectedCharId = c.Id;
        RefreshData();
    }

    public void RefreshData(string selectedCharId)
    {
        currSelectedCharId = selectedCharId;
        ShowCharRemainingExp();
        GetCharAtrributes();
        if (RadarGraph)
            StartCoroutine(WaitRadarGraphReady());
        else
            ShowCharacterAttributes();
    }

    private IEnumerator WaitRadarGraphReady()
    {
        while (!RadarGraph.IsReady)
            yield return null;

        ShowCharacterAttributes();
    }

    private void RefreshData()
    {
        if (PauseUIController.Instance && PauseUIController.Instance.isActiveAndEnabled)
            currSelectedCharId = PauseUIController.Instance.selectedCharId;

        ShowCharRemainingExp();
        GetCharAtrributes();
        if (RadarGraph)
            StartCoroutine(WaitRadarGraphReady());
        else
            ShowCharacterAttributes();
    }

    private void ShowCharRemainingExp()
    {
        // Shows 0 when the id is not in the party.
        if(CharRemainExpText)
        {
            MainCharacter activeChar = PartyManager.Instance.CharacterParty.Count > 0 ? PartyManager.Instance.GetCharacter(currSelectedCharId) : null;
            CharRemainExpText.text = activeChar != null ? activeChar.StoredExperience.ToString() : "0";
        }
    }

    private void GetCharAtrributes()
    {
        if (PartyManager.Instance.CharacterParty.Count == 0)
            return;

        // An unknown id leaves the previous attribute values in place.
        MainCharacter activeChar = PartyManager.Instance.GetCharacter(currSelectedCharId);
        if (activeChar == null)
            return;

        STR = (int)activeChar.BaseBattleAttributes[Attribute.STR];
        VIT = (int)activeChar.BaseBattleAttributes[Attribute.VIT];
        INT = (int)activeChar.BaseBattleAttributes[Attribute.INT];
        // WIS holds the LUCK attribute, so the Wis text and graph axis show luck.
        WIS = (int)activeChar.BaseBattleAttributes[Attribute.LUCK];
        AGI = (int)activeChar.BaseBattleAttributes[Attribute.AGI];
    }

    private void ShowCharacterAttributes()
    {
        AgiText.text = AGI.ToString();
        IntText.text = INT.ToString();
        WisText.text = WIS.ToString();
        VitText.text = VIT.ToString();
        StrText.text = STR.ToString();

        if (RadarGraph)
        {
            // Axis order on the graph: 0 AGI, 1 INT, 2 WIS, 3 VIT, 4 STR.
            RadarGraph.districtValue[0] = AGI;
            RadarGraph.districtValue[1] = INT;
            RadarGraph.districtValue[2] = WIS;
            RadarGraph.districtValue[3] = VIT;
            RadarGraph.districtValue[4] = STR;

            int multiplier = 20;
            int maxMultiplier = 5;
            int maxValueInGraph = 1;

            // The graph maximum is the smallest multiple of 20, up to 100, that covers every
            // value. Values 15, 42 and 30 need steps 1, 3 and 2, so maxValue becomes 60. The
            // maximum never drops below 20, and a value above 100 matches no step and leaves the
            // result unchanged.
            foreach (var item in RadarGraph.districtValue)
            {
                for (int i = 1; i <= maxMultiplier; i++)
                {
                    if (item <= i * multiplier)
                    {
                        if (i > maxValueInGraph)
                            maxValueInGraph = i;
                        break;
                    }
                }
            }

            RadarGraph.maxValue = maxValueInGraph * multiplier;
            RadarGraph.UpdateGraph();
        }
    }
}
