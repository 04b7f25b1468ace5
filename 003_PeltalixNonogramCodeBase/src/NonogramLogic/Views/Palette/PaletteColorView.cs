/*
 * Drives one palette swatch, which shows either a color, a transparent choice or an add button,
 * and reports clicks to the callback passed to its Initialize method. For plain color swatches, a
 * press held for half a second opens edit and delete buttons. Pressing starts a timer coroutine
 * that releasing cancels. If the pointer is still down when the timer ends, the buttons appear,
 * and a second coroutine waits for the next mouse press and hides them unless that press lands on
 * them. The swatch kind is read only from whether the icon is active, so one of the three
 * Initialize methods must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Palette
{
    public class PaletteColorView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _image;
        [SerializeField] private Image _icon;
        [SerializeField] private Button _button;
        [SerializeField] private Button _delete;
        [SerializeField] private Button _edit;
        [SerializeField] private GameObject _editButtons;

        private Color _color;
        /// <summary>
        /// Receives this swatch's transform and its color, or null for the transparent and plus
        /// swatches.
        /// </summary>
        private Action<Transform, Color?> _onSelected;
        private bool _isPointerDown = false;
        private Coroutine _longPressCoroutine;

        /// <summary>
        /// Initialize hides the icon and the other two setup methods show it, so this separates
        /// color swatches from the transparent and plus swatches.
        /// </summary>
        private bool IsColorButton => !_icon.gameObject.activeSelf;

        private void Awake()
        {
            _editButtons.SetActive(false);
        }

        private void OnEnable()
        {
            // Any edit buttons left open when the swatch was disabled are closed when it is
            // enabled again.
            HideEditButtons();
        }

        private void OnDisable()
        {
            // Stops a long press that is still waiting and drops its handle.
            if (_longPressCoroutine != null)
            {
                StopCoroutine(_longPressCoroutine);
                _longPressCoroutine = null;
            }
        }

        public void Initialize(Color color, Action<Transform, Color?> onSelected, Action<Color> onEdit, Action<Color> onDelete)
        {
            _color = color;
            _onSelected = onSelected;
            _icon.gameObject.SetActive(false);
            _image.color = color;
            // Listeners are added, not replaced, so each call to a setup method adds one more
            // click handler. The delete and edit lambdas read _color at click time.
            _button.onClick.AddListener(HandleClick);
            
            if (_delete != null)
                _delete.onClick.AddListener(() => onDelete?.Invoke(_color));

            if (_edit != null)
                _edit.onClick.AddListener(() => onEdit?.Invoke(_color));
        }

        public void InitializeTransparent(Action<Transform, Color?> onSelected)
        {
            // The transparent and plus swatches share this fill color and differ only in icon
            // rotation and callback.
            _color = Constants.TransparentColor;
            _onSelected = onSelected;
            _icon.gameObject.SetActive(true);
            _icon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _image.color = _color;
            _button.onClick.AddListener(HandleClick);
        }

        public void InitializePlusColor(Action<Transform, Color?> onSelected)
        {
            _color = Constants.TransparentColor;
            _onSelected = onSelected;
            _icon.gameObject.SetActive(true);
            // The same icon rotated by -45 degrees on Z marks the plus swatch, versus 0 degrees
            // for the transparent swatch.
            _icon.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -45));
            _image.color = _color;
            _button.onClick.AddListener(HandleClick);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Long press applies only to color swatches.
            if(!IsColorButton) return;
            _isPointerDown = true;
            _longPressCoroutine = StartCoroutine(LongPressDetection());
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if(!IsColorButton) return;
            _isPointerDown = false;
            if (_longPressCoroutine != null)
            {
                StopCoroutine(_longPressCoroutine);
                _longPressCoroutine = null;
            }
        }

        private void HandleClick()
        {
            // Passing null instead of the fill color lets the receiver tell the transparent and
            // plus swatches apart from real colors.
            _onSelected?.Invoke(transform, IsColorButton ? _color : null);
        }

        private IEnumerator LongPressDetection()
        {
            // Hold time is 0.5 seconds. Releasing earlier stops this coroutine in OnPointerUp.
            yield return new WaitForSeconds(0.5f);

            if (_isPointerDown)
            {
                ShowEditButtons();
            }
        }

        private void ShowEditButtons()
        {
            _editButtons.SetActive(true);
            StartCoroutine(WaitForClickOutside());
        }

        private void HideEditButtons()
        {
            _editButtons.SetActive(false);
        }

        private IEnumerator WaitForClickOutside()
        {
            yield return new WaitForEndOfFrame();

            // Polls every frame until the left mouse button is pressed again.
            while (!Input.GetMouseButtonDown(0))
            {
                yield return null;
            }

            PointerEventData pointerData = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition
            };

            List<RaycastResult> results = new List<RaycastResult>();
            // Raycasts at the press position through the current EventSystem to collect the UI
            // objects under it.
            EventSystem.current.RaycastAll(pointerData, results);

            bool clickedOnButtons = false;
            foreach (var result in results)
            {
                // A hit on the edit panel or on any of its children counts as inside.
                if (result.gameObject == _editButtons || result.gameObject.transform.IsChildOf(_editButtons.transform))
                {
                    clickedOnButtons = true;
                    break;
                }
            }

            if (!clickedOnButtons)
            {
                HideEditButtons();
            }
            else
            {
                // A press on the buttons starts a new wait, so the panel stays open until a press
                // lands elsewhere.
                StartCoroutine( WaitForClickOutside());
            }
        }
    }
}
