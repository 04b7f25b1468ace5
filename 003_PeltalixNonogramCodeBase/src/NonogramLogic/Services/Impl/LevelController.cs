/*
 * Picks the nonogram for the scene and its gameplay state, then hands the nonogram and its save to
 * every registered INonogramInitialize. A selected nonogram is played in Gameplay state, a
 * nonogram being created opens in Creating state, and otherwise the first listed nonogram is
 * played. The state is set before any initializer runs.
 */
namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl
{
    using Peltalix.DI;
    using Peltalix.Nonogram.CodeBase.CreateNonogram;
    using Peltalix.Nonogram.CodeBase.Gameplay;
    using Peltalix.Nonogram.CodeBase.Gameplay.Base;
    using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
    using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
    using Peltalix.Nonogram.CodeBase.SharedData;
    using System.Linq;
    using UnityEngine;

    public class LevelController : Peltalix.DI.Interfaces.IInitializable
    {
        [Inject]private DIContainer _diContainer;
        [Inject]
        private INonogramsList _nonogramsList;
        [Inject]
        private NonogramSaveModel _nonogramSaveModel;
        [Inject] 
        private IGameplayStateController _gameplayStateController;

        public void Initialize()
        {
            // The first listed nonogram is the fallback when neither shared selection is set.
            var nonogramData = _nonogramsList.Nonograms[0];
            if (GlobalSharedData.SelectedNonogram != null)
            {
                nonogramData = GlobalSharedData.SelectedNonogram;
                _gameplayStateController.SetState(GameplayState.Gameplay);
            }
            else if (GlobalSharedData.CreatingNonogram != null)
            {
                nonogramData = GlobalSharedData.CreatingNonogram;
                _gameplayStateController.SetState(GameplayState.Creating);
            }
            else
            {
                _gameplayStateController.SetState(GameplayState.Gameplay);
            }
            // Null when this nonogram has no save yet, and initializers receive it as null.
            var saveData = _nonogramSaveModel.Data?.FirstOrDefault(n => n.Id == nonogramData.Id);
            foreach (var nonogramInitialize in _diContainer.ResolveAll<INonogramInitialize>())
            {
                nonogramInitialize.Initialize(nonogramData, saveData);
            }
        }
    }
}
