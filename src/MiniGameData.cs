/*
 * Holds one leaderboard row for a mini-game: character id and name, score, rank and game type,
 * marked serializable.
 */
using UnityEngine;
[System.Serializable]
public class MiniGameData
{
    public string CharID;
    public string CharName;
    public int Score;
    public int Rank;
    public MiniGameType MiniGameType;

    public MiniGameData()
    {
        CharID = string.Empty;
        CharName = string.Empty;
        Score = 0;
        Rank = -1;
        MiniGameType = MiniGameType.Fencing;

    }

    /// <summary>
    /// This constructor leaves CharName null and Rank 0 by field default, unlike the parameterless
    /// constructor's empty string and -1.
    /// </summary>
    public MiniGameData(string charID, int score, MiniGameType miniGameType)
    {
        this.CharID = charID;
        this.Score = score;
        this.MiniGameType = miniGameType;
    }

    public MiniGameData(string charID, string name, int score, int rank, MiniGameType miniGameType)
    {
        this.CharID = charID;
        this.CharName = name;
        this.Score = score;
        this.Rank = rank;
        this.MiniGameType = miniGameType;
    }


}
