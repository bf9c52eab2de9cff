/*
 * Disables this object on enable when the task under TaskID is missing or already done.
 */
using UnityEngine;

public class TaskChecker : MonoBehaviour
{
    public string TaskID;

    void OnEnable()
    {
        Task task = QuestManager.Instance.GetTaskByKey(TaskID);
        if (task == null || task.Status == QuestEnums.Status.Done)
        {
            gameObject.SetActive(false);
        }
    }
}
