/*
 * Wraps Unity's AndroidJavaClass and AndroidJavaObject calls so each can run from any thread and
 * reports failure instead of throwing. When Entry.IsMainThread is false, every method attaches the
 * current thread to the JVM and detaches it in a finally block, so attach and detach pair up even
 * when the call fails. Only AndroidJavaException is caught and logged, and the call then yields
 * null or false. ConnectToActivity looks up UnityPlayer.currentActivity once and keeps it in a
 * static field for later calls.
 */
using UnityEngine;

namespace ValleTra{
    //Just for android
	public class JNICallUtili
	{
        private const string _logTag = "JNICallUtili";
        /// <summary>
        /// Shared by every caller and never disposed here. It is set back to null when the lookup
        /// throws, so the next ConnectToActivity tries again.
        /// </summary>
        protected static AndroidJavaObject androidActivity = null;

        /// <summary>
        /// Once the activity is known, it is returned without a new JNI lookup. A null result means
        /// the lookup failed and was logged.
        /// </summary>
        public static AndroidJavaObject ConnectToActivity()
        {
            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                if (androidActivity == null)
                {
                    using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        androidActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                    }
                }
            }
            catch (AndroidJavaException ex)
            {
                androidActivity = null;
                DordatorLog.LogError(_logTag, "ConnectToActivity:" + ex, false);
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }

            return androidActivity;
        }

        /// <summary>
        /// The returned class is not disposed here, so disposing it is left to the caller. Null
        /// means the class could not be loaded, and the error was logged.
        /// </summary>
        public static AndroidJavaClass GetClass(string className)
        {
            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                AndroidJavaClass mc = new AndroidJavaClass(className);
                return mc;
            }
            catch (AndroidJavaException ex)
            {
                DordatorLog.LogError(_logTag, "GetClass:" + ex, false);
                return null;
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }
        }

        /// <summary>
        /// args are passed to the Java constructor as given. Null means construction threw and was
        /// logged.
        /// </summary>
        public static AndroidJavaObject Create(string className, params object[] args)
        {
            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                AndroidJavaObject instance = new AndroidJavaObject(className, args);
                return instance;
            }
            catch (AndroidJavaException ex)
            {
                DordatorLog.LogError(_logTag, "Create:" + ex, false);
                return null;
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }
        }

        /// <summary>
        /// Calls a static Java method on jo's class and discards any return value. Returns false,
        /// with a log entry, when jo is null or the call throws. The null check comes before the
        /// attach, so that path needs no detach.
        /// </summary>
        public static bool CallStaticMethod(AndroidJavaObject jo, string name, params object[] args)
        {
            if (jo == null)
            {
                DordatorLog.LogError(_logTag, string.Format("CallStaticMethod[{0}],AndroidJavaObject=null", name), false);
                return false;
            }

            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                DordatorLog.LogInfo(_logTag, string.Format("CallStaticMethod[{0}]", name));
                jo.CallStatic(name, args);
                return true;
            }
            catch (AndroidJavaException ex)
            {
                DordatorLog.LogError(_logTag, string.Format("CallStaticMethod[{0}],exception={1}", name, ex), false);
                return false;
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }
        }

        /// <summary>
        /// Same contract as CallStaticMethod, but calls an instance method on jo itself.
        /// </summary>
        public static bool CallObjectMethod(AndroidJavaObject jo, string name, params object[] args)
        {
            if (jo == null)
            {
                DordatorLog.LogError(_logTag, string.Format("CallObjectMethod[{0}],AndroidJavaObject=null", name),false);
                return false;
            }

            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                DordatorLog.LogInfo(_logTag, string.Format("CallObjectMethod[{0}]", name));
                jo.Call(name, args);
                return true;
            }
            catch (AndroidJavaException ex)
            {
                DordatorLog.LogError(_logTag, string.Format("CallObjectMethod[{0}],exception={1}", name, ex),false);
                return false;
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }
        }

        /// <summary>
        /// result is written only when the call succeeds, so on false it keeps whatever the caller
        /// put in it. The return value, not result, tells whether the call worked.
        /// </summary>
        public static bool CallStaticMethod<T>(ref T result, AndroidJavaObject jo, string name, params object[] args)
        {
            if (jo == null)
            {
                DordatorLog.LogError(_logTag, string.Format("CallStaticMethod<T>[{0}],AndroidJavaObject=null", name), false);
                return false;
            }

            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                DordatorLog.LogInfo(_logTag, string.Format("CallStaticMethod<T>[{0}]", name));
                result = jo.CallStatic<T>(name, args);
                return true;
            }
            catch (AndroidJavaException ex)
            {
                DordatorLog.LogError(_logTag, string.Format("CallStaticMethod<T>[{0}],exception={1}", name, ex), false);
                return false;
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }
        }

        /// <summary>
        /// Instance-method counterpart of CallStaticMethod&lt;T&gt;, with the same rule for result.
        /// </summary>
        public static bool CallObjectMethod<T>(ref T result, AndroidJavaObject jo, string name, params object[] args)
        {
            if (jo == null)
            {
                DordatorLog.LogError(_logTag, string.Format("CallObjectMethod<T>[{0}],AndroidJavaObject=null", name), false);
                return false;
            }

            if (!Entry.IsMainThread())
            {
                AndroidJNI.AttachCurrentThread();
            }

            try
            {
                DordatorLog.LogInfo(_logTag, string.Format("CallObjectMethod<T>[{0}]", name));
                result = jo.Call<T>(name, args);
                return true;
            }
            catch (AndroidJavaException ex)
            {
                DordatorLog.LogError(_logTag, string.Format("CallObjectMethod<T>[{0}],exception={1}", name, ex), false);
                return false;
            }
            finally
            {
                if (!Entry.IsMainThread())
                {
                    AndroidJNI.DetachCurrentThread();
                }
            }
        }
	}
}
