/*
 * Turns left-button and touch presses on the nonogram field into cell and hint click events, and
 * highlights the row and column under the pointer. Each press fires OnStartAction and starts a
 * short delay; once the delay ends with the button still held, every frame raycasts for the grid
 * object under the pointer, so dragging paints across cells. Release runs a final check, fires
 * OnEndAction and clears all press state and highlights. The last-clicked cell and hint fields are
 * shared by Update, the delay coroutine and CheckCellClick, so one object is reported once per
 * press no matter how many frames it stays under the pointer.
 */
using System;
using System.Collections.Generic;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class FiledRaycaster : MonoBehaviour, IFiledClickHandler
    {
        [Inject]
        private IField _field;
        [Inject]
        private UI.UIService _uiService;
        [Inject]
        private Menu.GlobalUiService _globalUiService;
        
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private GraphicRaycaster _fieldGraphicRaycaster;
        [SerializeField]
        private GraphicRaycaster _uiGraphicRaycaster;
        [SerializeField]
        private EventSystem _eventSystem;
        /// <summary>
        /// Seconds a press must be held before drag processing starts. With the default 0.05, a
        /// press held longer than that begins reporting cells every frame.
        /// </summary>
        [SerializeField] 
        private float _clickDelay = 0.05f;

        /// <summary>
        /// Set on button down and cleared only by CancelInputProcessing. The per-frame drag check
        /// needs both this and _isProcessingInput.
        /// </summary>
        private bool _isPressed;
        private bool _isProcessingInput;

        /// <summary>
        /// The cell and hint already reported in the current press. They stop repeat events while
        /// the pointer rests on one object, and they are reset when the press ends or is cancelled.
        /// </summary>
        private CellCanvas _lastClickedCell; 
        private HintCanvas _lastClickedHint; 
        private Coroutine _delayCoroutine;
        
        /// <summary>
        /// Grid objects now shown as selected. They are kept so the next highlight or a release can
        /// turn them off again.
        /// </summary>
        private List<GridObject> _highlightedObjects = new();
        
        public event Action OnStartAction;
        public event Action<CellCanvas> OnClickCell;
        public event Action<HintCanvas> OnClickHint;
        public event Action OnEndAction;

        /// <summary>
        /// Serialized references win. Missing ones fall back to the main camera and to the first
        /// GraphicRaycaster and EventSystem found in the scene.
        /// </summary>
        private void Awake()
        {
            if (_camera == null)
                _camera = Camera.main;
            if (_fieldGraphicRaycaster == null)
                _fieldGraphicRaycaster = FindObjectOfType<GraphicRaycaster>();
            if (_eventSystem == null)
                _eventSystem = FindObjectOfType<EventSystem>();
        }

        private void Update()
        {
            // While any window is open, every input is ignored, release included, so press state
            // set before the window opened stays until a later release is handled.
            if (_uiService.AnyWindowOpen() || _globalUiService.AnyWindowOpen())
                return;

            // Two or more touches cancel the press without firing OnEndAction or clearing
            // highlights.
            if (Input.touchCount > 1)
            {
                CancelInputProcessing();
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                OnStartAction?.Invoke();
                _isPressed = true;
                _delayCoroutine = StartCoroutine(DelayedInputProcessing());
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // && binds before ||, so a release counts if drag processing had started or if the
                // delay coroutine is still pending. For example, a 0.02 s tap with the 0.05 s
                // delay still reports the cell once on release.
                if (_isPressed && _isProcessingInput || _delayCoroutine != null)
                {
                    CheckCellClick();
                    OnEndAction?.Invoke();
                }
                CancelInputProcessing();
                ClearHighlightedObjects();
            }
            else if (_isPressed && _isProcessingInput && Input.GetMouseButton(0))
            {
                // Runs every frame during a drag. The last-clicked checks in CheckCellClick mean
                // only a newly entered cell or hint fires an event.
                CheckCellClick();
            }
        }

        /// <summary>
        /// Waits _clickDelay. If the button is still down, it switches on drag processing and
        /// reports the object under the pointer at once. It clears its own handle so Update can
        /// tell the delay has ended.
        /// </summary>
        private System.Collections.IEnumerator DelayedInputProcessing()
        {
            yield return new WaitForSeconds(_clickDelay);
           
            if (_isPressed)
            {
                _isProcessingInput = true;
                CheckCellClick();
            }
            _delayCoroutine = null;
        }

        /// <summary>
        /// Stops a pending delay so it can't start drag processing after the press is gone, and
        /// resets all per-press state.
        /// </summary>
        private void CancelInputProcessing()
        {
            if (_delayCoroutine != null)
            {
                StopCoroutine(_delayCoroutine);
                _delayCoroutine = null;
            }
            _isPressed = false;
            _isProcessingInput = false;
            _lastClickedCell = null;
            _lastClickedHint = null;
        }

        private void CheckCellClick()
        {
            var pointerData = new PointerEventData(_eventSystem);
            pointerData.position = Input.mousePosition;
            List<RaycastResult> results = new();
            // Any hit on the UI raycaster means the pointer is over overlay UI, and the field is
            // not tested at all.
            _uiGraphicRaycaster.Raycast(pointerData, results);
            if (results.Count > 0)
                return;
            _fieldGraphicRaycaster.Raycast(pointerData, results);
            foreach (var result in results)
            {
                // A RaycastBlocker met before any new cell or hint ends the whole check, so
                // objects behind it get no click.
                if (result.gameObject.GetComponent<RaycastBlocker>())
                    return;

                var obj = result.gameObject.GetComponent<GridObject>();

                if (obj is CellCanvas cell)
                {
                    if (cell != null && cell != _lastClickedCell)
                    {
                        HighlightLines(cell);
                        _lastClickedCell = cell;
                        OnClickCell?.Invoke(cell);
                        return;
                    }
                    // The same cell as last time moves on to the next hit instead of returning, so
                    // a later hint in the results can still be reported.
                    continue;
                }
                
                if (obj is HintCanvas hint)
                {
                    if (hint != null && hint != _lastClickedHint)
                    {
                        _lastClickedHint = hint;
                        HighlightLines(hint);
                        OnClickHint?.Invoke(hint);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Highlights the column at x and the row at y. The cell where they cross is in both lists
        /// and gets selected twice.
        /// </summary>
        private void HighlightLines(CellCanvas cell)
        {
            ClearHighlightedObjects();
            _highlightedObjects.AddRange(_field.GetColumnByIndexField(cell.Coordinates.x));
            _highlightedObjects.AddRange(_field.GetRowByIndexField(cell.Coordinates.y));
            
            foreach (var gridObject in _highlightedObjects) 
                gridObject.SetSelectedState(true);
        }
        
        private void HighlightLines(HintCanvas hint)
        {
            ClearHighlightedObjects();
            // A column hint highlights the column at its x. Any other hint type highlights the row
            // at its y.
            _highlightedObjects.AddRange(hint.HintType == Data.HintType.Column ? 
                _field.GetColumnByIndexField(hint.Coordinates.x) : _field.GetRowByIndexField(hint.Coordinates.y));
            
            foreach (var gridObject in _highlightedObjects) 
                gridObject.SetSelectedState(true);
        }

        private void ClearHighlightedObjects()
        {
            if (_highlightedObjects.Count <= 0)
                return;
            
            foreach (var cell in _highlightedObjects) 
                cell.SetSelectedState(false);
            _highlightedObjects.Clear();
        }
    }
}
