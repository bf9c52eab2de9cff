using UnityEngine;

/// <summary>
/// Switches a character between its model sets (outfits): ChangeModel shows the set at the index and hides the
/// others. ModelID names the character in story progress, which keeps the chosen set in the save.
/// </summary>
public class ModelChanger : MonoBehaviour
{
    public string ModelID;
    public GameObject[] ModelSets = new GameObject[0];

    private int _CurrentModelSet;

    public int CurrentModelSet
    {
        get { return _CurrentModelSet; }
    }

    /// <summary>
    /// Shows the set that story progress keeps for this character (ModelID is its index there); with force it is
    /// applied even when it is already the one shown.
    /// </summary>
    public void UpdateToNewest(bool force)
    {
        int set = PartyManager.Instance.StoryProgression.PartyModels[int.Parse(ModelID)];
        if (force || set != _CurrentModelSet)
        {
            ChangeModel(set);
        }
    }

    public void ChangeModel(int index)
    {
        if (index < 0 || index >= ModelSets.Length)
        {
            return;
        }
        _CurrentModelSet = index;
        for (int i = 0; i < ModelSets.Length; i++)
        {
            if (ModelSets[i] != null)
            {
                ModelSets[i].SetActive(i == index);
            }
        }
    }
}
