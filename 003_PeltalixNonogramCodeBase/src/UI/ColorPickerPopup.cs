/*
 * Popup for choosing an RGB color with three integer fields and a live preview. Initialize must
 * run before the popup is shown: it stores the select and close callbacks, seeds the current color
 * and the fields, and rebinds all listeners. Field edits update _currentColor and the preview.
 * Confirm sends _currentColor to the select callback and cancel calls the close callback, and both
 * then hide the popup.
 */
using System;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.UI
{
	public class ColorPickerPopup : BaseWindow
	{
		[SerializeField] private TMP_InputField _redInput;
		[SerializeField] private TMP_InputField _greenInput;
		[SerializeField] private TMP_InputField _blueInput;
		[SerializeField] private Image _colorPreview;
		[SerializeField] private Button _confirmButton;
		[SerializeField] private Button _cancelButton;
		
		[SerializeField] private Image _editImage;
		[SerializeField] private Image _addImage;
		
		private Action<Color> _onSelect;
		private Action _onClose;
		private Color _currentColor;

		public void Initialize(Action<Color> onSelect, Action onClose = null, Color? defaultColor = null)
		{
			_onSelect = onSelect;
			_onClose = onClose;
			_currentColor = defaultColor ?? Constants.DefaultFullCellColor;
         
			// When no defaultColor is passed, the popup shows _addImage and starts from
			// Constants.DefaultFullCellColor; when one is passed, it shows _editImage instead.
			_addImage.gameObject.SetActive(!defaultColor.HasValue);
			_editImage.gameObject.SetActive(defaultColor.HasValue);
			
			UpdateUI(_currentColor);
			SetupListeners();
		}

		private void SetupListeners()
		{
			// Clearing first keeps repeated Initialize calls from stacking duplicate handlers.
			_redInput.onEndEdit.RemoveAllListeners();
			_greenInput.onEndEdit.RemoveAllListeners();
			_blueInput.onEndEdit.RemoveAllListeners();
			_confirmButton.onClick.RemoveAllListeners();
			_cancelButton.onClick.RemoveAllListeners();

			_redInput.onEndEdit.AddListener(value => { UpdateColorFromInputs(); });
			_greenInput.onEndEdit.AddListener(value => { UpdateColorFromInputs(); });
			_blueInput.onEndEdit.AddListener(value => { UpdateColorFromInputs(); });
			_confirmButton.onClick.AddListener(ConfirmColor);
			_cancelButton.onClick.AddListener(() =>
			{
				_onClose?.Invoke();
				Hide();
			});
		}

		private void UpdateColorFromInputs()
		{
			// The color updates only if all three fields parse as integers; otherwise the previous
			// color and preview stay. Values are clamped, so 300 becomes 255 and -5 becomes 0,
			// while the typed text is left as entered.
			if (int.TryParse(_redInput.text, out int r) &&
			    int.TryParse(_greenInput.text, out int g) &&
			    int.TryParse(_blueInput.text, out int b))
			{
				r = Mathf.Clamp(r, 0, 255);
				g = Mathf.Clamp(g, 0, 255);
				b = Mathf.Clamp(b, 0, 255);

				_currentColor = new Color32((byte)r, (byte)g, (byte)b, 255);
				UpdateUI(_currentColor, false);
			}
		}

		private void UpdateUI(Color color, bool updateInputs = true)
		{
			_colorPreview.color = color;
            
			if (updateInputs)
			{
				_redInput.text = Mathf.RoundToInt(color.r * 255).ToString();
				_greenInput.text = Mathf.RoundToInt(color.g * 255).ToString();
				_blueInput.text = Mathf.RoundToInt(color.b * 255).ToString();
			}
		}

		private void ConfirmColor()
		{
			_onSelect?.Invoke(_currentColor);
			Hide();
		}
	}
}
