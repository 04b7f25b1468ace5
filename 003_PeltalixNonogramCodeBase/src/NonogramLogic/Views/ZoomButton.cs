/*
 * Each click on the Button on the same GameObject shifts the injected zoom by a fixed signed step.
 */
using System;
using Peltalix.DI;
using Peltalix.Tools;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views
{
    public class ZoomButton : MonoBehaviour
    {
        [Inject] private IZoom _zoom;
        /// <summary>
        /// Added to the current zoom per click, so 1.0 with -0.1 gives 0.9.
        /// </summary>
        [SerializeField, Range(-0.2f, 0.2f)] private float _zoomValue;
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnChangeZoom);
        }

        private void OnDisable()
        {
            // Pairs with OnEnable so repeated enable cycles never stack duplicate listeners.
            _button.onClick.RemoveListener(OnChangeZoom);
        }

        private void OnChangeZoom()
        {
            _zoom.SetZoom(_zoom.GetCurrentZoom() +_zoomValue);
        }
    }
}
