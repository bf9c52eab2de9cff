/// <summary>
/// Serializable score record pairing a score id with a float value.
/// </summary>
[System.Serializable]
public class MiniGameScoreModel
{
    public string ScoreID;
    public float ScoreValue;

    public MiniGameScoreModel()
    {
        this.ScoreValue = 0f;
        this.ScoreID = string.Empty;
    }
}
