// The engine's part of the arena brawler's animator: the Animator stand-in plays nothing, and a swing ends only
// through its clip's events. A slash (the "Attack" trigger) and a charged blow (the "MAGIC" state) play a swing whose
// events arm the sword (StartMelee), disarm it (EndMelee) and free the brawler for the next action (EndMeleeAnims),
// sent as Unity sends animation events (SendMessage); the charged blow then goes back to the battle stance. A new
// swing drops the events of the one before. The clip moves the sword: raised over the head, down in front of him
// from StartMelee to EndMelee (its hit box sweeps into what stands there).
using System.Collections.Generic;
using UnityEngine;

public class BrawlerClips : MonoBehaviour
{
    public const float SwingLength = 0.4f;
    public static readonly Vector3 SwordRaised = new Vector3(0f, 3f, 0f), SwordDown = new Vector3(0f, 1.1f, 1.25f);

    private Animator _Animator;
    private bool _Charged;
    private float _Time;
    private readonly Queue<KeyValuePair<float, string>> _Events = new Queue<KeyValuePair<float, string>>();

    void Swing()
    {
        _Time = 0f;
        _Events.Clear();
        _Events.Enqueue(new KeyValuePair<float, string>(0.1f, "StartMelee"));
        _Events.Enqueue(new KeyValuePair<float, string>(0.3f, "EndMelee"));
        _Events.Enqueue(new KeyValuePair<float, string>(SwingLength, "EndMeleeAnims"));
    }

    void Update()
    {
        if (_Animator == null)
            _Animator = GetComponent<Animator>();
        if (_Animator.GetBool("Attack"))
        {
            _Animator.ResetTrigger("Attack");
            Swing();
        }
        bool charged = _Animator.GetCurrentAnimatorStateInfo(0).IsName("MAGIC");
        if (charged && !_Charged)
            Swing();
        _Charged = charged;

        if (_Events.Count == 0)
            return;
        _Time += Time.deltaTime;
        while (_Events.Count > 0 && _Events.Peek().Key <= _Time)
        {
            string e = _Events.Dequeue().Value;
            if (e == "StartMelee" || e == "EndMelee")
                GetComponent<BEU_Player>().MeleeCollider.transform.localPosition = e == "StartMelee" ? SwordDown : SwordRaised;
            gameObject.SendMessage(e, SendMessageOptions.DontRequireReceiver);
        }
        if (_Events.Count == 0 && charged)
            _Animator.Play("BATTLESTANCE", 0);
    }
}
