/// <summary>
/// The hit zones of the fishing bar, from a miss to the best hit.
/// </summary>
public enum AreaType
{
    None,
    Poor,
    Good,
    Great,
    Perfect
}
