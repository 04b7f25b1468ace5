// Stand-in for the device gallery plugin (Java class com.nonogram.galleryplugin.GalleryPlugin): the "picked"
// image is the file in env GALLERY_IMAGE. The answer is sent by name to the callback object on the next frame.
using System.IO;
using System.Threading;

namespace UnityEngine
{
    internal static class GalleryPlugin
    {
        internal const string ClassName = "com.nonogram.galleryplugin.GalleryPlugin";

        private static string _callbackTarget;

        internal static void CallStatic(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "setCallbackTarget":
                    _callbackTarget = (string)args[0];
                    break;
                case "openGallery":
                    OpenGallery();
                    break;
                default:
                    throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + methodName + " in " + ClassName);
            }
        }

        private static void OpenGallery()
        {
            string target = _callbackTarget;
            string path = System.Environment.GetEnvironmentVariable("GALLERY_IMAGE");
            bool picked = !string.IsNullOrEmpty(path) && File.Exists(path);
            SynchronizationContext.Current.Post(_ =>
            {
                GameObject receiver = GameObject.Find(target);

                if (receiver == null)
                {
                    Debug.LogError("GalleryPlugin: no callback object named " + target);
                }
                else if (picked)
                {
                    receiver.SendMessage("OnImageSelected", path);
                }
                else
                {
                    receiver.SendMessage("OnImageError", "No image selected");
                }
            }, null);
        }
    }
}
