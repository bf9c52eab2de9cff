// The engine's part of the battle's and the war's animator controllers: the Animator stand-in plays nothing, and a
// battle goes on only through the events of its clips (the camera rig's opening move, a battler's attack, combo and
// spell clips; the war's end, victory or defeat). When the Animator beside this enters one of the clips listed, the clip's events are sent to the object
// (SendMessage, as Unity's animation events do) as the clip's time passes them; a new clip drops the events of the one
// before. Clip time runs at the game's time scale.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleClips : MonoBehaviour
{
    static readonly Dictionary<string, (float time, string method, object arg)[]> Clips = new Dictionary<string, (float, string, object)[]>
    {
        // The camera's opening hands over through CameraEventListener's public handler: its event subscription is made
        // once (Start), and a pooled arena's second battle needs the hand-off again.
        { "CameraStart", new[] { (0.5f, "HandleOnDoneCamera", (object)null) } },
        { "CameraStartMassive", new[] { (0.5f, "HandleOnDoneCamera", (object)null) } },
        { "ATTACK", new[] { (0.2f, "OnStartAttackEvent", (object)null), (0.4f, "OnLastAttackEvent", (object)""), (0.6f, "DoneAttackEvent", (object)null) } },
        { "COMBO", new[] { (0.2f, "OnStartAttackEvent", (object)null), (0.3f, "OnAttackEvent", (object)""), (0.5f, "OnLastAttackEvent", (object)""), (0.7f, "DoneAttackEvent", (object)null) } },
        { "MAGIC", new[] { (0.3f, "OnAttackEvent", (object)""), (0.5f, "OnLastAttackEvent", (object)""), (0.7f, "DoneAttackEvent", (object)null) } },
        { "War End Victory", new[] { (1f, "WarAnimationEnd", (object)null) } },
        { "War End Lose", new[] { (1f, "WarAnimationEnd", (object)null) } },
    };

    private Animator _Anim;
    private string _Clip;
    private float _Since;
    private int _Next;

    void Update()
    {
        if (_Anim == null)
            _Anim = GetComponent<Animator>();
        AnimatorStateInfo state = _Anim.GetCurrentAnimatorStateInfo(0);
        string clip = Clips.Keys.FirstOrDefault(k => state.IsName(k));
        if (clip != _Clip)
        {
            _Clip = clip;
            _Since = 0;
            _Next = 0;
        }
        if (_Clip == null)
            return;
        _Since += Time.deltaTime;
        var events = Clips[_Clip];
        while (_Next < events.Length && _Since >= events[_Next].time)
        {
            var e = events[_Next++];
            gameObject.SendMessage(e.method, e.arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
