/*
 * Tags a GameObject with a parentId string and has no behaviour of its own.
 */
using UnityEngine;

public class BattleParticleParent : MonoBehaviour
{

    public string parentId;
}
