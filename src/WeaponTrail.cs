/*
 * Switches a weapon's effects on or off together: ActiveParticle activates every ParticleObject
 * and enables XTrail, and DeactiveParticle reverses both.
 */
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    public GameObject[] ParticleObject;
    public XftWeapon.XWeaponTrail XTrail;

    public void ActiveParticle()
    {
        for (int i = 0; i < ParticleObject.Length; i++)
        {
            ParticleObject[i].SetActive(true);
        }
        XTrail.enabled = true;
    }

    public void DeactiveParticle()
    {
        for (int i = 0; i < ParticleObject.Length; i++)
        {
            ParticleObject[i].SetActive(false);
        }
        XTrail.enabled = false;
    }
}
