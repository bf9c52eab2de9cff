/*
 * Relays the end of a death cinematic: Start finds the parent Battler, DoneCinematicEvent raises
 * DoneCinematic with it, and ClearPreviewEvent drops every handler.
 */
using UnityEngine;
using Calberix.battle;

public class DeadCinematic : MonoBehaviour
{
    public event CinematicEvent DoneCinematic;

    public Battler battler;

    private void Start()
    {
        battler = GetComponentInParent<Battler>();
    }

    void DoneCinematicEvent()
    {
        if (DoneCinematic != null)
        {
            DoneCinematic(this, battler);
        }
    }

    public void ClearPreviewEvent()
    {
        DoneCinematic = null;
    }

    public delegate void CinematicEvent(DeadCinematic c, Battler bat);
}
