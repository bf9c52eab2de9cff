// The engine's part of a menu's animator clips, which the Animator stand-in does not play: opening (on enable) and
// closing (when the close trigger is set) each last their clip's length, and at the end of each the clip's event
// (SendMessage to the object, as Unity's animation events do) tells the menu that its transition is over. A menu's
// animator runs on unscaled time, since menus open while the game is paused.
using UnityEngine;

public class MenuClips : MonoBehaviour
{
    public float OpenLength = 0.3f;
    public float CloseLength = 0.3f;
    public string CloseTrigger = "CloseMenu";
    public string EndEvent = "StateTransitionCompleted";

    private Animator _Animator;
    private float _Left = -1f;

    void OnEnable()
    {
        _Animator = GetComponent<Animator>();
        _Left = OpenLength;
    }

    void Update()
    {
        if (_Animator.GetBool(CloseTrigger))
        {
            _Animator.ResetTrigger(CloseTrigger);
            _Left = CloseLength;
        }
        if (_Left < 0f)
            return;
        _Left -= Time.unscaledDeltaTime;
        if (_Left <= 0f)
        {
            _Left = -1f;
            gameObject.SendMessage(EndEvent, SendMessageOptions.DontRequireReceiver);
        }
    }
}
