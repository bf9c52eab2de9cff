/*
 * Settings for one kind of grid: movement cost, icons and body prefab. The display name is looked
 * up in the backend's language data with TypeName as the key.
 */
using UnityEngine;

namespace Calberix.War
{
    [System.Serializable]
    public class GridType
    {
        public GridTypeEnum Type;
        public string TypeName;
        public int MoveCost;
        public Sprite GridIcon;

        public GameObject GridBodyPrefab;
        public string BodyPrefabName;
        public Sprite NodeIcon;

        public string GetTypeName()
        {
            return CalberixBackend.Instance.GetLanguageData(TypeName, true);
        }
    }
}
