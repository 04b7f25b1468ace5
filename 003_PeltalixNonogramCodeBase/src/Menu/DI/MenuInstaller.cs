/*
 * Registers the two UI services assigned in the scene with the DI container, so fields of those
 * types marked [Inject], as in LevelWindow, receive them.
 */
using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.Menu.UIServices;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.Menu.DI
{
    public class MenuInstaller : MonoInstaller
    {
        [SerializeField] 
        private WindowUiService _windowUiService;
        [SerializeField] 
        private PopupUIService _popupUIService;
        
        public override void Register()
        {
            Container.Register(_windowUiService);
            Container.Register(_popupUIService);
        }
    }
}
