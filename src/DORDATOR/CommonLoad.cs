/*
 * Value type that pairs a loaded flag with an integer return code, defaulting to false and 0.
 */
using UnityEngine;
using IVG;
using IVG.Protocol;
using HVRCORE;

namespace DORDATOR
{
    namespace LanlaRio
    {
        public struct CommonLoad
        {
            public bool is_Load;
            public int ret;
        }
    }
}
