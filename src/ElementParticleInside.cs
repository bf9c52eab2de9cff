/*
 * Holds the resist particle object that FensrigaBattler shows and hides with its shield.
 */
using UnityEngine;

public class ElementParticleInside : MonoBehaviour
{
	public GameObject ParticleResist;

    void Start()
    {
        
    }

   
    void Update()
    {
        
    }
}
