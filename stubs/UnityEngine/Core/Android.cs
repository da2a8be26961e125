// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): off Android every use throws, as in Unity.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NotAndroid(); }
        internal AndroidJavaObject() { throw NotAndroid(); }
        internal static Exception NotAndroid() => new UnityException("AndroidJavaObject is only available on Android");
        public void Call(string methodName, params object[] args) => throw NotAndroid();
        public T Call<T>(string methodName, params object[] args) => throw NotAndroid();
        public void CallStatic(string methodName, params object[] args) => throw NotAndroid();
        public T CallStatic<T>(string methodName, params object[] args) => throw NotAndroid();
        public T Get<T>(string fieldName) => throw NotAndroid();
        public T GetStatic<T>(string fieldName) => throw NotAndroid();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base() { }
    }
}
