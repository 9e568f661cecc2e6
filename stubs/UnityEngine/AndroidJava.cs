// Stand-in for the Unity engine: the Android Java bridge. Application.platform is never Android
// here, so the game never reaches it; making one says so.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject " + className + ": there is no Java VM off Android.");
        }

        public void Call(string methodName, params object[] args)
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }
}
