/*
 * Enumerates animation kinds; None is zero, so a default-initialized AnimationType value means no
 * animation.
 */
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Impl;
using UnityEngine;
using Peltalix.Nonogram.CodeBase.NonogramLogic.Services.Api;

namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.CanvasGrid
{
    public enum AnimationType
    {
        None = 0,
        Highlight = 1,
        Tap = 2,
    }
}
