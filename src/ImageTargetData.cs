/*
 * Exposes one Image so other code can swap its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageTargetData : MonoBehaviour
{
	public Image TargetImg;

	public void ChangeSprite(Sprite sprite)
	{
		TargetImg.sprite = sprite;
	}


}
