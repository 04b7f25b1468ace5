/*
 * Builds the palette strip from IPalette.ColorsByIndex and keeps it in step with palette edits.
 * Initialize destroys the existing children and creates one swatch per palette color, then a
 * transparent swatch. In Creating state it also adds a plus swatch while the palette holds fewer
 * than 10 colors. Each swatch gets container injection before it is set up. Every add, edit or
 * delete changes the palette first and then rebuilds the whole strip, which also resets the
 * selection.
 */
using System.Collections.Generic;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.UI;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Palette
{
    public class PaletteView : BaseMonoBehGameplayMember
    {
        [Inject]
        private IPalette _palette;
        
        [Inject]
        private DIContainer _diContainer;
        
        [Inject]
        private UIService _uiService;
        
        [SerializeField]
        private PaletteColorView _colorPrefab;
        
        [SerializeField]
        private Transform _parent;
        
        [SerializeField]
        private Transform _selectedMark;

        /// <summary>
        /// Kept in creation order: palette colors, then the transparent swatch, then the optional
        /// plus swatch.
        /// </summary>
        private List<PaletteColorView> _colorViews = new();
        
        /// <summary>
        /// Holds the color opened for editing, from OnShowColorPickerEdit until OnEdit applies it
        /// or the picker closes.
        /// </summary>
        private Color? _editingColor;
        
        protected override void Start()
        {
            base.Start();
            
            // The State checked inside Initialize comes from the base class, whose Start has run
            // by this point.
            Initialize(_palette.ColorsByIndex);
        }
        
        protected override void OnDestroy()
        {
            foreach (var colorView in _colorViews)
            {
                Destroy(colorView);
            }
            _colorViews = new List<PaletteColorView>();
            
            base.OnDestroy();
        }

        private void Initialize(IReadOnlyDictionary<int, Color> colorsByIndex)
        {
            foreach (Transform child in _parent)
            {
                // Destroy takes effect at the end of the frame, so the old children are still
                // under _parent while the new swatches are added.
                Destroy(child.gameObject);
            }

            // An empty or null palette stops here after clearing, leaving no swatches.
            if (colorsByIndex == null || colorsByIndex.Count == 0)
            {
                Debug.LogError("Palette can't inited");
                return;
            }
            
            _colorViews = new List<PaletteColorView>();

            foreach (var color in colorsByIndex)
            {
                var colorView = Instantiate(_colorPrefab, _parent);
                _diContainer.InjectGameObject(colorView.gameObject);
                colorView.Initialize(color.Value, OnSelectedColor, OnShowColorPickerEdit, OnDelete);
                _colorViews.Add(colorView);
            }

            var transparentView = Instantiate(_colorPrefab, _parent);
            _diContainer.InjectGameObject(transparentView.gameObject);
            transparentView.InitializeTransparent(OnSelectedColor);
            _colorViews.Add(transparentView);

            // The limit counts only palette colors, so the plus swatch disappears once adding
            // brings the palette to 10.
            if (State == GameplayState.Creating && _palette.ColorsByIndex.Count < 10)
            {
                var plusColorView = Instantiate(_colorPrefab, _parent);
                _diContainer.InjectGameObject(plusColorView.gameObject);
                plusColorView.InitializePlusColor(OnPlusColor);
                _colorViews.Add(plusColorView);
            }

            // Selects the first created swatch and passes the color stored under key 1. The
            // dictionary must contain key 1, otherwise the indexer throws KeyNotFoundException.
            OnSelectedColor(_colorViews[0].transform, colorsByIndex[1]);
        }

        private void OnSelectedColor(Transform colorTransform, Color? color)
        {
            _selectedMark.SetParent(colorTransform);
            // Reparenting the mark and zeroing its local position places it on the chosen swatch's
            // pivot.
            _selectedMark.localPosition = Vector3.zero;
            // A null color here comes from the transparent swatch.
            _palette.SelectColor(color);
        }
        
        private void OnPlusColor(Transform colorTransform, Color? color)
        {
            _uiService.ShowWindow<ColorPickerPopup>().Initialize(OnAddColor);
        }

        private void OnShowColorPickerEdit(Color editedColor)
        {
            _editingColor = editedColor;
            // OnEdit and OnCloseColorPicker are handed to the popup as its result and close
            // callbacks.
            _uiService.ShowWindow<ColorPickerPopup>().Initialize(OnEdit, OnCloseColorPicker, editedColor);
        }
        
        private void OnCloseColorPicker() => _editingColor = null;

        private void OnEdit(Color newColor)
        {
            // Returns without changes if no color is recorded, for example after
            // OnCloseColorPicker has cleared it.
            if (_editingColor == null)
            {
                Debug.LogError("Not editing color");
                return;
            }
            
            // Updating and then rebuilding keeps swatch order and selection in step with the
            // changed dictionary.
            _palette.UpdateColor(_editingColor.Value, newColor);
            Initialize(_palette.ColorsByIndex);
            _editingColor = null;
        }

        private void OnDelete(Color deletedColor)
        {
            _palette.RemoveColor(deletedColor);
            Initialize(_palette.ColorsByIndex);
        }

        private void OnAddColor(Color color)
        {
            _palette.AddColor(color);
            Initialize(_palette.ColorsByIndex);
        }
    }
}
