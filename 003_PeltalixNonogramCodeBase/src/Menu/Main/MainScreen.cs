/*
 * Builds the main menu. On Start it clears shared data and old tiles, sorts every nonogram into
 * size bands by cell count, and spawns one Category tile for each non-empty band, using a random
 * member's preview. Clicking a tile opens SelectLevelWindow with that band's list. The create
 * button opens the saved custom nonograms when any exist, and otherwise opens the creation popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.Menu.CreateCustom;
using Peltalix.Nonogram.CodeBase.Menu.Levels;
using Peltalix.Nonogram.CodeBase.Menu.UIServices;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Preview;
using Peltalix.Nonogram.CodeBase.SharedData;
using Peltalix.Nonogram.CodeBase.UI;
using Peltalix.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.Main
{
    public class MainScreen : BaseWindow
    {
        [Inject] private INonogramsList _nonogramsList;
        [Inject] private WindowUiService _windowsUIService;
        [Inject] private GlobalUiService _globalUiService;
        [Inject] private DIContainer _diContainer;
        [Inject] private CustomNonogramSaveModel _nonogramSaveModel;
        
        [SerializeField] 
        private Button _createNewNonogramButton;
        [SerializeField] 
        private Category _categoryPrefab;
        [SerializeField] 
        private Transform _categoryContainer;
        
        /// <summary>
        /// Upper cell-count bounds, which must stay in ascending order: each band takes counts
        /// above the previous entry's bound up to its own, and the last bound marks where the extra
        /// band begins.
        /// </summary>
        private readonly (string categoryName, int cellCount)[] _sizeCategories = 
        {
            ("Tinny", 25),     // 5x5
            ("Small", 100),    // ~10x10
            ("Normal", 625),   // ~25x25
            ("Big", 2500),     // ~50x50
            ("Giga", 100000),  // ~316x316
        };
        
        private void Start()
        {
            GlobalSharedData.Clear();
            ClearAllCategories();
            foreach (var category in _sizeCategories)
            {
                SpawnCategory(GetCategories(category.cellCount), category.categoryName,category.cellCount);
            }

            // Levels above the last bound, for example 400x300 = 120000 cells, form a separate
            // band; the Count check keeps SpawnCategory from logging a warning when there are
            // none.
            var extraSizeCategory = GetExtraSizeCategory();
            if (extraSizeCategory.Count > 0)
            {
                SpawnCategory(extraSizeCategory, "Extra Large", _sizeCategories[^1].cellCount+1);   
            }
            
            _createNewNonogramButton.onClick.AddListener(OnCreateNewNonogram);
        }
        
        private void OnDestroy()
        {
            _createNewNonogramButton.onClick.RemoveListener(OnCreateNewNonogram);
        }

        private List<NonogramData> GetExtraSizeCategory()
        {
            var result = new List<NonogramData>();
            var maxCellCountNeeded = _sizeCategories[^1].cellCount;
            
            foreach (var nonogram in _nonogramsList.Nonograms)
            {
                if (nonogram.Width * nonogram.Height > maxCellCountNeeded)
                {
                    result.Add(nonogram);
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Returns the band that ends at cellCount by finding its index in _sizeCategories; the
        /// first band has no lower bound. Example: an 8x8 level has 64 cells, which is over 25 and
        /// at most 100, so it falls in "Small", while a 5x5 level with 25 cells stays in "Tinny".
        /// </summary>
        private List<NonogramData> GetCategories(int cellCount)
        {
            var result = new List<NonogramData>();
            var sourceList = _nonogramsList.Nonograms.ToList();

            var sizeIndex = Array.FindIndex(_sizeCategories, c => c.cellCount == cellCount);

            if (sizeIndex == 0)
            {
                // для первого размера берем всё <= cellCount
                foreach (var nonogram in sourceList)
                {
                    // A level without a grid has 0 cells, so it lands in this first band.
                    if (nonogram.Width * nonogram.Height <= cellCount)
                        result.Add(nonogram);
                }
            }
            else
            {
                // для остальных - всё в диапазоне между предыдущим размером и текущим
                var previousMaxCells = _sizeCategories[sizeIndex-1].cellCount;

                foreach (var nonogram in sourceList)
                {
                    var cells = nonogram.Width * nonogram.Height;
                    if (cells <= cellCount && cells > previousMaxCells)
                        result.Add(nonogram);
                }
            }
            
            return result;
        }

        private void ClearAllCategories()
        {
            foreach (Transform category in _categoryContainer)
            {
                Destroy(category.gameObject);
            }
        }

        private void SpawnCategory(List<NonogramData> category, string categoryName, int cellCount)
        {
            // An empty band gets no tile, only a warning, because the tile's preview is taken from
            // a random member.
            if (category.Count == 0)
            {
                Debug.LogWarning($"Not found categories for size: {categoryName}");
                return;
            }
            
            var spawnedCategory = Instantiate(_categoryPrefab, _categoryContainer);
            _diContainer.InjectGameObject(spawnedCategory.gameObject);
            
            // Each Start picks a random member, so the tile image can differ between visits;
            // GetPreview caches the texture on that NonogramData.
            var preview = category.GetRandom().GetPreview(Constants.MenuTransparentColor);
            spawnedCategory.Initialize(preview.Texture, $"{categoryName}", 
                () => OpenSelectLevel(category));
        }

        private void OpenSelectLevel(List<NonogramData> category)
        {
            _windowsUIService.ShowWindow<SelectLevelWindow>(true).Initialize(category);
        }

        private void OnCreateNewNonogram()
        {
            // If any saved custom nonogram exists, the player goes to the list window; with none,
            // the creation popup opens directly through the global service.
            if (_nonogramSaveModel.Data.Count > 0)
            {
                _windowsUIService.ShowWindow<CustomsNonogramWindow>(true).Initialize(_nonogramSaveModel.Data);
            }
            else
            {
                _globalUiService.ShowWindow<CreateCustomNonogramPopup>(true);   
            }
        }
    }
}
