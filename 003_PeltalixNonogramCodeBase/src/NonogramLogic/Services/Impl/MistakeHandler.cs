/*
 * Finds board cells that disagree with the puzzle's solution and shows a mistakes popup after a
 * delay. Initialize stores the solution and subscribes to settings saves, and Dispose
 * unsubscribes. CheckMistake compares the solution with the live grid values, cancels any pending
 * popup and, unless notifications are muted, starts a coroutine that shows the popup after the
 * configured delay. The popup gets two callbacks: one highlights each wrong cell with its correct
 * value and raises OnFixedMistake, the other mutes new popups for thirty seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Peltalix.DI;
using Peltalix.DI.Interfaces;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.Settings;
using Peltalix.Nonogram.CodeBase.UI;
using Peltalix.Tools.CoroutineHelper;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    public class MistakeHandler : IMistakeHandler, INonogramInitialize, Peltalix.DI.Interfaces.IDisposable
    {
        public event Action OnFixedMistake;
        [Inject] private ICoroutineRunner _coroutineRunner;
        [Inject] private IGrid _grid;
        [Inject] private UIService _uiService;
        [Inject] private ISettings _settings;
        /// <summary>
        /// Holds the pending popup coroutine. CheckMistake and StopDelayShowingPopupMistake stop
        /// it, and WaitShowWindowMistake clears it once the popup is shown.
        /// </summary>
        private Coroutine _waitShowMistakesCoroutine;
        private Coroutine _delayCoroutine;
        private const float LongDelaySeconds = 30;
        private NonogramData _selectedNonogram;
        /// <summary>
        /// True while the thirty-second mute requested from the popup runs. CheckMistake still
        /// reports mistakes then, but starts no popup.
        /// </summary>
        private bool _isDelaying;
        
        public void Initialize(NonogramData nonogramData, NonogramSaveData saveData)
        {
            _selectedNonogram = nonogramData;
            _settings.OnUpdateSaves += OnUpdateSaves;
        }
        
        public void Dispose()
        {
            _settings.OnUpdateSaves -= OnUpdateSaves;
            if (_waitShowMistakesCoroutine != null)
            {
                _coroutineRunner?.Stop(_waitShowMistakesCoroutine);
            }
        }

        /// <summary>
        /// Returns true whenever a mistake exists, even while muted, so callers can act on the
        /// result either way. Stopping first means a new check restarts the delay instead of adding
        /// a second popup.
        /// </summary>
        public bool CheckMistake()
        {
            StopDelayShowingPopupMistake();
            if (HaveMistake())
            {
                if (!_isDelaying)
                {
                    _waitShowMistakesCoroutine = _coroutineRunner.Run(WaitShowWindowMistake());
                }
                return true;
            }
            return false;
        }

        public void StopDelayShowingPopupMistake()
        {
            if (_waitShowMistakesCoroutine != null)
            {
                _coroutineRunner.Stop(_waitShowMistakesCoroutine);
            }
        }
        
        /// <summary>
        /// Checks again as soon as settings are saved with mistakes shown, so turning the option on
        /// reports errors already on the board.
        /// </summary>
        private void OnUpdateSaves(SettingsData settingsData)
        {
            if (settingsData.ShowMistakes)
            {
                CheckMistake();
            }
        }

        /// <summary>
        /// A cell is wrong when its grid value is non-zero and differs from the solution, except
        /// that -1 over a solution 0 counts as correct. Examples: grid 0 is never wrong; grid -1 on
        /// solution 2 and grid 3 on solution 0 are wrong. Loops run over the solution's bounds, so
        /// the live grid must be at least that large.
        /// </summary>
        private bool HaveMistake()
        {
            int[,] nonogram = _selectedNonogram.Grid;
            int[,] grid = _grid.RawGrid;
            
            for (int i = 0; i < nonogram.GetLength(0); i++) 
            {
                for (int j = 0; j < nonogram.GetLength(1); j++) 
                {
                    if (grid[i,j] != -1 || nonogram[i,j] != 0)
                    {
                        if(grid[i,j] != 0 && nonogram[i,j] != grid[i,j])
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Uses the same test as HaveMistake, but collects each wrong cell together with the
        /// solution value it should hold.
        /// </summary>
        private List<(int colorIndex, CellCanvas cell)> GetMistakeCells()
        {
            List<(int colorIndex, CellCanvas cell)> mistakes = new List<(int colorIndex, CellCanvas cell)>();

            int[,] nonogram = _selectedNonogram.Grid;
            int[,] grid = _grid.RawGrid;
            
            for (int i = 0; i < nonogram.GetLength(0); i++) 
            {
                for (int j = 0; j < nonogram.GetLength(1); j++) 
                {
                    if (grid[i,j] != -1 || nonogram[i,j] != 0)
                    {
                        if(grid[i,j] != 0 && nonogram[i,j] != grid[i,j])
                        {
                            mistakes.Add((nonogram[i,j], _grid.CellsGrid[i,j]));
                        }
                    }
                }
            }

            return mistakes;
        }
        
        private IEnumerator WaitShowWindowMistake()
        {
            yield return new WaitForSeconds(_settings.ShowMistakesDelay);
            _uiService.ShowWindow<MistakesPopup>(true).Initialize(OnHighLightMistake, DelayForShowMistakeNotification);
            _waitShowMistakesCoroutine = null;
        }

        /// <summary>
        /// Only true starts or restarts the thirty-second mute; false changes nothing.
        /// </summary>
        private void DelayForShowMistakeNotification(bool needDelay)
        {
            if (needDelay)
            {
                _isDelaying = true;
                if (_delayCoroutine != null)
                {
                    _coroutineRunner.Stop(_delayCoroutine);
                }
                _delayCoroutine = _coroutineRunner.Run(DelayCoroutine());
            }
        }

        private IEnumerator DelayCoroutine()
        {
            yield return new WaitForSeconds(LongDelaySeconds);
            _isDelaying = false;
            _delayCoroutine = null;
        }
        
        /// <summary>
        /// Solution 0 becomes -1 before the cell data is built, so an empty solution cell shows the
        /// -1 state that the checks accept.
        /// </summary>
        private void OnHighLightMistake()
        {
            foreach (var mistake in GetMistakeCells())
            {
                var rawData = mistake.colorIndex;
                if (mistake.colorIndex == 0) rawData = -1;
                mistake.cell.SetData(CellData.GetDataByRawData(rawData), AnimationType.Highlight, true);
            }
            OnFixedMistake?.Invoke();
        }
    }
}
