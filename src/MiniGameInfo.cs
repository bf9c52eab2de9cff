/*
 * Shows a mini-game's localized description and fills a fixed set of leaderboard rows from the
 * party's stored scores, hiding rows that have no data. The parameterless SetInfo only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameInfo : MonoBehaviour
{
    [SerializeField]
    private Text Description;

    [SerializeField]
    private MiniGameLeaderboardItem[] Leaderboards;

    private void OnEnable()
    {
        if (Description)
        {
            Description.font = CalberixBackend.Instance.FindFont(Description.font, true);
        }
    }

    public void SetInfo()
    {
        gameObject.SetActive(false);
    }

    public void SetInfo(MiniGameMenu.MiniGameObject game)
    {
        if(Description != null)
        {
            Description.text = CalberixBackend.Instance.GetLanguageData(game.Description, true);
        }
        SetLeaderboard(game.MiniGameType);

        gameObject.SetActive(true);
    }

    void SetLeaderboard(MiniGameType type)
    {
        MiniGameData[] datas = PartyManager.Instance.MiniGameLeaderboard.GetGameData(type);
        // datas must not be longer than Leaderboards, or the indexing throws.
        for(int i = 0; i < datas.Length; i++)
        {
            Leaderboards[i].Set(datas[i].Rank, datas[i].CharName, datas[i].Score);
        }
        // Example: with 3 scores and 10 rows, rows 3 to 9 are hidden through the empty Set.
        for(int i = datas.Length; i < Leaderboards.Length; i++)
        {
            Leaderboards[i].Set();
        }
    }
}
