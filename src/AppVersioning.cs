/*
 * On Awake, shows the configured version string in the attached Text component and, outside the
 * editor, shows or hides the object according to Active. Toggle flips that flag at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AppVersioning : MonoBehaviour
{
    public string CurrentVersion;
    public string BuildType;
    public int BuildIndex;
    public int MajorUpdate;
    public int YearLastBuild;
    public int MonthLastBuild;
    public int DayLastBuild;
    public int BuildVersion;
    public bool Active;

    /// <summary>
    /// Assigned in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static AppVersioning _Instance;
    // Use this for initialization
    private void Awake()
    {
        _Instance = this;
        GetComponent<Text>().text = CurrentVersion;
        // In the editor the object's active state is left alone, so the label stays as placed
        // while editing.
        if(!Application.isEditor)
        {
            gameObject.SetActive(Active);
        }
    }

    public void Toggle()
    {
        Active = !Active;
        gameObject.SetActive(Active);
    }
    public bool UpdateVersion;
}
