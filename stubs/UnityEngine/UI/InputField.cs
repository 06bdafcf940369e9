// Stand-in for the Unity engine's UnityEngine.UI.InputField: text, caret and selection, validation, character limit, focus and its events; typed keys come from Input.inputString.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>An editable text. While focused it takes the characters the host types (Input.inputString) each frame.</summary>
    public class InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        ContentType m_ContentType = ContentType.Standard;
        InputType m_InputType = InputType.Standard;
        CharacterValidation m_CharacterValidation = CharacterValidation.None;
        LineType m_LineType = LineType.SingleLine;
        int m_CharacterLimit;
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        protected string m_Text = string.Empty;
        protected int m_CaretPosition;
        protected int m_CaretSelectPosition;
        [NonSerialized] bool m_AllowInput;

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public bool readOnly { get; set; }
        public char asteriskChar { get; set; } = '*';
        public bool isFocused { get { return m_AllowInput; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: return;
                    default: m_CharacterValidation = CharacterValidation.None; break;
                }
                // Autocorrected gets InputType.Standard here, whereas Unity gives it
                // InputType.AutoCorrect.
                m_InputType = value == ContentType.Password || value == ContentType.Pin ? InputType.Password : InputType.Standard;
                if (value != ContentType.Standard && value != ContentType.Autocorrected) m_LineType = LineType.SingleLine;
            }
        }

        public InputType inputType { get { return m_InputType; } set { m_InputType = value; m_ContentType = ContentType.Custom; } }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        /// <summary>Keeps the valid characters within the limit, moves the caret inside and updates the label.</summary>
        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            if (value == null) value = string.Empty;
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None)
            {
                m_Text = string.Empty;
                foreach (char c in value)
                {
                    char ch = Validate(m_Text, m_Text.Length, c);
                    if (ch != 0) m_Text += ch;
                }
            }
            else m_Text = value;
            if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) m_Text = m_Text.Substring(0, m_CharacterLimit);
            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            if (m_CaretSelectPosition > m_Text.Length) m_CaretSelectPosition = m_Text.Length;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        public int selectionFocusPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretSelectPosition = m_Text.Length;
            if (!shift) m_CaretPosition = m_CaretSelectPosition;
        }

        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                    return (char)0;
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                    if (ch == '.' && !text.Contains(".")) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 0x80 ? ch : (char)0;
                case CharacterValidation.Name:
                    // Name keeps letters, spaces and apostrophes unchanged here; Unity also
                    // capitalizes the first letter of each word, lowers later capitals and turns
                    // away a space or apostrophe placed next to another.
                    return char.IsLetter(ch) || ch == ' ' || ch == '\'' ? ch : (char)0;
                case CharacterValidation.EmailAddress:
                    // Each listed character is accepted any number of times here; Unity accepts
                    // only one '@' and no dot next to another dot.
                    return (ch < 0x80 && (char.IsLetterOrDigit(ch) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0)) ? ch : (char)0;
                default:
                    return ch;
            }
        }

        /// <summary>Puts one typed character in place of the selection, if it is valid and within the limit.</summary>
        protected virtual void Append(char input)
        {
            if (readOnly) return;
            int start = Math.Min(m_CaretPosition, m_CaretSelectPosition), end = Math.Max(m_CaretPosition, m_CaretSelectPosition);
            string without = m_Text.Substring(0, start) + m_Text.Substring(end);
            if (m_CharacterLimit > 0 && without.Length >= m_CharacterLimit) return;
            char ch = Validate(without, start, input);
            if (ch == 0) return;
            m_Text = without.Insert(start, ch.ToString());
            m_CaretPosition = m_CaretSelectPosition = start + 1;
            UpdateLabel();
            m_OnValueChanged.Invoke(m_Text);
        }

        void Backspace()
        {
            if (readOnly) return;
            int start = Math.Min(m_CaretPosition, m_CaretSelectPosition), end = Math.Max(m_CaretPosition, m_CaretSelectPosition);
            if (start == end) { if (start == 0) return; start--; }
            m_Text = m_Text.Remove(start, end - start);
            m_CaretPosition = m_CaretSelectPosition = start;
            UpdateLabel();
            m_OnValueChanged.Invoke(m_Text);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (m_AllowInput) return;
            // Focus and the selection start at once here; Unity also requires a text component
            // with a font and only marks the field to activate on its next update.
            m_AllowInput = true;
            m_CaretPosition = 0;
            m_CaretSelectPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            // The caret goes to the end and onEndEdit gets the text as typed, also after escape;
            // Unity resets the caret to 0 and, when escape cancels the edit, first puts back the
            // text the field had when it was focused.
            m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            bool hadFocus = m_AllowInput;
            base.OnPointerDown(eventData);
            // A press focuses the field without moving the caret here; Unity puts the caret at the
            // pressed character.
            if (!hadFocus) ActivateInputField();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        /// <summary>
        /// Empty here; Unity handles the focused field's key events in this handler.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }

        /// <summary>Takes the characters typed this frame: backspace deletes, return ends a single-line edit, escape cancels it.</summary>
        protected virtual void LateUpdate()
        {
            if (!m_AllowInput || readOnly) return;
            string typed = Input.inputString;
            if (string.IsNullOrEmpty(typed)) return;
            foreach (char c in typed)
            {
                if (c == '\b') Backspace();
                else if (c == 27) { DeactivateInputField(); return; }
                else if (c == '\n' || c == '\r')
                {
                    if (m_LineType != LineType.MultiLineNewline) { DeactivateInputField(); return; }
                    Append('\n');
                }
                else Append(c);
            }
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
