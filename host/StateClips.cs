// The engine's part of an animator controller's timed states: the Animator stand-in plays nothing and leaves a state
// only when a script plays another, so this does what the controller's clips and exit transitions do for the states
// listed: once the animator has stayed in a listed state for the clip's length, it sends the clip's end event
// (SendMessage to the object, as Unity's animation events do) and moves on to the next state, if one is given.
using System.Collections.Generic;
using UnityEngine;

public class StateClips : MonoBehaviour
{
    public class Clip
    {
        public string State;
        public float Length;
        public string Event;
        public string Next;
    }

    public readonly List<Clip> Clips = new List<Clip>();
    private Animator _Animator;
    private Clip _Current;
    private float _Time;
    private bool _Ended;

    public StateClips Add(string state, float length, string endEvent, string next = null)
    {
        Clips.Add(new Clip { State = state, Length = length, Event = endEvent, Next = next });
        return this;
    }

    void Update()
    {
        if (_Animator == null)
            _Animator = GetComponent<Animator>();
        AnimatorStateInfo info = _Animator.GetCurrentAnimatorStateInfo(0);
        Clip now = Clips.Find(c => info.IsName(c.State));
        if (now != _Current)
        {
            _Current = now;
            _Time = 0f;
            _Ended = false;
        }
        if (_Current == null || _Ended)
            return;
        _Time += Time.deltaTime * _Animator.speed;
        if (_Time < _Current.Length)
            return;
        _Ended = true;
        Clip ended = _Current;
        if (ended.Next != null)
            _Animator.Play(ended.Next);
        if (ended.Event != null)
            gameObject.SendMessage(ended.Event, SendMessageOptions.DontRequireReceiver);
    }
}
