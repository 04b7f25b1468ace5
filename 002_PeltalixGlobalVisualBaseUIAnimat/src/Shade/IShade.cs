using System;

namespace Peltalix.GlobalVisual.Shade
{
    public interface IShade
    {
        /// <summary>
        /// Covers the screen over duration seconds, then calls onComplete.
        /// </summary>
        void ShadeIn(Action onComplete, float duration);

        /// <summary>
        /// Uncovers the screen and hides the shade.
        /// </summary>
        void ShadeOut();
    }
}
