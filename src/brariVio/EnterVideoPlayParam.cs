/*
 * Holds how video playback is being entered and an optional forced sub-manager type. Both start as
 * unset values (None and Invalid) until a caller assigns them.
 */
using System.Runtime.CompilerServices;
using ValleTra;
using UnityEngine;
using Debug = UnityEngine.Debug;
namespace brariVio
{
    public class EnterVideoPlayParam
    {
        private EnterVideoPlayType mEnterVideoType;
        /// <summary>
        /// Invalid is the default here, and the constructor sets it again along with None for the
        /// entry type.
        /// </summary>
        private SubVideoManagerType mVideoForceManagerType = SubVideoManagerType.Invalid;

        public EnterVideoPlayParam()
        {
            mEnterVideoType = EnterVideoPlayType.None;
            mVideoForceManagerType = SubVideoManagerType.Invalid;
        }

        public EnterVideoPlayType EnterVideoType
        {
            get { return mEnterVideoType; }
            set { mEnterVideoType = value; }
        }

        public SubVideoManagerType EnterVideoForceManagerType
        {
            get { return mVideoForceManagerType; }
            set { mVideoForceManagerType = value; }
        }
    }
}
