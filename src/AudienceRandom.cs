/*
 * Gives an audience member a random look: Awake picks one index used by both the sprite and
 * animation arrays and sets flipX at random. Start and every OnEnable re-apply that same sprite
 * and state, each time from a new random start point.
 */
using UnityEngine;

public class AudienceRandom : MonoBehaviour {

    public Sprite[] SpriteStartCandidate;
    public string[] AnimationCandidate;

    private Animator anim;
    private int _SelectedAnim;
    private SpriteRenderer _Renderer;
    private Animator _Animator;

    // Use this for initialization
    private void Awake () {
        // AnimationCandidate is read with this same index, so it needs at least as many entries as
        // SpriteStartCandidate.
        _SelectedAnim = CalberixUtility.Random(0, SpriteStartCandidate.Length);
        _Renderer = GetComponent<SpriteRenderer>();
        _Animator = GetComponent<Animator>();
        _Renderer.flipX = CalberixUtility.Random(0, 2) == 0 ? false : true;
    }

    private void Start()
    {
        SetAudience();
    }
    
    private void OnEnable()
    {
        SetAudience();
    }

    private void SetAudience()
    {   
        _Renderer.sprite = SpriteStartCandidate[_SelectedAnim];
        // Layer -1 with a random normalized time starts the state part-way through, so copies
        // sharing a state are out of step.
        _Animator.Play(AnimationCandidate[_SelectedAnim], -1, CalberixUtility.Random(0, 1f));
    }
}
