using Peltalix.DI;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Data;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;
using Peltalix.Nonogram.CodeBase.UI.Switch;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel.DrawStateSwitch
{
    public class DrawerStateSwitcher : MonoBehaviour
    {
        [Inject] private ICellDrawerState _cellDrawerState;
        [Inject] private IPalette _palette;
        [SerializeField] private Switch _switch;

        private void Start()
        {
            _switch.OnChangeState += OnChangeState;
            _palette.OnChangeColor += OnChangeColor;
            // Pushes the switch's starting position into the draw state before the user touches
            // it.
            OnChangeState(_switch.IsOn);
        }

        private void OnDestroy()
        {
            _switch.OnChangeState -= OnChangeState;
            _palette.OnChangeColor -= OnChangeColor;
        }

        private void OnChangeColor(Color? color)
        {
            // Any palette change turns the switch back on, which returns the draw mode to Color
            // through OnChangeState.
            _switch.SetSwitch(true, false);
        }

        private void OnChangeState(bool isOn)
        {
            // On means Color drawing; off means the Empty marking mode.
            _cellDrawerState.SetDrawState(isOn ? DrawState.Color : DrawState.Empty);
        }
    }
}
