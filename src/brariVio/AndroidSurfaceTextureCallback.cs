/*
 * Receives frame-available notifications from a Java surface texture wrapper through an
 * AndroidJavaProxy and forwards each one to a C# action, but only while enabled. The flag starts
 * false, so the owner must set IsEnabled to true before any frame reaches the action.
 */
using UnityEngine;

namespace brariVio
{
    internal class AndroidSurfaceTextureCallback : AndroidJavaProxy
    {
        public AndroidSurfaceTextureCallback(System.Action onFrameAvailable)
            : base("com.dordator.vr.service.player.SurfaceTextureWrapperCallback")
        {
            mOnFrameAvailable = onFrameAvailable;
        }

        public bool IsEnabled
        {
            set
            {
                mIsEnabled = value;
            }
        }

        public void onFrameAvailable()
        {
            if (mIsEnabled) // only call onFrameAvailable when enabled
            {
                if (mOnFrameAvailable != null)
                {
                    mOnFrameAvailable();
                }
            }
        }

        public bool isEnabled()
        {
            return mIsEnabled;
        }

        private System.Action mOnFrameAvailable = null;
        private bool mIsEnabled = false;
    }
}
