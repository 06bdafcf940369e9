/*
 * Story-line page that opens StoryLine2View after the base show logic; the first show adds that
 * view to the page's cached views.
 */
using UnityEngine;
using ValleTra.YKUI;
using UnityEngine.Video;

namespace ValleTra.YKUI
{
    public class YKStoryLine2Page:YKBasePage
    {
        public YKStoryLine2Page() :base()
        {
        }
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            OpenView(YKViewType.StoryLine2View, data);
        }
    }
}
