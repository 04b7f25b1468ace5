/*
 * Base for windows that list levels. SpawnLevels clears the container, then creates one injected
 * SelectLevelItem per level and pairs it with that level's save, found by Id. Subclasses choose
 * name masking through NeedMaskName and what a click does through ClickLevel, which receives the
 * same save. The back button returns to MainScreen.
 */
using System.Collections.Generic;
using System.Linq;
using Peltalix.DI;
using Peltalix.GlobalVisual.Shade;
using Peltalix.Nonogram.CodeBase.Menu.Main;
using Peltalix.Nonogram.CodeBase.Menu.UIServices;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.Menu.Levels
{
    public abstract class LevelWindow : BaseWindow
    {
        [Inject]
        protected WindowUiService _windowUiService;
        [Inject]
        protected PopupUIService _popupUIService;
        [Inject]
        protected NonogramSaveModel _nonogramSaveModel;
        [Inject]
        private DIContainer _diContainer;
        [Inject] 
        protected IShade _shade;
        
        
        [SerializeField] 
        private Button _backButton;
        [SerializeField] 
        private SelectLevelItem _levelItemPrefab;
        [SerializeField] 
        private Transform _levelItemsContainer;

        protected abstract bool NeedMaskName { get; }

        protected abstract void ClickLevel(NonogramData nonogramData, NonogramSaveData saveData);

        /// <summary>
        /// Adding here and removing in OnDisable keeps a single back listener however often the
        /// window is toggled.
        /// </summary>
        protected virtual void OnEnable()
        {
            _backButton.onClick.AddListener(OnBack);
        }

        protected virtual void OnDisable()
        {
            _backButton.onClick.RemoveListener(OnBack);
        }

        public void Initialize(List<NonogramData> levels)
        {
            SpawnLevels(levels);
        }
        
        protected void SpawnLevels(List<NonogramData> levels)
        {
            // Destroy is deferred to the end of the frame, so iterating the transform while
            // destroying its children doesn't change the set being walked.
            foreach (Transform levelParent in _levelItemsContainer)
            {
                Destroy(levelParent.gameObject);
            }
            
            foreach (var level in levels)
            {
                var spawnedItem = Instantiate(_levelItemPrefab, _levelItemsContainer);
                _diContainer.InjectGameObject(spawnedItem.gameObject);
                // Null when there is no save data or no save with this Id; SelectLevelItem reads
                // null as a level that was never played.
                var nonogramSave = _nonogramSaveModel.Data?.FirstOrDefault(s => s.Id == level.Id);
                spawnedItem.Initialize(level, nonogramSave, NeedMaskName, () => ClickLevel(level, nonogramSave));
            }
        }
        
        private void OnBack()
        {
            _windowUiService.ShowWindow<MainScreen>(true);
        }
    }
}
