// Stand-in for UnityEngine.AndroidJavaObject (the Unity engine is not here): there is no Java machine on this desktop
// player, so every call into Java fails as it does outside Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Get<T>(string fieldName) => throw NoJava(fieldName);
        public T Call<T>(string methodName, params object[] args) => throw NoJava(methodName);
        public T GetStatic<T>(string fieldName) => throw NoJava(fieldName);
        public T CallStatic<T>(string methodName, params object[] args) => throw NoJava(methodName);
        public void CallStatic(string methodName, params object[] args) => throw NoJava(methodName);

        Exception NoJava(string member) => new Exception("Java is only on Android: " + className + "." + member);

        public void Dispose() { }
    }
}
