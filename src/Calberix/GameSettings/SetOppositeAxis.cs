using UnityEngine;

namespace Calberix.GameSettings
{
    /// <summary>
    /// use when 3 axis data is split into 2 button (negative and positive) eg maincontroller[9][2] Both button contain selectAxis script
    /// </summary>
    public class SetOppositeAxis : MonoBehaviour
    {
        public ButtonBindInput Other;
        private ButtonBindInput thisBtn;

        // Use this for initialization
        void Awake()
        {
            thisBtn = GetComponent<ButtonBindInput>();
        }

        public void SetOther()
        {
            Other.bindInfo.isAxis = true;
            Other.bindInfo.AxisName = thisBtn.bindInfo.AxisName;
            Other.bindInfo.isPositive = !thisBtn.bindInfo.isPositive;
            Other.RefreshView();
        }

        public void RemoveOther()
        {
            // Only the axis name is cleared; isAxis and isPositive keep their old values.
            Other.bindInfo.AxisName = string.Empty;
        }
    }
}
