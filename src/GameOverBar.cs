/*
 * Shows a game-over image by fading it from transparent black to opaque white over 0.5 seconds
 * with DOTween. Start and OnDisable hide it and make it transparent again, and every method skips
 * work when GameOverText is unassigned.
 */
using Calberix.core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameOverBar : MonoBehaviour
{
    public Image GameOverText;
    private void Start()
    {
        if (GameOverText)
        {
            GameOverText.gameObject.SetActive(false);
            GameOverText.color = new Color(0, 0, 0, 0);
        }
    }

    public void FadeInText()
    {
        if (GameOverText)
        {
            GameOverText.gameObject.SetActive(true);
            GameOverText.DOColor(new Color(1, 1, 1, 1), 0.5f);
        }
    }

    void OnDisable()
    {
        if (GameOverText)
        {
            GameOverText.gameObject.SetActive(false);
            GameOverText.color = new Color(0, 0, 0, 0);
        }
    }
}
