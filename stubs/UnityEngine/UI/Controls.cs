// Stand-in for Unity's UnityEngine.UI Toggle, Slider, Scrollbar, Dropdown and InputField, not Unity itself.
// They keep their values and call their onValueChanged listeners when a value changes. A submit flips a Toggle;
// a horizontal Slider with automatic navigation takes left/right moves as steps of a tenth of its range (of one
// with whole numbers). A Dropdown opens on submit: it builds a "Dropdown List" child with one Toggle per option and a "Blocker" under
// the root Canvas, and closes when an option is submitted (which becomes its value) or on cancel (on the dropdown or
// an option, the focus back on the dropdown). An InputField
// takes focus when selected and, while focused, takes the typed characters from Input.inputString; a newline or
// losing focus ends the edit and calls onEndEdit.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        [SerializeField] bool m_WholeNumbers;

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>The value is rounded to whole numbers, and a move steps it by one.</summary>
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, false); } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, false); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, false); } }
        /// <summary>Kept between minValue and maxValue; a change calls the onValueChanged listeners.</summary>
        public float value { get { return m_Value; } set { Set(value, true); } }

        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        // With automatic navigation, left and right belong to the slider itself.
        public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft(); }
        public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight(); }

        /// <summary>Left or right with no neighbour that way steps the value by a tenth of the range.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            float step = m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
            if (eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null) value = m_Value - step;
            else if (eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null) value = m_Value + step;
            else base.OnMove(eventData);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction {  }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        /// <summary>The handle's share of the bar, between 0 and 1.</summary>
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>Kept between 0 and 1; a change calls the onValueChanged listeners.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        GameObject m_List, m_Blocker;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        /// <summary>The index of the chosen option, kept within the options; a change calls the onValueChanged listeners.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); }
        /// <summary>Removes every option; the value goes back to 0 without calling the listeners.</summary>
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }

        /// <summary>Opens the list: a "Dropdown List" child holding a "Content" object with one Toggle per option (the
        /// current one on and selected, up/down linking them), and a "Blocker" under the root Canvas.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_List != null) return;
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(m_List.transform, false);
            var items = new List<Toggle>();
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(content.transform, false);
                var label = new GameObject("Item Label", typeof(RectTransform), typeof(Text));
                label.transform.SetParent(item.transform, false);
                label.GetComponent<Text>().text = m_Options[i].text;
                var toggle = item.AddComponent<Toggle>();
                item.AddComponent<DropdownItem>();
                toggle.isOn = i == m_Value;
                int index = i;
                toggle.onValueChanged.AddListener(on => OnItemChosen(index));
                items.Add(toggle);
            }
            for (int i = 0; i < items.Count; i++)
            {
                var nav = new Navigation { mode = Navigation.Mode.Explicit };
                if (i > 0) nav.selectOnUp = items[i - 1];
                if (i < items.Count - 1) nav.selectOnDown = items[i + 1];
                items[i].navigation = nav;
            }
            m_Blocker = new GameObject("Blocker", typeof(RectTransform));
            m_Blocker.transform.SetParent(RootCanvasTransform(), false);
            m_Blocker.AddComponent<Button>().onClick.AddListener(Hide);
            if (m_Value < items.Count) items[m_Value].Select();
        }

        Transform RootCanvasTransform()
        {
            Transform root = null;
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<Canvas>() != null) root = t;
            return root != null ? root : transform.root;
        }

        void OnItemChosen(int index)
        {
            value = index;
            Hide();
        }

        /// <summary>Closes the list (destroying it and the blocker) and selects the dropdown again.</summary>
        public void Hide()
        {
            if (m_List == null && m_Blocker == null) return;
            if (m_List != null) Destroy(m_List);
            if (m_Blocker != null) Destroy(m_Blocker);
            m_List = null;
            m_Blocker = null;
            Select();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }

        /// <summary>An option of the open list: a cancel on it closes the list.</summary>
        class DropdownItem : MonoBehaviour, ICancelHandler
        {
            public void OnCancel(BaseEventData eventData) { GetComponentInParent<Dropdown>().Hide(); }
        }
    }

    public class InputField : Selectable, IUpdateSelectedHandler, ISubmitHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        int m_Caret;
        bool m_Focused;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; ShowText(); } }
        /// <summary>0 is no limit.</summary>
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
        /// <summary>Cut to characterLimit and shown in textComponent.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                m_Text = v;
                m_Caret = Mathf.Clamp(m_Caret, 0, m_Text.Length);
                ShowText();
            }
        }
        public int caretPosition { get { return m_Caret; } set { m_Caret = Mathf.Clamp(value, 0, m_Text.Length); } }

        void ShowText() { if (m_TextComponent != null) m_TextComponent.text = m_Text; }

        public void MoveTextEnd(bool shift) { m_Caret = m_Text.Length; }

        /// <summary>Takes focus: typed characters go into the text.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
        }

        /// <summary>Gives up focus and calls the onEndEdit listeners with the text.</summary>
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { if (!m_Focused) ActivateInputField(); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

        /// <summary>While focused, each frame's typed characters: a backspace removes the character before the caret, a
        /// newline ends the edit, any other character goes in at the caret unless the limit is reached.</summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!m_Focused) return;
            foreach (char c in Input.inputString)
            {
                if (!m_Focused) break;
                if (c == '\b')
                {
                    if (m_Caret > 0) { m_Text = m_Text.Remove(m_Caret - 1, 1); m_Caret--; }
                }
                else if (c == '\n' || c == '\r') DeactivateInputField();
                else if (m_CharacterLimit == 0 || m_Text.Length < m_CharacterLimit)
                {
                    m_Text = m_Text.Insert(m_Caret, c.ToString());
                    m_Caret++;
                }
            }
            ShowText();
        }
    }
}
