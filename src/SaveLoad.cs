/*
 * One save slot in the save/load menu. On enable it clears its display and reads that slot's save
 * summary: play time, chapter, location, gold and portraits of the active characters.
 * SaveLoadAction saves, loads or deletes depending on the controller's menu state. Save asks
 * before overwriting. Load fades out, starts the world scene load and waits for the party before
 * switching scenes. Selecting the slot clears a dark cover over it, and deselecting dims it again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Calberix.GameSettings;
using Calberix.core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SaveLoad : MonoBehaviour, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler
{
	[SerializeField] private SaveLoadController Controller;
	[SerializeField] private bool IsLoad;
	public int SaveSlot;
	public List<Image> CharacterImages;
	public Text SaveNameText;
	public Text Time;
	public Text Chapter;
	public Text Location;
	public Text Danaar;
	public Text EmptySlotText;
	public Image CoverImage;

	public string EmptySlotName = "empty slot";

	private string SaveName = string.Empty;
	private bool IsEmpty = true;

	private List<Sprite> ColorfulSprite;

	/// <summary>
	/// Pads the slot number to two digits, so slot 3 becomes "03" and the save file name becomes
	/// "Save 03".
	/// </summary>
	private void Awake()
	{
		SaveNameText.text = SaveSlot.ToString();
		while (SaveNameText.text.Length < 2)
		{
			SaveNameText.text = "0" + SaveNameText.text;
		}

		SaveName = "Save " + SaveNameText.text;
	}

	private void OnEnable()
	{
        Time.text = string.Empty;
        Chapter.text = string.Empty;
        Location.text = string.Empty;
        Danaar.text = string.Empty;

        // The label shows the object name, but SaveName keeps the Awake value unless it is still
        // empty.
        SaveNameText.text = gameObject.name;
        Chapter.font = CalberixBackend.Instance.FindFont(this.Chapter.font);
        Location.font = CalberixBackend.Instance.FindFont(this.Location.font);

        if (SaveName == string.Empty)
        {
            SaveName = SaveNameText.text;
        }

        ClearSaveSlot();
        SaveDataUpdate();
        SetCharacterBox();
    }

	public void SaveLoadAction()
	{
		if (Controller.SaveMenuState == SaveLoadController.State.Load)
		{
			Load();
			UpdateLastSaveFile();
		}
		else if (Controller.SaveMenuState == SaveLoadController.State.Save)
		{
			// Slot 0 cannot be saved to; in Save state it does nothing.
			if (SaveSlot != 0)
			{
				Save();
				UpdateLastSaveFile();
			}
			else
			{
				//noop
			}
		}
		else if (Controller.SaveMenuState == SaveLoadController.State.Delete)
		{
			Delete();
		}
	}

	private void UpdateLastSaveFile()
	{
        GameSetting.LastSave = SaveSlot;
        GameSettingHandler.Instance.SaveGameplay();
    }

	public void Save()
	{
		if (CalberixBackend.Instance.IsSaveGameDataExist(SaveName))
		{
			// An existing save first shows an overwrite prompt, and ConfirmedSave only runs if the
			// choice is confirmed.
			PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_OverwritePrompt"), ConfirmedSave);
		}
		else
		{
			ConfirmedSave();
		}
	}

	private void ConfirmedSave()
	{
		WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);

		if (CalberixBackend.Instance.SaveGame(SaveName))
		{
			SaveDataUpdate();
			SetColorActive();
			// The notification is opened at the end of the frame by the coroutine, not during this
			// call.
			StartCoroutine(WaitToCallNotif(CalberixBackend.Instance.GetLanguageData("L_SaveSuccess")));
		}
		else
		{
			StartCoroutine(WaitToCallNotif(CalberixBackend.Instance.GetLanguageData("L_SaveFailed")));
		}
	}

	private IEnumerator WaitToCallNotif(string message)
	{
		yield return new WaitForEndOfFrame();
		PopUpUI.CallNotifPopUp(message, null);
	}

	private void Load()
	{
		// IsLoad doubles as a guard: once a load starts, further calls do nothing, and a slot with
		// IsLoad set in the inspector never loads.
		if (!IsEmpty && !IsLoad)
		{	
			WwiseManager.Instance.PlaySFX(WwiseManager.UIFX.Confirm);
			
			if (CalberixBackend.Instance.LoadGame(SaveName))
			{
				IsLoad = true;
				EventSystem.current.SetSelectedGameObject(null);

				// LoadReady is subscribed before the fade starts, so it is registered when
				// OnStartLoading fires; it unsubscribes itself and runs once.
				LoadingManager._Instance.OnStartLoading += LoadReady;
				LoadingManager.StartFadeLoading();
			}
			else
			{
				//NOOP
			}
		}
	}

	private void LoadReady()
	{
		LoadingManager._Instance.OnStartLoading -= LoadReady;

		CalberixBackend.Instance.StartLoadWorldScene();
		StartCoroutine(WaitUntilGameReady());
	}

	private void Delete()
	{
		if (!IsEmpty)
		{
			if (CalberixBackend.Instance.DeleteFile(SaveName))
			{
				ClearSaveSlot();
			}
		}
	}

	/// <summary>
	/// Callback for the delete prompt; the Delete menu state calls Delete directly, without a
	/// prompt.
	/// </summary>
	private void ConfirmedDelete()
	{
		Delete();
	}

	private void SaveDataUpdate()
	{
		WorldState gameInfo;
		List<CharacterModel> charSlots;

		if (CalberixBackend.Instance.GetSaveGameData(SaveName, out gameInfo, out charSlots))
		{
			ClearSaveSlot();

			// Elapsed seconds become hours.minutes.seconds; for example 3725 gives 01.02.05.
			Time.text = ((int)gameInfo.TimeElapsed / 3600).ToString("00")
						+ "." + ((int)gameInfo.TimeElapsed % 3600 / 60).ToString("00")
						+ "." + ((int)gameInfo.TimeElapsed % 3600 % 60).ToString("00");
			Chapter.text = CalberixBackend.Instance.GetLanguageData("L_Chapter").ToLower() + " " + gameInfo.currChapter;
			Location.text = CalberixBackend.Instance.GetLanguageData(gameInfo.gameArea, false).ToLower();
			Danaar.text = gameInfo.currGold + " d";

			int charIndexUI = 0;

			foreach (CharacterModel item in charSlots)
			{
				if (!item.Active)
				{
					continue;
				}

				int modelCounter = item.Model;
				StringBuilder spriteName = new StringBuilder();
				Sprite charSprite = null;

                // Tries portraits from the character's model number downward: model 2 looks up
                // Portrait_ID_2, then _1, then _0. The null result is stored if none exists.
                do
                {
                    spriteName.AppendFormat("{0}_{1}_{2}", "Portrait", item.ID, modelCounter);
                    charSprite = CalberixBackend.Instance.GetSpriteData(spriteName.ToString());

                    spriteName.Length = 0;
                    --modelCounter;
                }
                while (charSprite == null && modelCounter >= 0);

                ColorfulSprite.Add(charSprite);
				// The active characters are placed in order on CharacterImages, so there must not
				// be more active characters than images.
				CharacterImages[charIndexUI].color = Color.white;
				++charIndexUI;
			}

			SetCharacterBox();
			IsEmpty = false;

			if (EmptySlotText != null)
			{
				EmptySlotText.font = CalberixBackend.Instance.FindFont(EmptySlotText.font);
				EmptySlotText.text = string.Empty;
			}
        }
        // Runs whether or not data was found, so each refresh leaves the slot dimmed until it is
        // selected.
        SetColorInActive();
	}

	private void ClearSaveSlot()
	{
		foreach (Image images in CharacterImages)
		{
			images.sprite = null;
			images.color = Color.clear;
		}
		// A fresh list each time, because SaveDataUpdate appends portraits to it.
		ColorfulSprite = new List<Sprite>();

		Time.text = string.Empty;
		Chapter.text = string.Empty;
		Location.text = string.Empty;
		Danaar.text = string.Empty;

		if (EmptySlotText)
		{
			EmptySlotText.text = CalberixBackend.Instance.GetLanguageData(EmptySlotName).ToLower();
		}

		IsEmpty = true;
	}

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Delete"))
        {
            PopUpUI.CallChoicePopUp(CalberixBackend.Instance.GetLanguageData("L_ConfirmDeleteSave"), ConfirmedDelete);
        }
    }

	public void OnSelect(BaseEventData eventData)
	{
		OnSelect();
	}
	public void OnSelect()
	{
		SetColorActive();
	}

	public void OnDeselect(BaseEventData eventData)
	{
		OnDeselect();
	}

	public void OnDeselect()
	{
		SetColorInActive();
	}

	private void SetCharacterBox()
	{
		// Stops at the shorter list, so extra images keep the null sprite set by ClearSaveSlot.
		for (int i = 0; i < CharacterImages.Count && i < ColorfulSprite.Count; ++i)
		{
			CharacterImages[i].sprite = ColorfulSprite[i];
		}
	}

	public void SetColorActive()
	{
		CoverImage.color = new Color(0, 0, 0, 0);
	}
	public void SetColorInActive()
	{
		CoverImage.color = new Color(0, 0, 0, 0.4f);
	}

	private IEnumerator WaitUntilGameReady()
	{
		// Polls once per frame until the party manager reports ready, then forces the switch to
		// the world scene.
		while (!PartyManager.Instance._ReadyToPlay)
		{
			yield return null;
		}

		SceneManager.ForceSwitchScene("WorldScene");
	}
}
