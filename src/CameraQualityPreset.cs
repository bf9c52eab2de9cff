using UnityEngine;

/// <summary>
/// Camera settings of one video quality level, as an area camera applies them.
/// </summary>
[System.Serializable]
public class CameraQualityPreset
{
}

/// <summary>
/// Asset holding the camera preset of one video quality level; the database keeps one per level,
/// indexed by GameSetting.VideoQuality.
/// </summary>
public class CameraQualityPresetData : ScriptableObject
{
    [SerializeField] private CameraQualityPreset Preset = new CameraQualityPreset();

    public CameraQualityPreset GetValue()
    {
        return Preset;
    }
}
