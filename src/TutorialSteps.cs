/*
 * Serializable record linking a tutorial name to its title language key, page prefab name and
 * completion flag, with empty strings by default.
 */
using UnityEngine;

[System.Serializable]
public class TutorialSteps
{
    public string Name;
    public string Title  ;
    public string TutorialPrefab;
    public bool IsCompleted;

    public TutorialSteps()
    {
        Name = string.Empty;
        Title   = string.Empty;
        TutorialPrefab = string.Empty;
        IsCompleted = false;
    }

}
