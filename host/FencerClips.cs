// The engine's part of a fencer's animator controller (the fencing minigame's and the arena's NPC duelers'): the
// Animator stand-in plays nothing, and a duel goes on only through the events of its clips (FencingAnimEventConnector's
// or NPCDuelerStatus's StartAnimationState, SendHitEvent, FinishAnimationState, ReadyNextTurn). This plays the clips
// the controller's parameters choose and sends their events (SendMessage, as Unity's animation events do): a move or
// the hit reaction (the "State" set to 1..6) ends with FinishAnimationState; "Continue" plays the move on (its strike
// sends SendHitEvent, then it ends) or the recovery from a hit; back at rest ("State" 0) the fencer is ready for the
// next turn. A new clip drops the events of the one before. Clip time runs at the animator's speed.
using System.Collections.Generic;
using UnityEngine;

public class FencerClips : MonoBehaviour
{
    public const float MoveLength = 0.3f, StrikeAt = 0.15f, RestLength = 0.2f;

    private Animator _Animator;
    private int _State;
    private float _Time;
    private readonly List<KeyValuePair<float, string>> _Events = new List<KeyValuePair<float, string>>();

    void Play(params KeyValuePair<float, string>[] events)
    {
        _Time = 0f;
        _Events.Clear();
        _Events.AddRange(events);
    }

    static KeyValuePair<float, string> At(float time, string function)
    {
        return new KeyValuePair<float, string>(time, function);
    }

    void Update()
    {
        if (_Animator == null)
            _Animator = GetComponent<Animator>();
        int state = _Animator.GetInteger("State");
        if (state != _State)
        {
            _State = state;
            if (state == 0)
                Play(At(RestLength, "ReadyNextTurn"));
            else
                Play(At(MoveLength, "FinishAnimationState"));
        }
        if (_Animator.GetBool("Continue"))
        {
            // The trigger is used up by the transition it starts.
            _Animator.ResetTrigger("Continue");
            if (state == 5)
                Play(At(MoveLength, "FinishAnimationState"));
            else
                Play(At(StrikeAt, "SendHitEvent"), At(MoveLength, "FinishAnimationState"));
        }

        _Time += Time.deltaTime * _Animator.speed;
        while (_Events.Count > 0 && _Events[0].Key <= _Time)
        {
            string function = _Events[0].Value;
            _Events.RemoveAt(0);
            gameObject.SendMessage(function, SendMessageOptions.DontRequireReceiver);
        }
    }
}
