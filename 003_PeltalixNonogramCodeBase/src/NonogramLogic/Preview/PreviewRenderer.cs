/*
 * Keeps a RawImage showing the current grid's colours. Start subscribes to the save,
 * grid-generated, move-back and fixed-mistake events and draws once; each event rebuilds the
 * texture from the grid, mapping palette indices to colours. OnDestroy removes the same handlers.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Preview
{
    public class PreviewRenderer : MonoBehaviour
    {
        [Inject] private IGrid _grid;
        [Inject] private INonogramSaveHandler _nonogramSaveHandler;
        [Inject] private IPalette _palette;
        [Inject] private IMoveBack _moveBack;
        [Inject] private IMistakeHandler _mistakeHandler;
        [SerializeField] private RawImage _previewImage;

        private void Start()
        {
            _nonogramSaveHandler.OnSavedAction += OnRedraw;
            _grid.OnGenerated += OnRedraw;
            _moveBack.OnMoveBack += OnMoveBack;
            _mistakeHandler.OnFixedMistake += OnRedraw;
            // Draws at once so the image shows the grid before any event fires.
            OnRedraw();
        }

        private void OnDestroy()
        {
            // The events keep references to these handlers, so without removal they would still
            // run after this object is destroyed.
            _nonogramSaveHandler.OnSavedAction -= OnRedraw;
            _grid.OnGenerated -= OnRedraw;
            _moveBack.OnMoveBack -= OnMoveBack;
            _mistakeHandler.OnFixedMistake -= OnRedraw;
            
        }

        private void OnRedraw()
        {
            FillTransparentPixels();
        }

        private void OnMoveBack(NonogramSaveData saveData)
        {
            // The save data passed in is ignored; the preview is rebuilt from the grid as it
            // stands now.
            FillTransparentPixels();
        }

        private void FillTransparentPixels()
        {
            // Builds a new texture from the current grid on every redraw; the previous one is
            // destroyed.
            PreviewData previewData = PreviewTextureCreator.GeneratePreview(GetColorByGrid(_grid.RawGrid));
            Destroy(_previewImage.texture);
            _previewImage.texture = previewData.Texture;
        }

        private Color[,] GetColorByGrid(int[,] grid)
        {
            int width = grid.GetLength(0);
            int height = grid.GetLength(1);
            Color[,] colorGrid = new Color[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = grid[x, y];
                    // Indices above zero are looked up in the palette, while zero or negative
                    // cells become transparent; e.g. 3 yields palette colour 3 and 0 yields
                    // Color.clear.
                    colorGrid[x, y] = index > 0 ? _palette.GetColorByIndex(index) : Color.clear;
                }
            }

            return colorGrid;
        }
    }
}
