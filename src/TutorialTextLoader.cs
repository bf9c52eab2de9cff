/*
 * Fills one tutorial page each time it becomes active. Each text gets its localized string, videos
 * start playing, and each RichKeyCodeInText starts placing key sprites. TutorialPopUp reads
 * TutorialTitle for the page heading and calls StopVideos before leaving the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTextLoader : MonoBehaviour
{
    [System.Serializable]
    public class Data
    {
        public string ID;
        public Text UI;

    }

    public string TutorialTitle;
    public Data[] TutorialTextList;
    public RenderHeads.Media.AVProVideo.MediaPlayer[] Videos;
    public RichKeyCodeInText[] KeyCodeInTexts;

    void OnEnable()
    {
        LoadText();
        PlayVideos();
        SetKeyCodeSprites();
    }

    void OnDisable()
    {

    }


    void LoadText()
    {
        for (int i = 0; i < TutorialTextList.Length; i++)
        {
            string str = CalberixBackend.Instance.GetLanguageData(TutorialTextList[i].ID, false );
            // When no localized string is found, the raw ID is shown, so a missing translation
            // stays visible on the page.
            if (string.IsNullOrEmpty(str)) {
                str = TutorialTextList[i].ID;
            }
            TutorialTextList[i].UI.text = str;
            TutorialTextList[i].UI.font = CalberixBackend.Instance.FindFont(TutorialTextList[i].UI.font, true);

        }

    }

    public void PlayVideos()
    {
        for (int i = 0; i < Videos.Length; i++)
        {
            Videos[i].Play();
        }

    }

    public void StopVideos()
    {
        for (int i = 0; i < Videos.Length; i++)
        {
            Videos[i].Stop();
            // Stopping and rewinding lets the page's videos start over when PlayVideos runs on the
            // next visit.
            Videos[i].Rewind(false);
        }
    }

    public void SetKeyCodeSprites()
    {
        if (KeyCodeInTexts.Length == 0) return;
        for (int i = 0; i < KeyCodeInTexts.Length; i++) {
            // Each text waits in its own coroutine until it is laid out, so every sprite can be
            // placed after the texts loaded above.
            KeyCodeInTexts[i].StartDetect();
        }



    }









}
