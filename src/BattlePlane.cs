/*
 * Marks a battle grid cell with its side, grid position, renderers and a placeable flag. Start
 * replaces any inspector-assigned mesh with the MeshRenderer on the same object.
 */
using UnityEngine;

public class BattlePlane : MonoBehaviour {

    public PlayerType playerType;
    public Vector2 planePos;
    public MeshRenderer mesh;
    public SpriteRenderer spriteImage;
    public bool placeAble = true;

    [System.Serializable]
    public enum PlayerType
    {
        Player,
        Enemy
    }

    void Start () {
        mesh = GetComponent<MeshRenderer>();
    }

	
}
