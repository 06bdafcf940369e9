/*
 * Story-line page that adds nothing to the base show behaviour, plus a holder class carrying a
 * single Quaternion.
 */
using UnityEngine;
using ValleTra.YKUI;
using UnityEngine.Video;

namespace ValleTra.YKUI
{
    public class YKStoryLine1Page:YKBasePage
    {
        public YKStoryLine1Page() :base()
        {
        }
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
        }
    }
    public class YKStoryLinePageInfo{
        public Quaternion quaternion;
    }
}
