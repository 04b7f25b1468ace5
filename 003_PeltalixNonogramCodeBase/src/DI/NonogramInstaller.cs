/*
 * Binds the services for playing a nonogram into the DI container. Scene components assigned in
 * the inspector are registered as existing instances under interfaces, and plain handler and
 * service classes are created here. Where one instance is registered under several types, all of
 * those types share a single object.
 */
using Peltalix.Nonogram.CodeBase.Count;
using Peltalix.Nonogram.CodeBase.Gameplay;
using Peltalix.Nonogram.CodeBase.Gameplay.Base;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.NonogramScrollRect;
using Peltalix.Nonogram.CodeBase.UI;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.DI
{
    public class NonogramInstaller : Peltalix.DI.MonoInstaller
    {
        /// <summary>
        /// Every serialized component is registered as the scene's own instance rather than a new
        /// object.
        /// </summary>
        [SerializeField] private FiledRaycaster _filedRaycaster;

        [SerializeField] private NonogramCanvasGridGenerator _gridGenerator;
        [SerializeField] private UIService _uiService;
        [SerializeField] private RightClickScrollRect _rightClickScrollRect;
        [SerializeField] private Counter _counter;
        [SerializeField] private NonogramField _nonogramField;

        public override void Register()
        {
            Container.Register<ICount>(_counter);
            Container.Register<IGameplayStateController>(new GameplayStateController());
            Container.Register<ICellDrawerState>(new CellDrawerState());

            Container.Register<IGrid>(_gridGenerator);
            // Registered under its concrete type only, with no interface.
            Container.Register(_uiService);
            Container.Register<IZoom>(_rightClickScrollRect);
            Container.Register<IField>(_nonogramField);

            Container.Register<IFullLineHandler>(new FullLineHandler());
            Container.Register<ITrivialLineHandler>(new TrivialLineHandler());
            // One object serves MistakeHandler, IMistakeHandler and INonogramInitialize, so state
            // set through any of them is seen by the others.
            Container.Register<MistakeHandler, IMistakeHandler, INonogramInitialize>(new MistakeHandler());
            Container.Register<IMoveBack>(new MoveBack());
            Container.Register<IPalette>(new Palette());

            Container.Register<IFiledClickHandler>(_filedRaycaster);

            // Resolving NonogramService, INonogramService or INonogramSaveHandler gives the same
            // shared instance.
            Container.Register<NonogramService, INonogramService, INonogramSaveHandler>(new NonogramService());
            Container.Register<IHints>(new Hints());
            // Registered by type only, with no instance passed here, unlike the entries above.
            Container.Register<LevelController>();
        }
    }
}
