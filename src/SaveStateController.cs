/*
 * Hides the cursor when the scene starts. ToTitleScene sets it from GameSetting.MouseSupport and
 * flags the mouse as disabled before loading TitleScene.
 */
using UnityEngine;

public class SaveStateController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Cursor.visible = false;
	}

	public void ToTitleScene() {
		Cursor.visible = GameSetting.MouseSupport;
		GameSetting.MouseCompeleteDisable = true;
		SceneManager.SwitchScene("TitleScene");
	}
}
