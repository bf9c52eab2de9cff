/*
 * Runs an automated duel loop between two fighters through their animators. Enabling attaches
 * status components, enters Preparation and rebinds both animators at the end of the frame.
 * Preparation waits a random delay, picks each fighter's move (fixed test commands or random) and
 * enters Battle, which computes a winner and sets animator State values. Coroutines then poll each
 * fighter's status flags, first for finished animations and then for readiness, before looping
 * back to Preparation. FencingHitEvent resumes the losing fighter's animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuelController : MonoBehaviour
{

    private enum BattleState
    {
        Preparation,
        Battle,
        Finish,
        None
    };

    public GameObject Fighter1;
    public GameObject Fighter2;
    Animator Fighter1Anim;
    Animator Fighter2Anim;

    /// <summary>
    /// Preparation delay in seconds, drawn between MinTimer and MaxTimer; the equal defaults give a
    /// fixed 5 seconds.
    /// </summary>
    float Timer;
    public float MinTimer = 5.0f;
    public float MaxTimer = 5.0f;

    public bool TestCommand = false;

    [Header("Command 0-2")]
    public int CommandF1;
    public int CommandF2;

    private BattleState currState;

    /// <summary>
    /// Moves 0 to 2; the animator State for an attack is the move plus one, so 1 to 3.
    /// </summary>
    int _Fighter1Attack;
    int _Fighter2Attack;
    /// <summary>
    /// Makes Battle compute the winner once per round; Preparation clears it again.
    /// </summary>
    bool battleCalculation;

    NPCDuelerStatus _Fighter1Status;
    NPCDuelerStatus _Fighter2Status;

    /// <summary>
    /// Status of the round's loser, or null after a draw; FencingHitEvent uses it to choose which
    /// animator to continue.
    /// </summary>
    NPCDuelerStatus _HittedFencer;

    void OnEnable()
    {
        Fighter1Anim = Fighter1.GetComponentInChildren<Animator>();
        Fighter2Anim = Fighter2.GetComponentInChildren<Animator>();

        // Without both animators nothing is initialised or started, so the duel stays idle.
        if (Fighter1Anim == null || Fighter2Anim == null)
        {
            Debug.LogError("Fighter1 or Fighter2 Animator has not been found!! Duel NPC won't play!!");
            return;
        }

        // Init Component NPC
        Init();
        // Preparation
        ChangeState(BattleState.Preparation);
        // Rebinding animators
        StartCoroutine(WaitToRebind());
    }

    public void Init()
    {
        // The status goes on the animator's object when there is one, so GetComponentInChildren
        // below finds it in either case.
        if (Fighter1.GetComponentInChildren<NPCDuelerStatus>() == null)
        {

            if (Fighter1Anim != null)
                Fighter1Anim.gameObject.AddComponent<NPCDuelerStatus>();
            else
                Fighter1.AddComponent<NPCDuelerStatus>();

        }

        if (Fighter2.GetComponentInChildren<NPCDuelerStatus>() == null)
        {
            if (Fighter2Anim != null)
                Fighter2Anim.gameObject.AddComponent<NPCDuelerStatus>();
            else
                Fighter2.AddComponent<NPCDuelerStatus>();
        }

        _Fighter1Status = Fighter1.GetComponentInChildren<NPCDuelerStatus>();
        _Fighter2Status = Fighter2.GetComponentInChildren<NPCDuelerStatus>();

        _Fighter1Status.Controller = this;
        _Fighter2Status.Controller = this;
    }


    void ChangeState(BattleState state)
    {
        currState = state;

        switch (state)
        {
            case BattleState.None:
                break;

            case BattleState.Preparation:
                Fighter1Anim.SetInteger("State", 0);
                Fighter2Anim.SetInteger("State", 0);

                battleCalculation = false;
                Timer = Random.Range(MinTimer, MaxTimer);
                // Started by name with the delay as its argument; after the wait it picks both
                // moves and enters Battle.
                StartCoroutine("WaitForInputTimeout", Timer);
                break;

            case BattleState.Battle:
                _Fighter1Status.NotReadyNextTurn();
                _Fighter2Status.NotReadyNextTurn();

                if (!battleCalculation)
                {
                    // Ends the pending input timeout and any other coroutine of this component
                    // before the clash sequence starts.
                    StopAllCoroutines();
                    battleCalculation = true;

                    int winner = 0;
                    winner = CalculateFencingWinner(_Fighter1Attack, _Fighter2Attack);

                    // State 0 is idle and 1 to 3 are attacks; 4 is set on a draw and 5 on the
                    // loser afterwards.
                    Fighter1Anim.SetInteger("State", _Fighter1Attack + 1);
                    Fighter2Anim.SetInteger("State", _Fighter2Attack + 1);
                    StartCoroutine(WaitToCalculateWinnerClash(winner));
                }
                break;

            case BattleState.Finish:
                break;
        }
    }

    IEnumerator WaitToRebind()
    {
        yield return new WaitForEndOfFrame();
        Fighter1Anim.Rebind();
        Fighter2Anim.Rebind();
    }

    IEnumerator WaitToCalculateWinnerClash(int winner)
    {
        _Fighter1Status.StartAnimationState();
        _Fighter2Status.StartAnimationState();

        // Skips one frame after StartAnimationState before polling the finish flags.
        yield return null;

        while (!_Fighter1Status.IsFinishAnimation || !_Fighter2Status.IsFinishAnimation)
        {
            yield return null;
        }

        _HittedFencer = null;

        // The winner keeps its attack state and continues at once; the loser gets State 5 and
        // continues only when FencingHitEvent fires.
        if (winner == 1)
        {
            Fighter2Anim.SetInteger("State", 5);
            Fighter1Anim.SetInteger("State", _Fighter1Attack + 1);
            Fighter1Anim.SetTrigger("Continue");
            _HittedFencer = _Fighter2Status;
        }

        if(winner == 2)
        {
            Fighter1Anim.SetInteger("State", 5);
            Fighter2Anim.SetInteger("State", _Fighter2Attack + 1);
            Fighter2Anim.SetTrigger("Continue");
            _HittedFencer = _Fighter1Status;
        }

        // On a draw both fighters go to State 4 and continue together, and no fighter is marked as
        // hit.
        if(winner == 0)
        {
            Fighter1Anim.SetInteger("State", 4);
            Fighter2Anim.SetInteger("State", 4);
            Fighter1Anim.SetTrigger("Continue");
            Fighter2Anim.SetTrigger("Continue");
        }

        StartCoroutine("WaitForAnimation");
    }

    /// <summary>
    /// Triggers Continue only for the round's loser and does nothing after a draw, when
    /// _HittedFencer is null.
    /// </summary>
    public void FencingHitEvent()
    {
        if (_HittedFencer != null)
        {
            if (_HittedFencer == _Fighter1Status)
            {
                Fighter1Anim.SetTrigger("Continue");
            }
            else if (_HittedFencer == _Fighter2Status)
            {
                Fighter2Anim.SetTrigger("Continue");
            }
        }
    }

    IEnumerator WaitForAnimation()
    {
        _Fighter1Status.StartAnimationState();
        _Fighter2Status.StartAnimationState();

        // delay 1 frame
        yield return null;

        while (!_Fighter1Status.IsFinishAnimation || !_Fighter2Status.IsFinishAnimation)
        {
            yield return null;
        }

        // Returns both fighters to idle, then waits until both report ready for another turn
        // before the next Preparation.
        Fighter1Anim.SetInteger("State", 0);
        Fighter2Anim.SetInteger("State", 0);

        // delay 1 frame
        yield return null;

        while (!_Fighter1Status.IsReadyNextTurn || !_Fighter2Status.IsReadyNextTurn)
        {
            yield return null;
        }

        ChangeState(BattleState.Preparation);
    }


    IEnumerator WaitForInputTimeout(float value)
    {
        yield return new WaitForSeconds(value);

        if(TestCommand)
        {
            // Inspector commands are clamped, e.g. a CommandF1 of 7 becomes move 2.
            _Fighter1Attack = Mathf.Clamp(CommandF1, 0, 2);
            _Fighter2Attack = Mathf.Clamp(CommandF2, 0, 2);
        }
        else
        {
            // The random result is floored to a whole move index.
            _Fighter1Attack = Mathf.FloorToInt(CalberixUtility.Random(0, 3));
            _Fighter2Attack = Mathf.FloorToInt(CalberixUtility.Random(0, 3));
        }
        ChangeState(BattleState.Battle);
    }

    /// <summary>
    /// Returns 0 for a draw, 1 or 2 for the winning fighter; a lower move beats a higher one except
    /// 2 beats 0, e.g. 1 vs 2 gives 1.
    /// </summary>
    int CalculateFencingWinner(int f1, int f2)
    {
        if(f1 == f2)
        {
            return 0;
        }
        else if(f1 < f2)
        {
            if(f1 == 0 && f2 == 2)
            {
                return 2;
            }

            return 1;
        }
        else if(f2 < f1)
        {
            if(f2 == 0 && f1 == 2)
            {
                return 1;
            }

            return 2;
        }

        // Unreachable for integers, since one of the three comparisons above always holds; it
        // gives the method a final return.
        return 0;
    }
}
