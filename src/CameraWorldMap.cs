using UnityEngine;

/// <summary>
/// The world map camera: it keeps Offset from the party leader as he walks the map, and SetStartPosition puts it
/// there at once when the player arrives on the map.
/// </summary>
public class CameraWorldMap : MonoBehaviour
{
    public Vector3 Offset = new Vector3(0f, 10f, -10f);

    void LateUpdate()
    {
        SetStartPosition();
    }

    public void SetStartPosition()
    {
        GameObject player = AreaController.Instance.CurrPlayer;
        if (player != null)
        {
            transform.position = player.transform.position + Offset;
            transform.LookAt(player.transform);
        }
    }
}
