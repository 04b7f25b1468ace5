using System;
using Peltalix.Nonogram.Plugins.Peltalix.Nonogram.Plugins;
using UnityEngine;

namespace Peltalix.Nonogram.Plugins.iOS
{
    public class GalleryiOSHandler : IGalleryHandler
    {
        private GameObject _callbackGameObject;
        
        public event Action<Texture2D> OnImageLoaded;
        public event Action<string> OnError;

        /// <summary>
        /// The callback object survives scene loads so native messages addressed by name still find
        /// a receiver later.
        /// </summary>
        public GalleryiOSHandler()
        {
            // Create a persistent callback object
            _callbackGameObject = new GameObject("GalleryHandlerCallback");
            var callbackComponent = _callbackGameObject.AddComponent<GalleryiOSHandlerCallback>();
            callbackComponent.Init(this);
            // Each new handler makes another object with the same name, so several handlers would
            // leave duplicates for a name lookup.
            UnityEngine.Object.DontDestroyOnLoad(_callbackGameObject);
        }

        public void OpenGallery()
        {
		
		
			// The handler reports an error here, yet ProcessBase64Image and HandleImageError still
			// run when a message arrives.
			Debug.LogWarning("iOS gallery access not supported on this platform");
			OnError?.Invoke("iOS gallery access not supported on this platform");
		
        }

        /// <summary>
        /// Called by the callback when an image is selected (as Base64)
        /// </summary>
        public void ProcessBase64Image(string base64Data)
        {
            try
            {
                // A malformed Base64 string throws FormatException here, which the catch turns
                // into an OnError call.
                byte[] fileData = Convert.FromBase64String(base64Data);
                Texture2D texture = new Texture2D(2, 2);
                // LoadImage resizes the 2x2 texture to the decoded image.
                texture.LoadImage(fileData);
                OnImageLoaded?.Invoke(texture);
            }
            catch (Exception ex)
            {
                Debug.LogError($"Error processing iOS image: {ex.Message}");
                OnError?.Invoke($"Error processing iOS image: {ex.Message}");
            }
        }

        /// <summary>
        /// Called by the callback when there's an error
        /// </summary>
        public void HandleImageError(string errorMessage)
        {
            Debug.LogError($"iOS Gallery error: {errorMessage}");
            OnError?.Invoke(errorMessage);
        }
    }

    /// <summary>
    /// MonoBehaviour component that receives callbacks via SendMessage
    /// Must be attached to a GameObject named "GalleryHandlerCallback"
    /// </summary>
    public class GalleryiOSHandlerCallback : MonoBehaviour
    {
        /// <summary>
        /// Stays null until Init runs, so a message arriving before Init throws a
        /// NullReferenceException.
        /// </summary>
        private GalleryiOSHandler _iOSHandler;

        private void Awake()
        {
            // Ensure the GameObject is named correctly for SendMessage to work
            gameObject.name = "GalleryHandlerCallback";
        }

        public void Init(GalleryiOSHandler iOSHandler)
        {
            _iOSHandler = iOSHandler;
        }

        /// <summary>
        /// Called via SendMessage when an image is selected
        /// </summary>
        public void OnImageSelected(string base64Data)
        {
            _iOSHandler.ProcessBase64Image(base64Data);
        }

        /// <summary>
        /// Called via SendMessage when an error occurs
        /// </summary>
        public void OnImageError(string errorMessage)
        {
            _iOSHandler.HandleImageError(errorMessage);
        }
    }
}
