/*
 * Registers application-wide services: the built-in nonogram repository, save models, settings,
 * sounds, tooltip, shade, gallery loader and the custom nonogram creator. CustomNonogramCreator
 * receives the repository and CustomNonogramSaveModel through [Inject], and both are registered
 * here too.
 */
using Peltalix.GlobalVisual.Shade;
using Peltalix.GlobalVisual.Sounds;
using Peltalix.Nonogram.CodeBase.CreateNonogram;
using Peltalix.Nonogram.CodeBase.CreateNonogram.LoadFromGallery;
using Peltalix.Nonogram.CodeBase.Menu;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Save;
using Peltalix.Nonogram.CodeBase.Settings;
using Peltalix.Nonogram.CodeBase.Tooltip;
using Peltalix.Nonogram.CodeBase.UI.Signals;
using Peltalix.Tools.CoroutineHelper;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.DI
{
    public class ProjectInstaller : Peltalix.DI.MonoInstaller
    {
        [SerializeField] NonogramRepository _nonogramRepository;
        [SerializeField] GlobalUiService _globalUiService;
        [SerializeField] TooltipView _tooltipView;
        [SerializeField] ImageShade _imageShade;
        [SerializeField] CoroutineRunner _coroutineRunner;
        [SerializeField] Sounds _sounds;

        public override void Register()
        {
            Container.Register(_nonogramRepository);
            // Registered by type without an instance, as are SettingsSaveModel and
            // NonogramSaveModel.
            Container.Register<CustomNonogramSaveModel>();
            Container.Register<ICoroutineRunner>(_coroutineRunner);
            Container.Register<ISound>(_sounds);
            Container.Register<SettingsSaveModel>();
            Container.Register<ISettings>(new SettingsService());
            Container.Register<NonogramSaveModel>();
            Container.Register<ITooltip>(_tooltipView);
            Container.Register<IShade>(_imageShade);
            Container.Register<IGalleryLoader>(new DefaultGalleryLoader());
            // One creator serves three types, so a change made through INonogramCreator raises
            // OnUpdateNonograms on the same object that INonogramsList readers subscribe to.
            Container.Register<CustomNonogramCreator, INonogramCreator, INonogramsList>(new CustomNonogramCreator());
            Container.Register(_globalUiService);
            // Adds ChangeStateSettingsButtonsSignal as a signal type rather than as a service
            // instance.
            Container.RegisterSignal<ChangeStateSettingsButtonsSignal>();
        }
    }
}
