/*
 * Detail pane for the inspected skirmish. It listens for InspectSkirmishEvent only while enabled
 * and fills in the name, location, preview sprite, objective, description, money and item rewards.
 * It hides the pane when the event carries no skirmish. Every UI reference is optional and checked
 * before use.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.core;

public class SkirmishUIDisplay : MonoBehaviour
{
    public GameObject DetailPanel;
    public Text SkirmishName;
    public Text Location;
    public Image LocationPreview;
    public Text ObjectiveText;
    public Text Description;
    public Text MoneyReward;
    public GenerateRewards Rewards;
    
    void Awake()
    {
        // Blanks the fields at load, so no placeholder text shows before the first inspect event.
        if (this.SkirmishName)
            this.SkirmishName.text = string.Empty;

        if (this.Location)
            this.Location.text = string.Empty;

        if(this.LocationPreview)
            this.LocationPreview.sprite = null;

        if (this.ObjectiveText)
            this.ObjectiveText.text = string.Empty;

        if (this.Description)
            this.Description.text = string.Empty;

        if(this.MoneyReward)
            this.MoneyReward.text = string.Empty;
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps a disabled display from handling
        // events.
        EventManager.Instance.AddListener<InspectSkirmishEvent>(InspectSkirmishEventHandler);
    }

    void OnDisable()
    {
        if(EventManager.Instance)
            EventManager.Instance.RemoveListener<InspectSkirmishEvent>(InspectSkirmishEventHandler);
    }

    void InspectSkirmishEventHandler(InspectSkirmishEvent e)
    {
        if(e.Skirmish == null)
        {
            DetailPanel.SetActive(false);
            return;
        }
        DetailPanel.SetActive(true);

        if (SkirmishName)
            SkirmishName.text = e.Skirmish.GetName().ToLower();

        // The sprite is looked up by LocationSpriteKey. The name and location are lower-cased; the
        // other texts are shown as returned.
        if(LocationPreview)
            LocationPreview.sprite = CalberixBackend.Instance.GetSpriteData(e.Skirmish.LocationSpriteKey);

        if (Location)
            Location.text = e.Skirmish.GetLocation().ToLower();

        if (ObjectiveText)
            ObjectiveText.text = e.Skirmish.GetObjective();

        if (Description)
            Description.text = e.Skirmish.GetDescription();

        if (MoneyReward)
            MoneyReward.text = e.Skirmish.Reward.Money.ToString();

        if(Rewards)
        {
            // The reward data is assigned before UpdateList so the list rebuilds from this
            // skirmish.
            Rewards.Rewards = e.Skirmish.Reward;
            Rewards.UpdateList();
        }
    }
}
