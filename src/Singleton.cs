/// <summary>
/// 单例基类
/// </summary>
/// <typeparam name="T">继承该类的子类</typeparam>
public class Singleton<T> where T : new()
{
    /// <summary>
    /// 单例
    /// </summary>
    static T instance = default(T);
    private static object mLockInstance = new object();
    /// <summary>
    /// 实例对象
    /// </summary>
    public static T Ins
    {
        get
        {
            // The outer check skips the lock once the instance exists; the inner one stops two
            // waiting threads from both constructing T.
            if (instance == null)
            {
                lock (mLockInstance)
                {
                    //防止在阻塞时，instance已经被实例化
                    if (instance == null)
                    {
                        instance = new T();
                    }
                }

            }
            return instance;
        }
    }

    public static void clearInstance()
    {
        // After clearing, the next Ins access builds a fresh T.
        instance = default(T);
    }

    public static bool isInstance()
    {
        // Reports whether an instance exists without creating one.
        return !(instance == null);
    }

}
