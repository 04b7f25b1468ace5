/*
 * Slider paired with a text field that edit one float between a min and a max. Each side writes to
 * the other without notify, so no loop forms, then sets Value and raises OnValueChanged. The type
 * decides between integer and decimal input and whether the slider moves in whole numbers.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom.UIItems
{
    public class NonogramSlider : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private TMP_InputField _input;

        [SerializeField] private SliderType _type;
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue;
        [SerializeField] private float _defaultValue;

        public event Action<float> OnValueChanged;

        public float Value { get; private set; }

        public void Awake()
        {
            _slider.minValue = _minValue;
            _slider.maxValue = _maxValue;
            _input.contentType = _type == SliderType.Float
                ? TMP_InputField.ContentType.DecimalNumber
                : TMP_InputField.ContentType.IntegerNumber;
            _slider.wholeNumbers = _type == SliderType.Integer;
            _input.text = _defaultValue.ToString(CultureInfo.InvariantCulture);
            Value = _defaultValue;
            // Listeners are added in OnEnable, after Awake, so setting the default here raises no
            // event.
            _slider.value = _defaultValue;
        }

        private void OnEnable()
        {
            _input.onValueChanged.AddListener(OnChangeInput);
            _slider.onValueChanged.AddListener(OnChangeSlider);
        }

        private void OnDisable()
        {
            _input.onValueChanged.RemoveListener(OnChangeInput);
            _slider.onValueChanged.RemoveListener(OnChangeSlider);
        }

        private void OnChangeInput(string value)
        {
            // Parsed with the invariant culture, so "0.5" reads as a half; text that fails to
            // parse is ignored.
            if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var val))
            {
                if (val > _maxValue || val < _minValue)
                {
                    // For example, with a max of 10 and input "12", val becomes 10, the field
                    // shows "10", and the event carries 10.
                    val = Mathf.Clamp(val, _minValue, _maxValue);
                    // The clamped text is written with the invariant culture, as the parse above reads it.
                    _input.SetTextWithoutNotify(val.ToString(CultureInfo.InvariantCulture));
                }

                _slider.SetValueWithoutNotify(val);
                Value = val;
                OnValueChanged?.Invoke(val);
            }
        }

        private void OnChangeSlider(float sliderValue)
        {
            Value = sliderValue;
            // "F" uses two decimals in the invariant culture, so 0.5 shows as "0.50", while "0"
            // rounds to a whole number.
            string format = _type == SliderType.Float ? "F" : "0";
            _input.SetTextWithoutNotify(sliderValue.ToString(format, CultureInfo.InvariantCulture));
            OnValueChanged?.Invoke(sliderValue);
        }
    }
}
