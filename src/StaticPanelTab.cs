/*
 * Cycles through a fixed list of panels using one configurable input button. Each press hides the
 * current panel, advances the index with wraparound and shows the next panel. The header shows the
 * new panel's localized name in lower case. OnEnable refreshes the header text and font for the
 * current index.
 */
using Calberix.GameSettings;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StaticPanelTab : MonoBehaviour
{
    public List<StaticPanelSet> StaticTabs;

    [System.Serializable]
    public struct StaticPanelSet
    {
        public GameObject Panel;
        public string PanelName;
    }

    public Text ChangingHeader;

    public string KeyCodeForSwitching;

    private int currentIdx = 0;

    private void OnEnable()
    {
        ChangingHeader.text = CalberixBackend.Instance.GetLanguageData(StaticTabs[currentIdx].PanelName, true).ToLower();
        ChangingHeader.font = CalberixBackend.Instance.FindFont(ChangingHeader.font, true);
    }

    void Update()
    {
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown(KeyCodeForSwitching))
        {
            SwitchRight();
        }
    }

    void SwitchRight()
    {
        // The current panel is hidden before the index moves, so only one panel stays shown
        // through the switch.
        StaticTabs[currentIdx].Panel.SetActive(false);

        currentIdx++;

        // Wraps after the last panel, so with three panels the order is 0, 1, 2, 0.
        if(currentIdx >= StaticTabs.Count)
        {
            currentIdx = 0;
        }

        StaticTabs[currentIdx].Panel.SetActive(true);

        ChangingHeader.text = CalberixBackend.Instance.GetLanguageData(StaticTabs[currentIdx].PanelName, true).ToLower();
    }
}
