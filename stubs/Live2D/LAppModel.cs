// Stand-in for the Live2D Cubism sample framework (LAppModelProxy, LAppModel, LAppLive2DManager,
// LAppDefine). It is not Live2D and draws nothing. A proxy loads its model from path; the model files are
// not here, so a model has no motion groups, and it keeps the motion it was last told to play and its
// lip-sync and visibility settings.
using UnityEngine;

public static class LAppDefine
{
    public const int PRIORITY_FORCE = 3;
}

/// <summary>The settings read from a model's setting file.</summary>
public class ModelSettingJson
{
    private readonly string[] motionGroupNames;

    public ModelSettingJson(string[] motionGroupNames)
    {
        this.motionGroupNames = motionGroupNames;
    }

    public string[] GetMotionGroupNames()
    {
        return motionGroupNames;
    }
}

public class LAppModel
{
    private readonly string path;
    private readonly ModelSettingJson modelSetting;

    public LAppModel(string path)
    {
        this.path = path;
        // There is no model setting file to read, so the model has no motion groups.
        modelSetting = new ModelSettingJson(new string[0]);
    }

    public ModelSettingJson ModelSetting
    {
        get { return modelSetting; }
    }

    public bool LipSync { get; private set; }

    public string CurrentMotionGroup { get; private set; }

    public int CurrentMotionNo { get; private set; }

    public int CurrentPriority { get; private set; }

    public void setLipSync(bool value)
    {
        LipSync = value;
    }

    /// <summary>Plays motion no of group (nothing moves here; the motion is remembered).</summary>
    public void StartMotion(string group, int no, int priority)
    {
        CurrentMotionGroup = group;
        CurrentMotionNo = no;
        CurrentPriority = priority;
    }
}

public class LAppModelProxy : MonoBehaviour
{
    /// <summary>Where the model's files are.</summary>
    public string path;

    private LAppModel model;
    private bool visible = true;

    /// <summary>Loads the model at path.</summary>
    public void Init()
    {
        model = new LAppModel(path);
    }

    public LAppModel GetModel()
    {
        return model;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }
}

/// <summary>Holds which of the sample's model sets is shown.</summary>
public class LAppLive2DManager
{
    private static LAppLive2DManager instance;

    public static LAppLive2DManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LAppLive2DManager();
            }
            return instance;
        }
    }

    public int SceneIndex { get; private set; }

    /// <summary>Goes on to the next model set.</summary>
    public void ChangeModel()
    {
        SceneIndex++;
    }
}
