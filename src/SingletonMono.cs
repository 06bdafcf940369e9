using UnityEngine;

/// <summary>
/// One component of type T: the first one awakened, or one made on a new object on first use.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
{
    private static T mIns;

    public static T Ins
    {
        get
        {
            if (mIns == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                mIns = go.AddComponent<T>();
            }
            return mIns;
        }
    }

    protected virtual void Awake()
    {
        if (mIns == null)
        {
            mIns = (T)this;
        }
    }

    public virtual void Init()
    {
    }
}
