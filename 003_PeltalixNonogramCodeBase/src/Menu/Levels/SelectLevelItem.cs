/*
 * Fills one level tile: it picks a preview and name from the level and its save, writes the size,
 * and forwards clicks to the given callback. With masking on, an unfinished saved game shows the
 * player's current grid, an unplayed level shows a question mark, and names are hidden as
 * asterisks. Any other case shows the solved picture and the real name.
 */
using System;
using System.Linq;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Preview;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Peltalix.Nonogram.CodeBase.Menu.Levels
{
    public class SelectLevelItem : MonoBehaviour
    {
        [SerializeField] 
        private RawImage _preview;
        [SerializeField] 
        private TMP_Text _size;
        [SerializeField] 
        private TMP_Text _name;
        [SerializeField] 
        private Button _button;

        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData, bool mask ,Action onClick)
        {
            // Needs a saved grid, an unfinished game and masking; a completed save falls through
            // to the solved picture below.
            if (saveData is { Grid: not null, Completed: false } && mask)
            {
                SetStartedState(nonogramData, saveData, true);
            }
            else if (mask && saveData == null)
            {
                // Masked and never saved: the solution stays hidden behind the question-mark
                // texture.
                SetNotStartedState(nonogramData, true);
            }
            else
            {
                SetFullState(nonogramData);
            }

            // Smaller side first, so a level 10 wide and 5 tall reads "5 x 10", the same as one 5
            // wide and 10 tall.
            _size.text = $"{Mathf.Min(nonogramData.Width, nonogramData.Height)} x {Mathf.Max(nonogramData.Width, nonogramData.Height)}";

            _button.onClick.AddListener(() => onClick?.Invoke());
        }

        private void SetFullState(NonogramData nonogramData)
        {
            // Resets the rotation and flip that SetNotStartedState applies, so this state always
            // draws upright and unmirrored.
            _preview.transform.rotation = Quaternion.identity;
            _preview.transform.localScale = new Vector3(1, 1, 1);
            var grid = nonogramData.GetColorByGrid(nonogramData.Grid);
            _preview.texture = PreviewTextureCreator.GeneratePreview(grid,Constants.MenuTransparentColor).Texture;
            _name.text = nonogramData.Name;
        }

        /// <summary>
        /// Shows the player's progress in place of the solution; the saved grid holds the hint
        /// area too, whose size comes from the longest clue lists.
        /// </summary>
        private void SetStartedState(NonogramData nonogramData, NonogramSaveData saveData, bool maskName)
        {
            _preview.transform.rotation = Quaternion.identity;
            _preview.transform.localScale = new Vector3(1, 1, 1);

            // The hint area is as wide as the most clues in a row and as tall as the most clues in
            // a column; GetOnlyFieldGrid strips it.
            var sizeX = nonogramData.Rows.Count > 0 ? nonogramData.Rows.Max(c => c.Length) : 0;
            var sizeY = nonogramData.Columns.Count > 0 ? nonogramData.Columns.Max(r => r.Length) : 0; 
            var grid = saveData.GetOnlyFieldGrid(sizeX, sizeY);
            // Saved cell values go through the same palette lookup as the solution, so cells above
            // zero take their palette color and all others become Color.clear.
            var colorGrid = nonogramData.GetColorByGrid(grid);
            _preview.texture = PreviewTextureCreator.GeneratePreview(colorGrid, Constants.MenuTransparentColor).Texture;
            if (maskName)
            {
                _name.text = saveData.Completed ? nonogramData.Name : MaskString(nonogramData.Name);
            }
            else
            {
                _name.text = nonogramData.Name;
            }
        }
        
        private void SetNotStartedState(NonogramData nonogramData, bool mask)
        {
            // Rotates the preview -90 degrees about Z and mirrors it on Y before the question-mark
            // texture is shown.
            _preview.transform.rotation = Quaternion.Euler(0, 0, -90);
            _preview.transform.localScale = new Vector3(1, -1, 1);
            _preview.texture = PreviewTextureCreator.GetQuestionMarkTexture().Texture;
            _name.text = mask ? MaskString(nonogramData.Name) : nonogramData.Name;
        }
        
        /// <summary>
        /// Replaces every character except spaces with an asterisk and keeps word lengths, so "Red
        /// Fox" becomes "*** ***"; null or empty input comes back unchanged.
        /// </summary>
        private string MaskString(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            var chars = new char[input.Length];
            for (var i = 0; i < input.Length; i++)
            {
                chars[i] = input[i] == ' ' ? ' ' : '*';
            }
            return new string(chars);
        }
    }
}
