/*
 * Shows or hides an encumbered icon in response to events while the component is enabled, and
 * checks the inventory's overweight flag directly once at start.
 */
using UnityEngine;

public class EncumberedController : MonoBehaviour
{

    public GameObject EncumberedIcon;

    void Start()
    {
        CheckEncumbered(null);
    }


    void OnEnable()
    {
        if (EventManager.Instance)
        {

            EventManager.Instance.AddListener<SetEncumberedEvent>(SetActiveEncumbered);
            EventManager.Instance.AddListener<CheckEncumberedEvent>(CheckEncumbered);

        }
    }

    void OnDisable()
    {
        if (EventManager.Instance)
        {

            EventManager.Instance.RemoveListener<SetEncumberedEvent>(SetActiveEncumbered);
            EventManager.Instance.RemoveListener<CheckEncumberedEvent>(CheckEncumbered);

        }
    }

    void SetActiveEncumbered(SetEncumberedEvent e)
    {

        // Hiding always goes through, but showing only happens while the current player object is
        // active in the hierarchy.
        if (!e.IsEncumbered || (e.IsEncumbered && AreaController.Instance.CurrPlayer.activeInHierarchy))
        {
            EncumberedIcon.SetActive(e.IsEncumbered);
        }
    }
    void CheckEncumbered(CheckEncumberedEvent e)
    {

        // The flag is read straight from the inventory rather than from the event, so the null
        // argument passed from Start works.
        if (AreaController.Instance.CurrPlayer.activeInHierarchy)
        {
            EncumberedIcon.SetActive(PartyManager.Instance.Inventory.IsOverWeight);
        }
    }
}
