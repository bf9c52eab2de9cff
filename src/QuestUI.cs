/*
 * Fades the quest panel in or out, filling the title and objective from the current main quest on
 * fade-in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    public CanvasGroup CG;
    public Text QuestTitle;
    public Text QuestObjective;
    private DG.Tweening.Tween _CanvasTweener;

    public void SetActive(bool active)
    {

        if (_CanvasTweener != null)
        {
            _CanvasTweener.Kill();
        }

        int endValue = 0;

        if (active)
        {
            endValue = 1;
            Quest quest = QuestManager.Instance.GetCurrentMainQuest();
            // With no main quest, or no active task, the method returns before any fade starts, so
            // after the earlier kill the panel stays at whatever alpha it had reached.
            if (quest == null)
            {
                return;
            }
            QuestTitle.text = quest.GetTranslatedName().ToLower();
            Task task = quest.GetActiveTask();

            if (task == null)
            {
                return;
            }
            QuestObjective.text = CalberixSharedEvents.ParseTextData(task.GetTranslatedObjective());
        }

        _CanvasTweener = CG.DOFade(endValue, 0.5f);
    }
}
