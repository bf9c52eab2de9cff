/*
 * Picks a crystal sprite from health: InitPointer turns current over max health into a percentage,
 * and SetCystalSprite compares it with two thresholds.
 */
using UnityEngine;

public class BattlePointer : MonoBehaviour {

    public SpriteRenderer CrystalImage;
    public Sprite NormalSprite;
    public Sprite MidSprite;
    public Sprite LowSprite;

    [Range(0, 100)]
    public float MidPercentage = 50f;
    [Range(0, 100)]
    public float LowPercentage = 20f;

    public void InitPointer(float currentHealth,float maxHealth)
    {
        SetCystalSprite(currentHealth / maxHealth * 100);
    }

    void SetCystalSprite(float healthPercentage)
    {
        // Low is tested first. With the defaults 20 and 50, 15% gives LowSprite, 35% and 50% give
        // MidSprite, and 80% gives NormalSprite. A maxHealth of 0 gives an infinite or NaN
        // percentage from float division.
        if (healthPercentage <= LowPercentage)
        {
            CrystalImage.sprite = LowSprite;
        }
        else if (healthPercentage > MidPercentage)
        {
            CrystalImage.sprite = NormalSprite;
        }
        else
        {
            CrystalImage.sprite = MidSprite;
        }
    }
}
