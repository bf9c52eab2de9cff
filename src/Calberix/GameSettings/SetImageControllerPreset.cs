/*
 * Fills ControllerIcon slots with the keys each controller preset binds. It calls
 * ControllerPreset.SetController for each preset index. It then reads every icon whose PresetIndex
 * matches from the TeamUtility InputManager configuration, which is KeyboardAndMouse, Gamepad or
 * PS4. The bound key or analog axis becomes a key name that CalberixBackend.GetKeyIcon turns into
 * a sprite.
 */
using UnityEngine;
using TeamUtility.IO;
using UnityEngine.UI;

namespace Calberix.GameSettings
{
    public class SetImageControllerPreset : MonoBehaviour
    {
        [SerializeField]
        private ControllerPreset ControllerPreset;
        [SerializeField]
        private ControllerIcon[] PresetDatas;

        public void SetText()
        {
            // Runs once per preset asset, so with 3 presets each icon is visited three times but
            // filled only when i equals its PresetIndex.
            for (int i = 0; i < ControllerPreset.Presets.Length; i++)
            {
                ControllerPreset.SetController(i);

                for (int j = 0; j < PresetDatas.Length; j++)
                {
                    if (i == PresetDatas[j].PresetIndex)
                    {
                        string KeyTest = string.Empty;
                        InputConfiguration config = new InputConfiguration();
                        // Keyboard icons read the keyboard-and-mouse configuration; gamepad icons
                        // read "PS4" when a PS4 controller is detected and "Gamepad" otherwise.
                        config = PresetDatas[j].Keyboard ? InputManager.GetInputConfiguration("KeyboardAndMouse") :
                            InputManager.GetInputConfiguration(!TeamUtility.IO.InputAdapter.IsPs4Controller() ? "Gamepad" : "PS4");

                        AxisConfiguration inputName = config.GetAxesByName(PresetDatas[j].AxisName);

                        // A button axis gives a key name such as the positive or alternative
                        // negative KeyCode. An analog axis gives a string instead, for example
                        // "Axis 3 +" for axis 3 on the positive side.
                        if (inputName.type != InputType.AnalogAxis)
                        {
                            if (PresetDatas[j].Positive)
                            {
                                KeyTest = PresetDatas[j].Alternative ? inputName.altPositive.ToString() : inputName.positive.ToString();
                            }
                            else
                            {
                                KeyTest = PresetDatas[j].Alternative ? inputName.altNegative.ToString() : inputName.negative.ToString();
                            }
                        }
                        else
                        {
                            KeyTest = "Axis " + inputName.axis.ToString() + " " + (PresetDatas[j].Positive ? "+" : "-");
                        }

                        if (PresetDatas[j].Keyboard)
                        {
                            // For keyboard icons the PS4 flag is always false, so the keyboard
                            // sprite set is used.
                            Sprite iconSprite = CalberixBackend.Instance.GetKeyIcon(KeyTest, !PresetDatas[j].Keyboard && TeamUtility.IO.InputAdapter.IsPs4Controller());

                            PresetDatas[j].SetIcon(iconSprite);
                        }
                        else
                        {
                            Sprite iconSprite = CalberixBackend.Instance.GetKeyIcon(KeyTest, !PresetDatas[j].Keyboard && TeamUtility.IO.InputAdapter.IsPs4Controller());

                            // Gamepad icons get both the Xbox and PS4 sprites; ControllerIcon
                            // picks between them when enabled and on controller changes.
                            PresetDatas[j].SetIcon(CalberixBackend.Instance.GetKeyIcon(KeyTest, false), CalberixBackend.Instance.GetKeyIcon(KeyTest, true));
                        }
                    }
                }
            }
        }
    }

}
