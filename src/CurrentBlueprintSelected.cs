using UnityEngine;

/// <summary>
/// Holds the blueprint row chosen elsewhere and forwards a run request to it when one is set.
/// </summary>
public class CurrentBlueprintSelected : MonoBehaviour {

	public BlueprintData CurrentBlueprintData;

    public void RunCurrentBlueprint()
    {
        if (CurrentBlueprintData)
        {
            CurrentBlueprintData.CreateBluePrint();
        }
    }
}
