/*
 * Fills a small label with a character's name, class icon, health and troops, and keeps it pinned
 * above a grid on screen. SetPanel stores the grid and stack index, and Update repeats the same
 * placement every frame so the label follows the camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.War {
    public class SmallCharacterPanel : MonoBehaviour {
        private Grid AttachedGrid;
        private int index;

        [SerializeField] private Text CharName, HPValue, TroopsValue;
        [SerializeField] private Image ClassIcon;

        private float referenceHeight; //레퍼런스 높이
        private float ratio;

        private void Start() {
        }

        public void SetPanel(Grid attachedGrid, int idx, WarCharacter panelCharacter) {
            // Read once from the parent CanvasScaler; 0 means not yet set.
            if (referenceHeight == 0)
                referenceHeight = GetComponentInParent<CanvasScaler>().referenceResolution.y;

            AttachedGrid = attachedGrid;
            index = idx;

            CharName.text = panelCharacter.GetName();
            ClassIcon.sprite = panelCharacter.ClassIcon;
            HPValue.text = panelCharacter.Health.Value + "/" + panelCharacter.Health.MaxValue;
            TroopsValue.text = panelCharacter.Troops.ToString();

            float offset = 0f;
            // Indexes 1 and 2 lower the label by 100 and 200 reference pixels; other indexes use
            // 0. Example: reference height 1080 on a 2160 pixel screen gives ratio 2, so index 1
            // sits 40 pixels right of and (150 - 100) × 2 = 100 pixels above the grid's screen
            // point.
            if (index == 1)
                offset = -100f;
            if (index == 2)
                offset = -200f;

            //현재 해상도에서 필요한 계수를 계산
            float curHeight = Screen.height;
            ratio = curHeight / referenceHeight;

            Vector3 point = GlobalGameStatus.Instance.MainCamera.WorldToScreenPoint(AttachedGrid.transform.position);
            transform.position = new Vector3(point.x + 20 * ratio, point.y + (150f + (offset)) * ratio);
        }

        private void Update() {
            // Nothing moves until SetPanel has attached a grid.
            if (AttachedGrid != null) {
                float offset = 0f;
                if (index == 1)
                    offset = -100f;
                if (index == 2)
                    offset = -200f;

                //현재 해상도에서 필요한 계수를 계산
                float curHeight = Screen.height;
                ratio = curHeight / referenceHeight;

                Vector3 point =
                    GlobalGameStatus.Instance.MainCamera.WorldToScreenPoint(AttachedGrid.transform.position);
                transform.position = new Vector3(point.x + 20 * ratio, point.y + (150f + (offset)) * ratio);
            }
        }
    }
}
