/*
 * OpenGallery returns nothing; the picked image or an error message comes back only through the
 * two events.
 */
using System;
using UnityEngine;

namespace Peltalix.Nonogram.Plugins.Peltalix.Nonogram.Plugins
{
    public interface IGalleryHandler
    {
        event Action<Texture2D> OnImageLoaded;
        event Action<string> OnError;

        void OpenGallery();
    }
}
