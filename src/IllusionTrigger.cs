/*
 * When a collider tagged PartyLeader enters this trigger, it passes PuzzleNum to the assigned
 * controller's CheckArea.
 */
using UnityEngine;

public class IllusionTrigger : MonoBehaviour {

    [SerializeField]
    private int PuzzleNum;
    [SerializeField]
    private IllusionAreaController IlluAreaController;

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "PartyLeader")
        {
            IlluAreaController.CheckArea(PuzzleNum);
        }
    }

   

}
