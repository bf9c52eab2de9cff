/*
 * Shows or hides the money, area name, controller and quest panels together in answer to events. A
 * forced show starts a timer that hides the panels after ForceVisibleTimer seconds, and while that
 * timer runs, unforced hides are ignored. A first step sends an unforced hide, and an area move
 * sends a forced one.
 */
using UnityEngine;
using System.Collections;

public class IdleUIController : MonoBehaviour {


    public MoneyUI      IdleMoneyUI;
    public AreaNameUI   AreaNameUI;
    public WorldControllerMenuUI    ControllerUI;
    public QuestUI      QuestUI;

    /// <summary>
    /// The running hide timer, or null when none runs; its null state decides whether unforced
    /// hides apply.
    /// </summary>
    private IEnumerator ForceVisibleCoroutine;
    public float        ForceVisibleTimer = 3f;

    void Start()
    {
        if (EventManager.Instance)
        {

            EventManager.Instance.AddListener<SetVisisibleIdleUIEvent>(Activate);
            EventManager.Instance.AddListener<FirstStep>(DisableOnWalk);
            EventManager.Instance.AddListener<PlayerMoveAreaEvent>(MoveArea);

        }
    }

    void OnDestroy()
    {
        if (EventManager.Instance)
        {

            EventManager.Instance.RemoveListener<SetVisisibleIdleUIEvent>(Activate);
            EventManager.Instance.RemoveListener<FirstStep>(DisableOnWalk);
            EventManager.Instance.RemoveListener<PlayerMoveAreaEvent>(MoveArea);

        }
    }

    void DisableOnWalk(FirstStep e)
    {
        Activate(new SetVisisibleIdleUIEvent(false));
    }

    void MoveArea(PlayerMoveAreaEvent e)
    {
        Activate(new SetVisisibleIdleUIEvent(false , true));
    }

    void Activate(SetVisisibleIdleUIEvent e)
    {
        if(e.Visible)
        {
            // A new forced show restarts the timer, so the old one cannot hide the panels early.
            if(e.Force && ForceVisibleCoroutine != null)
            {
                StopCoroutine(ForceVisibleCoroutine);
            }
            IdleMoneyUI.Activate(new SetVisisibleWorldMoneyUIEvent(true));
            AreaNameUI.SetActive(true);
            ControllerUI.SetActive(true);
            QuestUI.SetActive(true);
            if (e.Force)
            {
                ForceVisibleCoroutine = TimerVisible();
                StartCoroutine(ForceVisibleCoroutine);
            }
        }
        else
        {
            // Example: after a forced show, a first step leaves the panels visible until the timer
            // or an area move hides them.
            if (ForceVisibleCoroutine == null || e.Force)
            {
                if (ForceVisibleCoroutine != null)
                {
                    StopCoroutine(ForceVisibleCoroutine);
                    ForceVisibleCoroutine = null;
                }
                IdleMoneyUI.Activate(new SetVisisibleWorldMoneyUIEvent(false));
                AreaNameUI.SetActive(false);
                ControllerUI.SetActive(false);
                QuestUI.SetActive(false);
            }
            
        }
    }

    private IEnumerator TimerVisible()
    {
        yield return new WaitForSeconds(ForceVisibleTimer);
        // The field is cleared before calling Activate, so the forced hide there does not stop
        // this same coroutine.
        ForceVisibleCoroutine = null;
        Activate(new SetVisisibleIdleUIEvent(false,true));
    }
}
