/*
 * Serializable record pairing an enemy's name with its portrait sprite and model object.
 */
using UnityEngine;

[System.Serializable]
public class EnemyModel
{
    public string Name;
    public Sprite Portrait;
    public GameObject Model;
}
