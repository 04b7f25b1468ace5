/*
 * Integer text field for a grid dimension, kept between 0 and the max size; valid edits update
 * Value and raise OnSizeChanged.
 */
using System;
using TMPro;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Menu.CreateCustom.UIItems
{
    public class InputSize : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private int _maxSize = 80;
        [SerializeField] private int _defaultSize = 10;

        public int Value { get; private set; }

        public event Action<int> OnSizeChanged;


        private void Awake()
        {
            // The default is written without notify, and before OnEnable adds the listener, so no
            // event fires at startup.
            Value = _defaultSize;
            _inputField.SetTextWithoutNotify(Value.ToString());
        }

        private void OnEnable()
        {
            _inputField.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            _inputField.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void OnValueChanged(string size)
        {
            // Text that is not an integer, such as an empty field, changes nothing.
            if (int.TryParse(size, out var intSize))
            {
                if (intSize > _maxSize || intSize < 0)
                {
                    intSize = Mathf.Clamp(intSize, 0, _maxSize);
                    // Setting text re-enters this handler with the clamped string; for example, 95
                    // with a max of 80 writes "80".
                    _inputField.text = intSize.ToString();
                }

                Value = intSize;
                OnSizeChanged?.Invoke(intSize);
            }
        }
    }
}
