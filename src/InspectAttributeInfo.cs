/*
 * Shows a localized description when an attribute is inspected. While enabled it listens for
 * InspectAttributeEvent, finds the attribute in the Inspector-filled list, and opens Root with the
 * translated text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InspectAttributeInfo : MonoBehaviour {

    [System.Serializable]
    public class AttributeInfo
    {
        public Calberix.core.Attribute AttribType;
        /// <summary>
        /// Language key, translated by SetInfoText when shown.
        /// </summary>
        public string Description;
    }

    [SerializeField]
    private GameObject Root = null;

    [SerializeField]
    private List<AttributeInfo> AttributesInfo = null;

    [SerializeField]
    private Text InfoText = null;

    void OnEnable()
    {
        EventManager.Instance.AddListener<InspectAttributeEvent>(InspectAttributeEventHandler);
        if (InfoText)
        {
            InfoText.font = CalberixBackend.Instance.FindFont(InfoText.font);
        }
    }

    void OnDisable()
    {
        if (EventManager.Instance)
        {
            EventManager.Instance.RemoveListener<InspectAttributeEvent>(InspectAttributeEventHandler);
        }
    }

    void InspectAttributeEventHandler(InspectAttributeEvent e)
    {
        // The first entry with a matching attribute is used. Every attribute the event can carry
        // needs an entry, since Description is read from the match without a check.
        SetInfoText(AttributesInfo.Find(x => x.AttribType == e.Attrib).Description);
    }

    public void SetInfoText(string info)
    {
        if (Root)
        {
            // Root is activated on every call but never hidden here.
            Root.SetActive(true);
        }
        if (InfoText)
        {
            InfoText.text = CalberixBackend.Instance.GetLanguageData(info);
        }
    }
}
