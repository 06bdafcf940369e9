/*
 * Generic MonoBehaviour base that stores one reference-type parameter and an initialized flag.
 * Initialize sets both and Uninitialize resets them; an override that skips the base call leaves
 * IsInitialized unchanged.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    /// <summary>
    /// The class constraint lets Uninitialize assign null to param.
    /// </summary>
    public class CommonPrefab<T> : MonoBehaviour where T : class
    {
        protected T param;

        protected bool mIsInitialized = false;

        public virtual void Initialize(T param)
        {
            this.param = param;
            mIsInitialized = true;
        }

        public virtual void Uninitialize()
        {
            param = null;
            mIsInitialized = false;
        }

        public bool IsInitialized
        {
            get { return mIsInitialized; }
        }
    }
}
