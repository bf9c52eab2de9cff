/*
 * On Start, switches the referenced ModelChanger to the first entry of the story's party models.
 */
using UnityEngine;

public class SetModelChange :MonoBehaviour
{

    public ModelChanger theChanger;

    void Start()
    {
        theChanger.ModelID = PartyManager.Instance.StoryProgression.PartyModels[0].ToString();
        theChanger.ChangeModel(PartyManager.Instance.StoryProgression.PartyModels[0]);
    }

}
