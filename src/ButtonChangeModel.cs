/*
 * Switches the Live2D model when this GUITexture is pressed. On iPhone and Android, Update checks
 * each touch that begins on the texture. Other platforms use OnMouseDown. The platform tests keep
 * the two paths apart.
 */
using UnityEngine;

public class ButtonChangeModel : MonoBehaviour 
{
	void Awake()
	{
		int px = (int)Screen.height / 14;

		Rect P = new Rect(0, 0, px, px);

		GetComponent<GUITexture>().pixelInset = P;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () {
		if( ( Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
		{
			foreach(Touch t in Input.touches)
			{
				if( GetComponent<GUITexture>().HitTest(t.position, Camera.main) == true )
				{
					if( t.phase == TouchPhase.Began )
					{
						LAppLive2DManager.Instance.ChangeModel();
					}
				}
			}
		}
	}

	void OnMouseDown()
	{
		if(  Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
		{
			LAppLive2DManager.Instance.ChangeModel();
		}
	}
}
