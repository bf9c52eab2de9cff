/// <summary>
/// Preparation operations: load, unload, or load and decode.
/// </summary>
public enum PreparationType
{
    Preparation_Load,
    Preparation_Unload,
    Preparation_LoadAndDecode
}
