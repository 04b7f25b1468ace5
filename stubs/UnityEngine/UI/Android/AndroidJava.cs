// Stand-in for Unity's AndroidJavaClass: only the gallery plugin class is served (by GalleryPlugin); any other
// class throws as a missing Java class would.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className)
        {
            if (className != GalleryPlugin.ClassName)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            GalleryPlugin.CallStatic(methodName, args);
        }

        public void Dispose()
        {
        }
    }
}
