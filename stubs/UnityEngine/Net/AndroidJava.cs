// Stand-in for the engine's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJNI): there is no Java here, so a call answers with defaults unless the Java class has a stand-in (a class of namespace JavaSide in the Sdk assembly, named by the Java class's simple name), which takes the call.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Constructors do nothing; Call/CallStatic/GetStatic return default(T) (null for other reference types), a Java object as a blank one whose calls answer the same way; on a class or object with a stand-in, Call/CallStatic run its method of that name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The Java side's stand-in: its object, or for a class its type; null where there is none.</summary>
        private protected object m_javaSide;

        public AndroidJavaObject(string className, params object[] args) { }

        static T Answer<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") { m_javaSide = value } : value is T t ? t : default;

        /// <summary>A static call (CallStatic, or any call on a class) runs a static method of the stand-in's type, as Java runs one of the object's class.</summary>
        object Send(string methodName, object[] args, bool isStatic)
        {
            if (m_javaSide == null)
                return null;
            Type type = m_javaSide as Type ?? m_javaSide.GetType();
            isStatic |= m_javaSide is Type;
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance));
            return method?.Invoke(isStatic ? null : m_javaSide, args);
        }

        public void Call(string methodName, params object[] args) => Send(methodName, args, false);
        public T Call<T>(string methodName, params object[] args) => Answer<T>(Send(methodName, args, false));
        public void CallStatic(string methodName, params object[] args) => Send(methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(Send(methodName, args, true));
        public T GetStatic<T>(string fieldName) => Answer<T>(null);
        public IntPtr GetRawObject() => IntPtr.Zero;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            m_javaSide = Type.GetType("JavaSide." + className.Substring(className.LastIndexOf('.') + 1) + ", Sdk");
        }
    }

    /// <summary>A C# object a Java interface calls into: a Java stand-in calls its methods by name through Invoke, public or not, as the engine's bridge finds them.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, args);
            return null;
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
