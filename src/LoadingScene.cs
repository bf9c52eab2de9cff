/*
 * Static access point that shows or hides one loading image. The last instance to run Awake
 * receives the calls.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
	public static LoadingScene _Instance;

	[SerializeField] GameObject _LoadingImage;

	void Awake ()
	{
		_Instance = this;
	}

	public static void Activate()
	{
		_Instance._LoadingImage.SetActive(true);
	}

	public static void Diactivate()
	{
		_Instance._LoadingImage.SetActive(false);
	}
}
