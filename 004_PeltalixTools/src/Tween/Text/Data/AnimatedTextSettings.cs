using System;
using TMPro;

namespace Peltalix.Tools.Tween.Text.Data
{
    /// <summary>
    /// Font and size applied to a pooled label before use.
    /// </summary>
    [Serializable]
    public class AnimatedTextSettings
    {
        public TMP_FontAsset Font;
        public float Size;
    }
}
