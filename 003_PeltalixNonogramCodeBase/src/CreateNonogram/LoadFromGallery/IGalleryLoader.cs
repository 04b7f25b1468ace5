/*
 * Contract for opening the gallery and reporting either a loaded Texture2D or an error string.
 */
using System;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram.LoadFromGallery
{
    public interface IGalleryLoader
    { 
        event Action<Texture2D> OnImageLoaded;
        event Action<string> OnError;
        void OpenGallery();
    }
}
