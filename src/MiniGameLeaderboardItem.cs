/*
 * One leaderboard row: it shows a rank, name and score, places itself among its siblings by rank,
 * and hides itself when given no data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameLeaderboardItem : MonoBehaviour
{
    [SerializeField]
    private Text Rank;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text Score;

    private void OnEnable()
    {
        if (Name)
        {
            Name.font = CalberixBackend.Instance.FindFont(Name.font, true);
        }
    }

    public void Set(int rank, string name, int score)
    {
        Rank.text = rank.ToString();
        Name.text = name;
        Score.text = score.ToString();

        // Rank is 1-based, so rank 1 moves this row to sibling index 0, the top.
        transform.SetSiblingIndex(rank - 1);

        gameObject.SetActive(true);
    }

    public void Set()
    {
        gameObject.SetActive(false);
    }
}
