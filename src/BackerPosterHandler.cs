/*
 * Shows a poster or a name-list image when an InspectWantedPosterEvent arrives and hides it on the
 * next confirm. The names NameList1 and NameList2 each pick one of two name-list sprites. Any
 * other name is matched against BackerPosterPairs, and on a hit its sprite goes on Poster. While
 * an image is up, the PosterOn flag in the global status array is set; WaitToClose clears it and
 * hides both images.
 */
using UnityEngine;
using UnityEngine.UI;
using Calberix.GameSettings;
using System.Collections;

public class BackerPosterHandler : MonoBehaviour
{
    [System.Serializable]
    public struct BackerNameAndPoster
    {
        public string BackerName;
        public Sprite BackerPoster;
    }

    public Image Poster;
    public Image NameListImage;
    public Sprite NameListSprite1;
    public Sprite NameListSprite2;
    public BackerNameAndPoster[] BackerPosterPairs;

    void OnEnable()
    {
        EventManager.Instance.AddListener<InspectWantedPosterEvent>(OpenWantedPoster);
    }

    void OnDisable()
    {
        // Guards the removal for when no event manager instance exists.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<InspectWantedPosterEvent>(OpenWantedPoster);
        }
    }

    private void OpenWantedPoster(InspectWantedPosterEvent e)
    {
        bool isPosterAvailable = false;
        bool isCharPoster = false;
        if (e.BackerName.Equals("NameList1"))
        {
            NameListImage.sprite = NameListSprite1;
            isPosterAvailable = true;
        }
        else if (e.BackerName.Equals("NameList2"))
        {
            NameListImage.sprite = NameListSprite2;
            isPosterAvailable = true;
        }
        else
        {
            // Stops at the first pair whose name matches, so a later duplicate name is never used.
            for (int ix = 0; ix < BackerPosterPairs.Length && !isPosterAvailable; ix++)
            {
                if (BackerPosterPairs[ix].BackerName.Equals(e.BackerName))
                {
                    isPosterAvailable = true;
                    Poster.sprite = BackerPosterPairs[ix].BackerPoster;
                    isCharPoster = true;
                }
            }
        }
        if (isPosterAvailable)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.WorldFX.Poster_Backer);
            if (isCharPoster)
            {
                Poster.gameObject.SetActive(true);
            }
            else
            {
                NameListImage.gameObject.SetActive(true);
            }
            GlobalGameStatus.Instance.StateStatus[(int)StateStatus.PosterOn] = true;
            StartCoroutine(WaitToClose());
        }
        else
        {
            // An unknown name only logs; nothing is shown and the flag stays unchanged.
            Debug.Log("backer name not found");
        }
    }

    private IEnumerator WaitToClose()
    {
        bool finish = false;
        while (!finish)
        {
            // Yielding before the first check skips the frame that opened the poster, so closing
            // needs a new press in a later frame.
            yield return null;

            if (GameSettingHandler.Instance.ControlPlayer.GetButtonDown("Confirm") || (GameSetting.MouseSupport && Input.GetMouseButtonDown(0)))
            {
                finish = true;
            }
        }
        Poster.gameObject.SetActive(false);
        NameListImage.gameObject.SetActive(false);
        GlobalGameStatus.Instance.StateStatus[(int)StateStatus.PosterOn] = false;
    }
}
