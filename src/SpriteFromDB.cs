/*
 * Loads the sprite called Name from the backend into this object's SpriteRenderer and Image,
 * whichever exist. The flags choose whether this happens at Start, on each enable, or both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteFromDB : MonoBehaviour
{
    public string Name;
    public bool GetOnStart = true;
    public bool GetOnEnable = false;
    public bool AlwaysCheckComponent;

    private SpriteRenderer _SpriteRdr;
    private Image _SpriteImg;

	void Awake ()
    {
        _SpriteRdr = GetComponent<SpriteRenderer>();
        _SpriteImg = GetComponent<Image>();
    }

    void Start()
    {
        if (GetOnStart)
            GetFromDB();
    }

    /// <summary>
    /// OnEnable runs before Start, so with both flags set the first activation fetches the sprite
    /// twice.
    /// </summary>
    void OnEnable()
    {
        if (GetOnEnable)
            GetFromDB();
    }

    void GetFromDB()
    {
        // Looks the components up again on each fetch, for cases where they are added or removed
        // after Awake.
        if (AlwaysCheckComponent)
        {
            _SpriteRdr = GetComponent<SpriteRenderer>();
            _SpriteImg = GetComponent<Image>();
        }

        if (_SpriteRdr != null)
            _SpriteRdr.sprite = CalberixBackend.Instance.GetSpriteData(Name);

        if (_SpriteImg != null)
            _SpriteImg.sprite = CalberixBackend.Instance.GetSpriteData(Name);
    }

}
