/*
 * Replaces each <keycode="..."> tag in a UI Text with blank spaces and places a sprite over the
 * spot where the tag was, keeping the sprite on the rendered glyph every frame. Once the text
 * generator has produced vertices, Refresh restores the original text. A coroutine then handles
 * one tag per frame: it strips the tag, reuses or creates a sprite under KeycodeChanger, gives its
 * ChangeableKeySprite the quoted name and registers it with KeycodeChanger. After the last tag,
 * KeycodeChanger updates its key sprites.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RichKeyCodeInText : MonoBehaviour
{

	public Text TargetText;
	public CityMapTutorialIcon KeycodeChanger;
	public GameObject TemplateKeyCodeSprite;
	List <RectTransform> KeyCodeSprites = new List <RectTransform>();
	

	public bool StartOnEnable = false;
	string FullOriString;
	/// <summary>
	/// Three spaces take each tag's place in the text, and the sprite is positioned over them.
	/// </summary>
	string ChangedString = "   ";
	string RichKeyCode = "<keycode=";
	int RichTextIndex;
	int RichKeyCodeLength;
	int indexSprite;

	void Awake() {		
		RichKeyCodeLength = RichKeyCode.Length;

		if (!TargetText) {
			TargetText = GetComponent<Text>();
		}
		// The text is captured once here and restored on every Refresh, so tags can be found again
		// after earlier passes removed them.
		FullOriString = TargetText.text;
	}



	void OnEnable() {
		if (StartOnEnable) {
			StartCoroutine( WaitToRefresh() );
		}
	}

	void OnDisable() {
			for (int i = 0; i < KeyCodeSprites.Count; i++ ) {
				KeyCodeSprites[i].gameObject.SetActive(false);
			}

	}

	public void StartDetect() {
		StartCoroutine(WaitToRefresh());
	}

	IEnumerator WaitToRefresh() {
		// Sprite positions come from generated vertices, so nothing is placed until the text has
		// been laid out at least once.
		while(TargetText.cachedTextGenerator.verts.Count == 0) {
			yield return null;
		}
		Refresh();

	}

	void Refresh() {
		indexSprite = 0;
		if(!TargetText) return;
		TargetText.text = FullOriString;
		StartCoroutine(SetAllKeyCode());
	}

	IEnumerator SetAllKeyCode() {
		while (SetKeyCodeSprite()) {
			indexSprite += 1;
			yield return null;
		}
		KeycodeChanger.UpdateKeySprite();
	}

	bool SetKeyCodeSprite() {
		if ( !TargetText.text.Contains(RichKeyCode) ) {
			return false;
		} 


		RichTextIndex = TargetText.text.IndexOf(RichKeyCode);


		int i = RichTextIndex;
		int start, end;
		start = i;
		end = start;
		string temp = string.Empty;
		string str = TargetText.text;

		while ( i < str.Length && str[i] !='>' ) {
			i++;
		}

		if (str[i] != '>') return false;

		temp = str.Substring(RichTextIndex, i-RichTextIndex+1);


		// Example: temp is <keycode="Jump">. The first quote is at 9, so start is 10; the last
		// quote is at 14, so end is 13. Substring(10, 4) then yields Jump.
		start = temp.IndexOf('"');
		start += 1;
		end = temp.LastIndexOf('"');
		end -= 1;

		temp = temp.Substring( start, end - start + 1);


		str = str.Remove(RichTextIndex,i-RichTextIndex+1);
		str = str.Insert(RichTextIndex, ChangedString);


		TargetText.text = str;
		if(TemplateKeyCodeSprite == null) return false;

		// Sprites are reused by index across refreshes, and a new one is created only when this
		// tag's index reaches past the existing count.
		if (KeyCodeSprites.Count < indexSprite + 1) {
			
			RectTransform rt = Instantiate(TemplateKeyCodeSprite).GetComponent<RectTransform>();
			rt.SetWidth(TargetText.fontSize);
			rt.SetHeight(TargetText.fontSize);

			rt.transform.SetParent( KeycodeChanger.transform, false);

			KeyCodeSprites.Add(rt);

		}

		if (KeyCodeSprites[indexSprite].GetComponent<ChangeableKeySprite>() == null) {
			KeyCodeSprites[indexSprite].gameObject.AddComponent<ChangeableKeySprite>();
		}

		KeyCodeSprites[indexSprite].GetComponent<ChangeableKeySprite>().InputName = temp;

		ChangeableKeySprite cs = KeyCodeSprites[indexSprite].GetComponent<ChangeableKeySprite>();
		if (KeycodeChanger.KeySpriteHandlers.Find(x => x == cs) == null) {
			KeycodeChanger.KeySpriteHandlers.Add(cs);
		}
		PutKeyCodeSprite(RichTextIndex, indexSprite);
		return true;

	}

	void PutKeyCodeSprite(int charIndex, int indexSprite) {
		int verticesIndex;


		// The text generator stores four vertices per character, so charIndex*4+3 picks the fourth
		// vertex of the first blank inserted at the tag. Example: a tag at character 10 uses
		// vertex 43.
		verticesIndex = charIndex * 4 + 3;

		if ( KeyCodeSprites[indexSprite] ) {
			StartCoroutine(UpdateAllTimeKeySpritePosition(verticesIndex, indexSprite));
		}
	}

	IEnumerator UpdateAllTimeKeySpritePosition(int verticesIndex, int indexSprite) {
		// Keeps the sprite following its glyph every frame until this object leaves the active
		// hierarchy.
		while (gameObject.activeInHierarchy ) {
			// When the generator has fewer vertices than this index needs, the sprite is hidden
			// instead of placed.
			if (verticesIndex >= TargetText.cachedTextGenerator.verts.Count ) {
				KeyCodeSprites[indexSprite].gameObject.SetActive(false);
			}
			else {
				KeyCodeSprites[indexSprite].gameObject.SetActive(true);
				KeyCodeSprites[indexSprite].transform.position = TargetText.rectTransform.position + TargetText.cachedTextGenerator.verts[verticesIndex].position;

			}
			yield return null;
		}
	}






}
