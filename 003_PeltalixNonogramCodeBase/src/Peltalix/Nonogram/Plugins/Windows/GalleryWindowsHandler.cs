/*
 * Implements the gallery handler contract for Windows without a picker: OpenGallery only logs a
 * warning and raises OnError, and no public member raises OnImageLoaded.
 */
using System;
using Peltalix.Nonogram.Plugins.Peltalix.Nonogram.Plugins;
using UnityEngine;

namespace Peltalix.Nonogram.Plugins.Windows
{
	public class GalleryWindowsHandler : IGalleryHandler
	{
		private WindowsFileDialog _windowsFileDialog;

		public event Action<Texture2D> OnImageLoaded;
		public event Action<string> OnError;



		public GalleryWindowsHandler()
		{
		
		}

		public void OpenGallery()
		{
			UnityEngine.Debug.LogWarning("Windows gallery access not supported on this platform");
			OnError?.Invoke("Windows gallery access not supported on this platform");
		
		}

		private void ProcessSelectedImage(string imagePath)
		{
			try
			{
				// Read the image file and create a Texture2D
				byte[] fileData = System.IO.File.ReadAllBytes(imagePath);
				Texture2D texture = new Texture2D(2, 2); // size will be adjusted when loading
				texture.LoadImage(fileData);

				// Success - notify subscribers
				OnImageLoaded?.Invoke(texture);
			}
			catch (Exception ex)
			{
				Debug.LogError($"Error processing image: {ex.Message}");
				// Exceptions from reading the file or building the texture reach subscribers as a
				// prefixed message instead of propagating.
				OnError?.Invoke($"Error processing image: {ex.Message}");
			}
		}
	}
}
