using System;
using System.IO;
using Peltalix.Nonogram.Plugins.Peltalix.Nonogram.Plugins;
using UnityEngine;

namespace Peltalix.Nonogram.Plugins.Android
{
	public class GalleryAndroidHandler : IGalleryHandler
	{
		private GameObject _callbackGameObject;

		public event Action<Texture2D> OnImageLoaded;
		public event Action<string> OnError;


		public GalleryAndroidHandler()
		{
            // The name must match the target passed to setCallbackTarget in OpenGallery.
            _callbackGameObject = new GameObject("GalleryHandlerCallback");
            var callbackComponent = _callbackGameObject.AddComponent<GalleryHandlerCallback>();
            callbackComponent.Init(this);
            UnityEngine.Object.DontDestroyOnLoad(_callbackGameObject);
		}

		public void OpenGallery()
		{
			// A missing Java class or a failing static call lands in the catch and becomes an
			// OnError call instead of escaping.
			try
			{
				// Get the GalleryPlugin Java class
				using (AndroidJavaClass galleryPlugin = new AndroidJavaClass("com.nonogram.galleryplugin.GalleryPlugin"))
				{
                    Debug.Log("GalleryHandler: Plugin class loaded successfully");
					// Set callback target BEFORE opening gallery
					// This is important so the callback knows where to send the result
					galleryPlugin.CallStatic("setCallbackTarget", "GalleryHandlerCallback");
					// Call the openGallery method
					Debug.Log("OpenGallery called");
					galleryPlugin.CallStatic("openGallery");
				}
			}
			catch (Exception ex)
			{
				Debug.LogError($"Error opening gallery: {ex.Message}");
				OnError?.Invoke($"Error opening gallery: {ex.Message}");
			}
		}

		/// <summary>
		/// Public because GalleryHandlerCallback calls it with the path the Java side sends; a
		/// missing file or unreadable path ends in OnError.
		/// </summary>
		public void ProcessSelectedImage(string imagePath)
		{
			try
			{
				// Read the image file and create a Texture2D
				byte[] fileData = File.ReadAllBytes(imagePath);
				Texture2D texture = new Texture2D(2, 2); // size will be adjusted when loading
				if (!texture.LoadImage(fileData))
				{
					throw new InvalidDataException("The file is not a PNG or JPEG image");
				}

				// Success - notify subscribers
				OnImageLoaded?.Invoke(texture);
			}
			catch (Exception ex)
			{
				Debug.LogError($"Error processing image: {ex.Message}");
				OnError?.Invoke($"Error processing image: {ex.Message}");
			}
		}

		/// <summary>
		/// Called by the callback when there's an error loading the image
		/// </summary>
		public void HandleImageError(string errorMessage)
		{
			Debug.LogError($"Gallery error: {errorMessage}");
			OnError?.Invoke(errorMessage);
		}
	}

	/// <summary>
	/// MonoBehaviour component that receives callbacks from Java
	/// Must be attached to a GameObject named "GalleryHandlerCallback"
	/// </summary>
	public class GalleryHandlerCallback : MonoBehaviour
	{
		private GalleryAndroidHandler _androidHandler;

		/// <summary>
		/// Keeps the name equal to the string given to setCallbackTarget.
		/// </summary>
		private void Awake()
		{
			// Ensure the GameObject is named correctly for SendMessage to work
			gameObject.name = "GalleryHandlerCallback";
		}

		public void Init(GalleryAndroidHandler androidHandler)
		{
			_androidHandler = androidHandler;
		}

		/// <summary>
		/// Called by Java via SendMessage when an image is selected
		/// </summary>
		public void OnImageSelected(string imagePath)
		{
			// Throws if Init was never called, since _androidHandler is still null.
			_androidHandler.ProcessSelectedImage(imagePath);
		}

		/// <summary>
		/// Called by Java via SendMessage when an error occurs
		/// </summary>
		public void OnImageError(string errorMessage)
		{
			_androidHandler.HandleImageError(errorMessage);
		}
	
		public void LogFromJava(string message)
		{
			Debug.Log($"LogFromJava: {message}");
		}
	}
}
