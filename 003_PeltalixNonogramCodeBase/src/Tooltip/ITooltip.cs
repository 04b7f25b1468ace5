/*
 * Declares a tooltip shown at a Vector2 position with text and a video clip.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Peltalix.Nonogram.CodeBase.Tooltip
{
    public interface ITooltip
    {
        void Show(Vector2 position, string text, VideoClip videoClip);
        void Hide();
    }
}
