/*
 * Shows a set of shopping grids by setting each one's item and character sprites and tweening its
 * panel into place with DOTween. Hide tweens every panel back out over the same Duration.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShoppingGameShowImage : MonoBehaviour
{
    [SerializeField]
    private float Duration;

    [SerializeField]
    private Image[] CharacterImages, ItemImages;

    [SerializeField]
    private GameObject[] Grids;

    [SerializeField]
    private Transform[] inside, outside;

    public void Show(List<ShoppingGame.Grid> grids)
    {
        // CharacterImages holds two banks: index i serves a normal grid and index i plus
        // grids.Count serves a BauBau grid. With 4 grids, grid 2 uses image 2 or image 6.
        int baubauIndex = grids.Count;
        for(int i = 0; i< grids.Count; i++)
        {
            ItemImages[i].sprite = grids[i].ItemIcon;

            if(grids[i].State != ShoppingGame.GridState.BauBau)
            {
                CharacterImages[i].gameObject.SetActive(true);
                CharacterImages[i + baubauIndex].gameObject.SetActive(false);
                CharacterImages[i].sprite = grids[i].CharacterIcon;
            }
            else
            {
                CharacterImages[i].gameObject.SetActive(false);
                CharacterImages[i + baubauIndex].gameObject.SetActive(true);
                CharacterImages[i + baubauIndex].sprite = grids[i].CharacterIcon;
            }
            Grids[i].transform.DOMove(inside[i].position, Duration);
        }
    }

    public void Hide()
    {
        for(int i=0; i< Grids.Length; i++)
        {
            Grids[i].transform.DOMove(outside[i].position, Duration);
        }
    }


}
