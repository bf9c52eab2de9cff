/// <summary>
/// The places in the party, as story progress indexes its party models: the leader comes first.
/// </summary>
public enum PartyMember
{
    Leader
}
