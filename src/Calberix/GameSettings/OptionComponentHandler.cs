/*
 * Collects the option components on the configured objects into a lookup by their ID and reports
 * whether any changed video setting is pending. LoadData must run before the lookups, because the
 * dictionary starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.GameSettings {
    public class OptionComponentHandler : MonoBehaviour {
        [SerializeField] private GameObject[] OptionComponent;

        private Dictionary<string, IOptionComponent> _OptionComponentDictionary =
            new Dictionary<string, IOptionComponent>();

        public List<string> Keys = new List<string>();

        public bool IsVideoMakeChange() {
            foreach (KeyValuePair<string, IOptionComponent> keyPair in _OptionComponentDictionary) {
                if (keyPair.Value.IsMadeChange && keyPair.Value.IsVideoSetting) {
                    return true;
                }
            }

            return false;
        }

        public void SetNotMakeChange() {
            foreach (string key in Keys) {
                _OptionComponentDictionary[key].IsMadeChange = false;
            }
        }


        public void LoadData() {
            _OptionComponentDictionary.Clear();
            Keys.Clear();
            foreach (var thing in OptionComponent) {
                IOptionComponent tmpIOptionComp = thing.GetComponent<IOptionComponent>();
                // Each object must carry an IOptionComponent with a unique ID: if GetComponent
                // returns null, reading ID throws, and a repeated ID makes Add throw
                // ArgumentException.
                _OptionComponentDictionary.Add(tmpIOptionComp.ID, tmpIOptionComp);

                Keys.Add(tmpIOptionComp.ID);
            }

            SetNotMakeChange();
        }

        #region IOptionComponent Type

        public IOptionComponent GetIComponent(string key) {
            return _OptionComponentDictionary[key];
        }

        /// <summary>
        /// Unboxing needs the exact type: a boxed int from Value cannot be read as bool or float
        /// here and throws InvalidCastException, and an unknown key throws KeyNotFoundException.
        /// </summary>
        public bool getValueBool(string key) {
            return (bool)_OptionComponentDictionary[key].Value;
        }

        public int getValueInt(string key) {
            return (int)_OptionComponentDictionary[key].Value;
        }

        public float getValueFloat(string key) {
            return (float)_OptionComponentDictionary[key].Value;
        }

        #endregion
    }
}
