/*
 * Shows one character's health as text and a fill gauge, plus its Gauge value as AP text and bar.
 * The character is either the id on this object's IDChar or the id from ChangeUICharSelectedID
 * events when HandleChangeChar is set.
 */
using Calberix.core;
using UnityEngine;
using UnityEngine.UI;

public class ShowCharacterHealth : MonoBehaviour
{
    [SerializeField] Text HealthText;
    [SerializeField] Image HealthGauge;
    [SerializeField] Text APText;
    [SerializeField] Image APGauge;

    private string idChar;

    [SerializeField, Header("Determine if handle character change based on ChangeCharSelectedId Event")]
    private bool HandleChangeChar = false;

    private void OnEnable()
    {
        if(HandleChangeChar)
        {
            EventManager.Instance.AddListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        }
        else if (!HandleChangeChar)
        {
            // Without event handling, the id comes from IDChar on this object, and RefreshData
            // reads it again each time.
            idChar = GetComponent<IDChar>()._ID;
        }
        RefreshData();
    }

    private void OnDisable()
    {
        if (EventManager.Instance && HandleChangeChar)
        {
            EventManager.Instance.RemoveListener<ChangeUICharSelectedID>(ChangeCharSelectedIdHandler);
        }
    }

    private void ChangeCharSelectedIdHandler(ChangeUICharSelectedID e)
    {
        idChar = e.Id;
        RefreshData();
    }

    public void RefreshData()
    {
        if (PartyManager.Instance.CharacterParty.Count == 0)
            return;

        if (!HandleChangeChar)
        {
            idChar = GetComponent<IDChar>()._ID;
        }

        MainCharacter activeChar = PartyManager.Instance.GetCharacter(idChar);
        if (activeChar == null)
            return;

        Health charHealth = activeChar.GetComponent<Health>();
        if (charHealth != null)
        {
            if (HealthText != null)
                HealthText.text = ((int)charHealth.Value).ToString() + "/" + ((int)charHealth.MaxValue).ToString();
            if (HealthGauge != null)
                HealthGauge.fillAmount = charHealth.Value / charHealth.MaxValue;
        }

        if (APText)
            APText.text = activeChar.Gauge.ToString();
        if (APGauge)
            APGauge.fillAmount = activeChar.Gauge / 100f;
    }
}
