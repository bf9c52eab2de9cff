/// <summary>
/// Scopes for an RTPC value: default, global, game object, playing ID, or unavailable.
/// </summary>
public enum RTPCValue_type
{
    RTPCValue_Default,
    RTPCValue_Global,
    RTPCValue_GameObject,
    RTPCValue_PlayingID,
    RTPCValue_Unavailable
}
