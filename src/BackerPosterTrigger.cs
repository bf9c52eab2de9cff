/*
 * When its world trigger fires, raises an InspectWantedPosterEvent carrying BackerName, which
 * BackerPosterHandler listens for. It then calls the dialogue-mark popup with null and both flags
 * false.
 */
using UnityEngine;

public class BackerPosterTrigger : WorldTrigger
{
    public string BackerName;

    void OnEnable()
    {
        OnTrigger += this.OpenPoster;
    }

    void OnDisable()
    {
        OnTrigger -= this.OpenPoster;
    }

    private void OpenPoster(WorldTrigger trigger, GameObject objectOnTrigger)
    {
        EventManager.Instance.TriggerEvent(new InspectWantedPosterEvent(BackerName));
        PopUpUI.CallDialogueMarkPopUp(null, false, false);
    }
}
