/*
 * Win screen that shows a preview of the solved nonogram and lets the player go to the menu or
 * straight to another puzzle. Initialize builds the preview and picks the next nonogram
 * immediately, and it disables the next button when none is left; the button listeners follow
 * OnEnable and OnDisable. The next puzzle is the first uncompleted nonogram of equal cell area
 * found in the list; failing that, the uncompleted one with the smallest larger area; failing
 * that, the one with the largest smaller area.
 */
using System.Linq;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Preview;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel;
using Peltalix.Nonogram.CodeBase.SharedData;
using Peltalix.GlobalVisual.Shade;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Peltalix.Nonogram.CodeBase.UI;

namespace Peltalix.Nonogram.CodeBase.UI
{
	public class WinLevelPopup : BaseWindow
	{
		[Inject] private IGrid _grid;
		[Inject] private IPalette _palette;
		[Inject] private INonogramsList _nonogramsList;
		[Inject] private NonogramSaveModel _nonogramSaveModel;
		[Inject] private IShade _shade;
		[SerializeField] private RawImage _previewImage;
		[SerializeField] private Button _next;
		[SerializeField] private Button _menu;
		
		
		
		private NonogramData _nonogramData;
		
		private NonogramData _nextNonogramData;

		public void Initialize(NonogramData nonogramData)
		{
			PreviewData previewData = nonogramData.GetPreview(Constants.TransparentColor);
			
			_previewImage.texture = previewData.Texture;
			
			_nonogramData = nonogramData;

			_nextNonogramData = GetNextNonogramData();

			if (_nextNonogramData == null)
			{
				_next.interactable = false;
			}
		}

        private void OnEnable()
        {
	        // Added on each enable and removed on each disable, so each button holds one copy.
	        _next.onClick.AddListener(StartNextNonogram);
	        _menu.onClick.AddListener(OnMenu);
        }

        private void OnDisable()
		{
			_next.onClick.RemoveListener(StartNextNonogram);
			_menu.onClick.RemoveListener(OnMenu);
		}

		private void OnMenu()
		{
			SceneManager.LoadScene((int)SceneType.MainMenu);
		}

		private void StartNextNonogram()
		{
			_shade.ShadeIn(() =>
			{
				// The selection and the scene load both run in the ShadeIn callback, so the next
				// nonogram is handed over through GlobalSharedData rather than passed directly.
				GlobalSharedData.SelectedNonogram = _nextNonogramData;
				SceneManager.LoadScene(1);
			}, 0.5f);
		}

		private NonogramData GetNextNonogramData()
		{
			// Find closest uncompleted tile by area
			int width = _nonogramData.Width;
			int height = _nonogramData.Height;
			int currentTileArea = width * height;

			NonogramData nextNonogram = null;
            
			// Find closest larger tile
			int smallestLargerArea = int.MaxValue;
			foreach (NonogramData nonogram in _nonogramsList.Nonograms)
			{
				if (nonogram.Id == _nonogramData.Id)
					continue;

				bool isCompleted = false;
				// A null save list means nothing counts as completed, so every other nonogram is a
				// candidate.
				if (_nonogramSaveModel.Data != null)
				{
					var saveData = _nonogramSaveModel.Data.FirstOrDefault(s => s.Id == nonogram.Id);
					if (saveData != null && saveData.Completed)
						isCompleted = true;
				}

				if (isCompleted)
					continue;

				int nonogramArea = nonogram.Width * nonogram.Height;
                
				// Prefer larger tiles first
				if (nonogramArea > currentTileArea && nonogramArea < smallestLargerArea)
				{
					nextNonogram = nonogram;
					smallestLargerArea = nonogramArea;
				}
				// If equal sizes, make sure not to pick the same tile
				else if (nonogramArea == currentTileArea && nonogram.Id != _nonogramData.Id)
				{
					nextNonogram = nonogram;
					smallestLargerArea = nonogramArea;
					// An equal-size match wins over any larger one. With a current area of 100 and
					// list areas 150, 225, 100, the loop takes 150, skips 225, then replaces 150
					// with 100 and stops.
					break; // We found an equal sized tile, which is what we want first
				}
			}
            
			// If no larger tile found, find closest smaller tile
			if (nextNonogram == null)
			{
				int largestSmallerArea = int.MinValue;
				foreach (NonogramData nonogram in _nonogramsList.Nonograms)
				{
					if (nonogram.Id == _nonogramData.Id)
						continue;

					bool isCompleted = false;
					if (_nonogramSaveModel.Data != null)
					{
						NonogramSaveData saveData = _nonogramSaveModel.Data.Find(s => s.Id == nonogram.Id);
						if (saveData != null && saveData.Completed)
							isCompleted = true;
					}

					if (isCompleted)
						continue;

					int nonogramArea = nonogram.Width * nonogram.Height;
					// This runs only when no other uncompleted nonogram has equal or larger area,
					// so it picks the biggest remaining one; with areas 25, 64, 49 it picks 64.
					if (nonogramArea > largestSmallerArea)
					{
						nextNonogram = nonogram;
						largestSmallerArea = nonogramArea;
					}
				}
			}

			if (nextNonogram == null)
			{
				Debug.LogError("No uncompleted nonogram found in repository");
				// A null result leaves the next button disabled in Initialize.
				return null;
			}
            
			return nextNonogram;
		}
	}
}
