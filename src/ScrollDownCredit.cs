/*
 * Credits camera. It plays the chosen background music, then moves down at scrollSpeed units per
 * second until it reaches the last credit sprite's height. From then on it raises that sprite's
 * alpha toward 1 every frame. Pressing Confirm at any time switches to the title scene and stops
 * the music.
 */
using UnityEngine;
using Calberix.GameSettings;

public class ScrollDownCredit : MonoBehaviour 
{
	public GameObject lastTextCredit;
    public float scrollSpeed, fadeSpeed;
    public WwiseManager.BGM BGM;

	private float velocity;
	private float camVerticalSize;
	private bool allowScrolling;
	private SpriteRenderer talbeTix;

	// Use this for initialization
	void Start () 
	{
		camVerticalSize = GetComponent<Camera>().orthographicSize;
		talbeTix = lastTextCredit.GetComponent<SpriteRenderer>();
		allowScrolling = true;
        WwiseManager.Instance.PlayBG(BGM);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(allowScrolling == true)
		{
			transform.Translate(Vector3.down * scrollSpeed * Time.deltaTime);
		}

		// Once scrolling stops, the camera stays at or below this height, so FadeInLogo runs every
		// following frame.
		if(transform.position.y <= lastTextCredit.transform.position.y)
		{
			allowScrolling = false;
			FadeInLogo();
		}

        // To interrupt the credit scene
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonUp("Confirm"))
        {
            SceneManager.SwitchScene("TitleScene");
            WwiseManager.Instance.StopBG();
        }
	}

	void FadeInLogo()
	{
		// velocity carries SmoothDamp's state between frames. fadeSpeed is its smooth time,
		// roughly the seconds needed to reach full opacity.
		float newVal = Mathf.SmoothDamp(talbeTix.color.a, 1.0f, ref velocity, fadeSpeed);
		// Only the alpha is eased; the color is set to white each frame.
		Color newColor = new Color(1.0f, 1.0f, 1.0f, newVal);
		talbeTix.color = newColor;
	}
}
