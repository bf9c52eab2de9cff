/*
 * Keeps a five-slot board of preset rival scores for each mini-game type, plus one high score per
 * type for the player, whose rows use CharID "0". SetData or SetDataDefault fill the board from
 * tables, placing each row at index Rank minus 1. SerializeData and TranslateSaveData save and
 * restore only the player's scores. SetNewData records a better player score and reports its rank,
 * and GetGameData builds the merged list for display.
 */
using System.Collections.Generic;
using UnityEngine;
public class MiniGameLeaderboard
{
    [SerializeField]
    private MiniGameData[][] Data;
    private int[] FinnHighScore;
    public MiniGameLeaderboard()
    {
        // Both arrays are sized by the number of MiniGameType values and indexed by the enum cast
        // to int.
        Data = new MiniGameData[System.Enum.GetNames(typeof(MiniGameType)).Length][];
        FinnHighScore = new int[System.Enum.GetNames(typeof(MiniGameType)).Length];
        for (int i = 0; i < Data.Length; i++)
        {
            Data[i] = new MiniGameData[5];
        }
       
        
    }

    public void SetNewData(int newScore, MiniGameType miniGameType,out int newRank,string charID = "CA-00")
    {
        bool isChanged = false;
        newRank = -1;
        // Only a score strictly above the stored high score changes anything; otherwise newRank
        // stays -1.
        if (FinnHighScore[(int)miniGameType] < newScore)
        {
            FinnHighScore[(int)miniGameType] = newScore;

            isChanged = true;
        }


        if(isChanged)
        {
            // CompareScore orders the board from highest to lowest score, so the walk below meets
            // the best rows first.
            System.Array.Sort(Data[(int)miniGameType], CompareScore);
            bool isDone = false;
            int ix = 0;
            do
            {
                // The new rank is the stored Rank of the first row that scores below the player.
                // With 500, 400, 300, 200 and 100 at ranks 1 to 5 and a new best of 350, the rank
                // is 3. Beating no row leaves -1 and reports nothing.
                if (Data[(int)miniGameType][ix].Score < FinnHighScore[(int)miniGameType])
                {
                    newRank = Data[(int)miniGameType][ix].Rank;
                    PartyManager.Instance.AchievementData.SetMiniGameRank(miniGameType, newRank, Data[(int)miniGameType].Length, true);
                    isDone = true;
                }
                ix++;
            } while (ix < Data[(int)miniGameType].Length && !isDone);

            

            
            
        }
    }

    public void SetDataDefault()
    {
        for(int ix = 0; ix < CalberixBackend.Instance.CalberixDatabase.MiniGameLeaderboard.Count; ix++)
        {
            MiniGameData data = CalberixBackend.Instance.CalberixDatabase.MiniGameLeaderboard.Get(ix);

            Data[(int)data.MiniGameType][data.Rank-1] = new MiniGameData(data.CharID, CalberixBackend.Instance.GetLanguageData(data.CharID,false), data.Score,data.Rank, data.MiniGameType);

            
        }
    }

    /// <summary>
    /// Takes the rows of a leaderboard table: the player's ("0") give its high score, the others
    /// their rank's place.
    /// </summary>
    public void SetData(MiniGameDatabase table)
    {
        for (int ix = 0; ix < table.Count; ix++)
        {
            MiniGameData data = table.Get(ix);
            if (data.CharID == "0")
                FinnHighScore[(int)data.MiniGameType] = data.Score;
            else
                Data[(int)data.MiniGameType][data.Rank - 1] = new MiniGameData(data.CharID, CalberixBackend.Instance.GetLanguageData(data.CharID, false), data.Score, data.Rank, data.MiniGameType);
        }
    }

    public List<MiniGameData> SerializeData()
    {
        List<MiniGameData> saveData = new List<MiniGameData>();
        for(int ix = 0; ix < FinnHighScore.Length; ix++)
        {
            // Rows built with this constructor carry no name and Rank 0.
            saveData.Add(new MiniGameData("0", FinnHighScore[ix], (MiniGameType)ix));
        }

        return saveData;
    }

    public void TranslateSaveData(List<MiniGameData> SavedData)
    {
        
        foreach(MiniGameData data in SavedData)
        {
            // Null entries and rival rows are skipped, so loading restores only player scores.
            if(data != null && data.CharID == "0")
            {
                FinnHighScore[(int)data.MiniGameType] = data.Score;
            }
        }
    }

    public MiniGameData[] GetGameData(MiniGameType miniGameType)
    {
        int length = System.Enum.GetNames(typeof(MiniGameType)).Length;

        List<MiniGameData> data = new List<MiniGameData>();

        int currentRank = 1;
        bool isFinnAdded = false;
        foreach(MiniGameData mgData in Data[(int)miniGameType])
        {

            // The strict comparison places the player after rivals with an equal score. With
            // rivals at 500 down to 100 and a player best of 350, the result is six rows: 500,
            // 400, player, 300, 200, 100.
            if(FinnHighScore[(int)miniGameType] > mgData.Score && !isFinnAdded)
            {
                data.Add(new MiniGameData("0",CalberixBackend.Instance.GetLanguageData("CA-00",false), FinnHighScore[(int)miniGameType], currentRank,miniGameType));
                isFinnAdded = true;
                currentRank++;
            }
            mgData.CharName = CalberixBackend.Instance.GetLanguageData(mgData.CharID, false);
            // This rewrites CharName and Rank on the stored board rows themselves, not on copies.
            mgData.Rank = currentRank;
            data.Add(mgData);
            currentRank++;
        }
        if(!isFinnAdded)
        {

            data.Add(new MiniGameData("0",  CalberixBackend.Instance.GetLanguageData("CA-00", false), FinnHighScore[(int)miniGameType], currentRank, miniGameType));
        }


        return data.ToArray();
    }

    private int CompareScore(MiniGameData x, MiniGameData y)
    {
        if (x.Score == y.Score)
        {
            return 0;
        }
        else if (x.Score > y.Score)
        {
            // Returning a negative value when x scores higher gives descending order.
            return -1;
        }
        else
        {
            return 1;
        }
    }


}
