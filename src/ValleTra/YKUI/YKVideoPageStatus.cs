/*
 * Holds four UI flags for the video page's UFO panel, all false at the start; ResetStatus clears
 * three of them and leaves mUFOCreated as it was.
 */
using UnityEngine;
using ValleTra.YKUI;
using ValleTra.VideoModule;

namespace ValleTra.YKUI
{ 
    public class YKVideoPageStatus
    {
        public bool mExpandUFOPanel = false;
        public bool mUFOLogin = false;
        public bool mUFOCreated = false;
        public bool mHoverUFO = false;
        public YKVideoPageStatus()
        {
        }

        public void ResetStatus()
        {
            mExpandUFOPanel = false;
            mUFOLogin = false;
            mHoverUFO = false;
        }
         
    }
}
