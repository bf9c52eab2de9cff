/*
 * Spawns NumberOfNPC objects at the origin, each showing a yellow "@" at size 96. The text is
 * TextMeshPro when SpawnType is zero and a legacy TextMesh using TheFont otherwise.
 */
using UnityEngine;


namespace TMPro.Examples
{

    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }

        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {

                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The renderer's shared material is set to the font's material so the legacy
                    // text draws with that font, which means TheFont must be assigned for this
                    // branch.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;

                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }

            }
        }
    }
}
