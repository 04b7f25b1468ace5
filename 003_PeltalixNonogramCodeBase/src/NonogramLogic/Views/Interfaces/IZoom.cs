/*
 * Declares a zoom control with readable current, minimum and maximum values, a setter, and a
 * float-carrying event.
 */
using System;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.Interfaces
{
    public interface IZoom
    {
        event Action<float> OnZoom;
        float GetCurrentZoom();
        float GetMinZoom();
		float GetMaxZoom();
        void SetZoom(float zoomValue);
    }
}
