/*
 * Plays a vertical sprite sheet of RowCount rows on this renderer's material. It shifts the main
 * texture's offset one row at a time, FPS rows per second, from top to bottom.
 */
using UnityEngine;

public class FXAnimateSprite : MonoBehaviour
{
    private bool animateSprite;
    private Renderer rend;
    public int RowCount = 1;

    public int FPS = 30;

    private float currentRow;
    private float uvSizeY;

    private Vector2 uvOffset;

    void Start()
    {
        // E.g. RowCount 4 gives a scale of (1, 0.25) and a starting offset y of 0.75, which shows
        // the top row.
        uvSizeY = 1f / RowCount;
        Vector2 size = new Vector2(1f, uvSizeY);
        uvOffset = new Vector3(0f, 1f - uvSizeY);
        rend = GetComponent<Renderer>();
        rend.material.SetTextureScale("_MainTex", size);
        rend.material.SetTextureOffset("_MainTex", uvOffset);
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        animateSprite = true;
    }

    void Update()
    {
        if (animateSprite)
        {
            currentRow = Mathf.Min(currentRow + Time.deltaTime * FPS, RowCount);

            // At currentRow 1.3 with RowCount 4, Ceil gives 2 and the offset y becomes 0.5, the
            // second row from the top.
            uvOffset = new Vector2(0f, 1f - Mathf.Ceil(currentRow) * uvSizeY);
            rend.material.SetTextureOffset("_MainTex", uvOffset);
            // An exact equality check: the row counter is held at RowCount, so a large deltaTime
            // still ends on the last row.
            if (Mathf.Ceil(currentRow) == RowCount)
            {
                animateSprite = false;
                currentRow = 0f;
            }
        }
    }

    public void PlayFX()
    {
    }

}
