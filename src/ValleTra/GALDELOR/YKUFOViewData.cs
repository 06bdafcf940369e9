/*
 * Plain data holder: show flag true, room id zero, 360 flag false.
 */
using UnityEngine;

namespace ValleTra.GALDELOR
{
    public class YKUFOViewData
    {
        //toggle的状态
        public bool mNeedToShow = true;
        public ulong mRoomId = 0;
        public bool mIs360Video = false;
    }
}
