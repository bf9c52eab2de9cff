/// <summary>
/// Font asset choices, with None as the default value 0.
/// </summary>
public enum UsedFontAsset
{
    None,
    AntiHistory,
    AntiHistory_italic,
    Charcuterie,
    OptimusPrinceps,
    OptimusPrincepsSemiBold
}
