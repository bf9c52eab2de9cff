/*
 * Each time this component is enabled, it shows the background objects whose language matches the
 * current game setting and hides the rest. If no entry matches, the first entry is shown instead.
 */
using UnityEngine;

public class BackgroundTitleController : MonoBehaviour
{
	[System.Serializable]
	public struct SpriteLanguageData
	{
		public Language Language;
		public GameObject usedSprite;
	}

	public SpriteLanguageData[] AllBackgroundImages;

	void OnEnable()
	{
        EnableBasedOnLanguage();
	}

	private void EnableBasedOnLanguage()
	{
        int allBgImgLength = AllBackgroundImages.Length;
        bool isSameLanguage = false;

        for (int i = 0; i < allBgImgLength; i++)
        {
            if (AllBackgroundImages[i].Language != GameSetting.Language)
            {
                AllBackgroundImages[i].usedSprite.SetActive(false);
            }
            else
            {
                isSameLanguage = true;
                AllBackgroundImages[i].usedSprite.SetActive(true);
            }
        }

        // Every matching entry has already been activated, so duplicate languages show several
        // objects at once; only the no-match case reaches this fallback.
        if(!isSameLanguage)
        {
            AllBackgroundImages[0].usedSprite.SetActive(true);
        }
	}
}
