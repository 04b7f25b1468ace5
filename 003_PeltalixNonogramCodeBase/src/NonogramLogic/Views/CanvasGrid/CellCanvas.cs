/*
 * Draws one puzzle cell from its CellData. A Fill cell shows a coloured fill, an Empty cell shows
 * the inherited empty marker, and a None cell shows nothing. SetData stores the data and redraws
 * it through UpdateView, which can add the base class's highlight flash or a tap pop on the fill.
 * The cell also listens to the injected palette. When a colour is replaced or removed, it rewrites
 * its own data without animation, so its stored index stays in step with the palette.
 */
using System;
using System.Collections.Generic;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Tools.Tween;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid
{
    public class CellCanvas : GridObject
    {
        /// <summary>
        /// Injected before Start, which subscribes to it. Start and OnDestroy must stay paired so a
        /// destroyed cell leaves no handler on the palette.
        /// </summary>
        [Inject] private IPalette _palette;

        [SerializeField] private Image _colorFill;
        /// <summary>
        /// Reads 0 while no data has been set yet.
        /// </summary>
        public int GetCellColorData => CellData != null ? CellData.ColorIndex : 0;
        public CellData CellData { get; private set; }
        
        private void Start()
        {
            _palette.OnUpdatePalette += OnUpdatePalette;
        }

        private void OnDestroy()
        {
            _palette.OnUpdatePalette -= OnUpdatePalette;
        }

        /// <summary>
        /// When the cell's colour index is replaced, the cell switches to the new index; when that
        /// colour is removed, the cell becomes None and cells of later colours move down one index.
        /// These changes happen without animation.
        /// </summary>
        private void OnUpdatePalette(KeyValuePair<int, Color>? from, KeyValuePair<int, Color>? to)
        {
            if (from != null)
            {
                // Example: removing index 2 turns a cell at 2 into None and a cell at 4 into 3,
                // and leaves a cell at 1 alone.
                if (from.Value.Key == GetCellColorData)
                {
                    if (to != null)
                    {
                        SetData(CellData.GetColorCellData(to.Value.Key), AnimationType.None);
                    }
                    else
                    {
                        SetData(CellData.GetNoneCellData(), AnimationType.None);
                    }
                }
                else if (to == null && GetCellColorData > from.Value.Key)
                {
                    SetData(CellData.GetColorCellData(GetCellColorData - 1), AnimationType.None);
                }
            }
        }

        /// <summary>
        /// CellData is stored before drawing, so the palette handler and GetCellColorData see the
        /// new value even when drawing falls back to None.
        /// </summary>
        public void SetData(CellData cellData,
            AnimationType withAnimation = AnimationType.None, bool changeColor = false)
        {
            CellData = cellData;
            UpdateView(cellData, withAnimation, changeColor);
        }

        private void UpdateView(CellData cellData, AnimationType withAnimation, bool changeColor)
        {
            switch (cellData.State)
            {
                case CellState.None:
                    if (withAnimation == AnimationType.Highlight)
                    {
                        // The flash runs on whichever image is showing now, and DisableImages is
                        // passed as the completion so the cell only goes blank after the flash. If
                        // another highlight is already running, the base class calls it at once
                        // and the cell blanks straight away.
                        var image = _colorFill.IsActive() ? _colorFill : _empty;
                        
                        HighlightAnimateImage(image, changeColor, DisableImages);
                        return;
                    }
                    
                    DisableImages();
                    break;
                case CellState.Fill:
                    try
                    {
                        // Clearing both images first means a cell that was Empty loses its marker
                        // when it is filled.
                        DisableImages();
                        _colorFill.gameObject.SetActive(true);
                        _colorFill.color =
                            _palette.GetColorByIndex(cellData.ColorIndex);

                        if (withAnimation == AnimationType.Highlight)
                        {
                            HighlightAnimateImage(_colorFill, changeColor);
                        }
                        if (withAnimation == AnimationType.Tap)
                        {
                            TapAnimation();
                        }
                    }
                    catch
                    {
                        // Any exception in the fill path redraws the cell as None with the same
                        // animation options, while CellData still holds the Fill data.
                        UpdateView(CellData.GetNoneCellData(), withAnimation, changeColor);
                    }
                    break;
                case CellState.Empty:
                    // SetEmptyState turns the marker back on after the clear, and flashes it when
                    // a highlight was asked for.
                    DisableImages();
                    SetEmptyState(true, withAnimation == AnimationType.Highlight, changeColor);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void DisableImages()
        {
            _colorFill.gameObject.SetActive(false);
            _empty.gameObject.SetActive(false);
        }

        private void TapAnimation()
        {
            // Starts at 70% size and grows back to full over half a second with an overshooting
            // ease. This runs without the base class's one-highlight-at-a-time check.
            _colorFill.transform.localScale = Vector3.one * 0.7f;

            PeltalixTween.ToLocalScale(_colorFill.transform, Vector3.one, 0.5f)
                .SetEasy(Peltalix.Tools.Tween.Data.Easy.EaseOutBack);
        }
    }
}
