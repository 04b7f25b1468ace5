/*
 * Adapts a platform gallery handler to IGalleryLoader by re-raising the handler's image and error
 * events as its own. Initialize creates the Android handler and subscribes to it, OpenGallery
 * delegates to it, and Dispose unsubscribes. Calling OpenGallery before Initialize finds no
 * handler, so it logs and raises OnError instead.
 */
using System;
using Peltalix.DI.Interfaces;
using Peltalix.Nonogram.Plugins.Peltalix.Nonogram.Plugins;
using Peltalix.Nonogram.Plugins.Android;
using UnityEngine;

namespace Peltalix.Nonogram.CodeBase.CreateNonogram.LoadFromGallery
{
    /// <summary>
    /// The DI IDisposable is written out in full because System is imported too, and a bare
    /// IDisposable would be ambiguous.
    /// </summary>
    public class DefaultGalleryLoader : IGalleryLoader, IInitializable, Peltalix.DI.Interfaces.IDisposable
    {
        private IGalleryHandler _platformHandler;
        public event Action<Texture2D> OnImageLoaded;
        public event Action<string> OnError;

        public void Initialize()
        {
            InitializePlatformHandler();

            if (_platformHandler != null)
            {
                _platformHandler.OnImageLoaded += ImageLoadedHandler;
                _platformHandler.OnError += ErrorHandler;
            }
            else
            {
                Debug.LogError("Failed to initialize platform-specific gallery handler");
                OnError?.Invoke("Gallery functionality not supported on this platform");
            }
        }

        public void Dispose()
        {
            if (_platformHandler != null)
            {
                // Removing both handlers stops the platform handler from calling back into this
                // loader after disposal.
                _platformHandler.OnImageLoaded -= ImageLoadedHandler;
                _platformHandler.OnError -= ErrorHandler;
            }
        }

        private void InitializePlatformHandler()
        {
            // The Android handler is created unconditionally, whatever the platform.
            _platformHandler = new GalleryAndroidHandler();
            Debug.Log("Initialized Android gallery handler");
        }

        private void ErrorHandler(string error)
        {
            OnError?.Invoke(error);
        }

        private void ImageLoadedHandler(Texture2D texture)
        {
            OnImageLoaded?.Invoke(texture);
        }

        public void OpenGallery()
        {
            if (_platformHandler != null)
            {
                _platformHandler.OpenGallery();
            }
            else
            {
                Debug.LogError("Cannot open gallery: no platform handler initialized");
                OnError?.Invoke("Gallery functionality not supported on this platform");
            }
        }
    }
}
