// Stand-in for TextMeshPro (namespace TMPro): TMP_FontAsset, TMP_Text/TextMeshProUGUI (text, font, size,
// alignment; preferred sizes estimated from the character count) and TMP_InputField (text with content-type
// validation, onValueChanged only on change, onEndEdit).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        Left = 513,
        Center = 514,
        Right = 516,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        // Rough glyph metrics relative to the font size, standing in for the font's real advances.
        private const float CharWidth = 0.5f;
        private const float LineHeight = 1.2f;

        [SerializeField] private string _text = string.Empty;
        [SerializeField] private TMP_FontAsset _font;
        [SerializeField] private float _fontSize = 36f;
        [SerializeField] private TextAlignmentOptions _alignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get => _text;
            set => _text = value ?? string.Empty;
        }

        public TMP_FontAsset font
        {
            get => _font;
            set => _font = value;
        }

        public float fontSize
        {
            get => _fontSize;
            set => _fontSize = value;
        }

        public TextAlignmentOptions alignment
        {
            get => _alignment;
            set => _alignment = value;
        }

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }

        public virtual float minWidth => 0f;
        public virtual float minHeight => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;

                foreach (string line in _text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }

                return longest * _fontSize * CharWidth;
            }
        }

        public virtual float preferredHeight => _text.Length == 0 ? 0f : _text.Split('\n').Length * _fontSize * LineHeight;

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = string.Empty;
        [SerializeField] private ContentType _contentType = ContentType.Standard;
        [SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing in this stub invokes onEndEdit, while TMP_InputField raises it when editing
        /// ends, such as on submit or on losing focus.
        /// </summary>
        [SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public SubmitEvent onEndEdit { get => _onEndEdit; set => _onEndEdit = value; }
        public ContentType contentType { get => _contentType; set => _contentType = value; }

        public string text
        {
            get => _text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        // The new text is validated character by character for the number types.
        protected void SetText(string value, bool sendCallback)
        {
            if (_text == value)
            {
                return;
            }

            value = (value ?? string.Empty).Replace("\0", string.Empty);

            // Only the two number types are filtered here, while in TMP_InputField, Alphanumeric,
            // Name, EmailAddress and Pin also restrict the characters that are accepted.
            if (_contentType == ContentType.IntegerNumber || _contentType == ContentType.DecimalNumber)
            {
                string result = string.Empty;

                for (int i = 0; i < value.Length; i++)
                {
                    if (Valid(result, value[i]))
                    {
                        result += value[i];
                    }
                }

                _text = result;
            }
            else
            {
                _text = value;
            }

            if (sendCallback)
            {
                _onValueChanged.Invoke(_text);
            }
        }

        private bool Valid(string text, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                return true;
            }

            if (ch == '-')
            {
                return text.Length == 0;
            }

            return _contentType == ContentType.DecimalNumber && (ch == '.' || ch == ',') && text.IndexOf('.') < 0 && text.IndexOf(',') < 0;
        }
    }
}
