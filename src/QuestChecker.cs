/*
 * Disables this object on enable when QuestManager has no quest under QuestID.
 */
using UnityEngine;

public class QuestChecker : MonoBehaviour
{
    public string QuestID;

    void OnEnable()
    {
        Quest quest = QuestManager.Instance.GetQuestByKey(QuestID);
        if (quest == null)
        {
            gameObject.SetActive(false);
        }
    }
}
