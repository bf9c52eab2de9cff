// The engine's part of playing an animation clip that carries animation events: the Animator stand-in plays nothing,
// so this sends each event of the clip (SendMessage to the object, as Unity's animation events do) once the clip's
// time passes it.
using UnityEngine;

public class ClipPlayer : MonoBehaviour
{
    public AnimationClip Clip;
    private float _Time;

    void Update()
    {
        float before = _Time;
        _Time += Time.deltaTime;
        foreach (AnimationEvent e in Clip.events)
        {
            if (e.time > before && e.time <= _Time)
                gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>A clip of the given length that calls the function at its end.</summary>
    public static AnimationClip ClipEndingWith(string name, float length, string function)
    {
        var clip = new AnimationClip { name = name };
        clip.AddEvent(new AnimationEvent { time = length, functionName = function });
        return clip;
    }
}
