/*
 * Shows text from broadcast info-text events in a UI text and toggles its panel with the Tab key.
 * It subscribes to those events only after the party manager reports it is ready to play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattlerInfoPanel : MonoBehaviour
{
    public Text Text;
    public GameObject Panel;

    void Start()
    {
        StartCoroutine(WaitUntilGameReady());
    }

    IEnumerator WaitUntilGameReady()
    {
        // Polls once per frame, so events sent before readiness never reach UpdateInfo.
        while (!PartyManager.Instance._ReadyToPlay) 
        {
            yield return null;
        }

        //Listen to Event
        EventManager.Instance.AddListener<Calberix.battle.UpdateInfoTextEvent>(UpdateInfo);
    }

    void UpdateInfo(Calberix.battle.UpdateInfoTextEvent e)
    {
        Text.text = e.NewInfo;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            Panel.SetActive(!Panel.activeSelf);
        }
    }
}
