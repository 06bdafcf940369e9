/*
 * Turns scroll, swipe and arrow-click input from list views and VR swipes into statistics records.
 * Each record goes through the statistic manager's OnRseatClick with the current page, a block
 * name from the caller, a direction label and an empty extra value. The page is read from
 * RPAGE.Current_RPAGE when each event fires, so one registration reports whichever page is current
 * at that moment.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine.UI;
using VRStandardAssets.Utils;



public class StatisticUtil{
    /// <summary>
    /// This assigns the scroll-end and swiping handlers rather than adding to them, so it replaces
    /// any handler already on those events, and a second call for the same view replaces the first.
    /// Only the second delegate argument is read: true records "pageUp" and false records
    /// "pageDown"; the first argument is ignored.
    /// </summary>
    public static void OnRegisterUpDownStatistic (YKControl_ScrollView scrollView, string block)
    {
        scrollView.onScrollEndEvent = delegate(bool b, bool down)
        {
            if (down) {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageUp", string.Empty);
            } else {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageDown", string.Empty);
            }
        };
        scrollView.onSwiperingEvent = delegate(bool b, bool down)
        {
            if (down) {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageUp", string.Empty);
            } else {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageDown", string.Empty);
            }
        };
    }

    /// <summary>
    /// Uses the same mapping as the YKControl_ScrollView overload but hooks the drag-end event of
    /// the looping list, and it also overwrites both events.
    /// </summary>
    public static void OnRegisterUpDownStatistic (LoopVerticalScrollRect scrollView, string block)
    {
        scrollView.onScrolDragEndEvent = delegate(bool b, bool down)
        {
            if (down) {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageUp", string.Empty);
            } else {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageDown", string.Empty);
            }
        };
        scrollView.onSwiperingEvent = delegate(bool b, bool down)
        {
            if (down) {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageUp", string.Empty);
            } else {
                YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageDown", string.Empty);
            }
        };
    }

    /// <summary>
    /// Only LEFT and RIGHT record anything; any other direction returns without a call.
    /// </summary>
    public static void OnLeftRightStatistic (VRInput.SwipeDirection dir, string block)
    {
        if (dir == VRInput.SwipeDirection.LEFT) {
            YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageLeft", string.Empty);
        } else if (dir == VRInput.SwipeDirection.RIGHT) {
            YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, "pageRight", string.Empty);
        } 
    }
    /// <summary>
    /// Click labels carry a "_click" suffix, so they stay separate from swipe records for the same
    /// block.
    /// </summary>
    public static void OnLeftRightClickStatistic (bool isLeft, string block)
    {
        YKStatisticMgr.GetInstance ().GetStatisticBase ().OnRseatClick (GetStatisticCurrentPlayVideoType, block, isLeft ? "pageLeft_click" : "pageRight_click", string.Empty);
    }
    public void OnScroll(bool toRight, bool toDown) {

        if (toDown) {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(GetStatisticCurrentPlayVideoType, 
                "rec_suggest", 
                "pageUp", 
                string.Empty);
        } else {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(GetStatisticCurrentPlayVideoType, 
                "rec_suggest", 
                "pageDown", 
                string.Empty);
        }
    }

    /// <summary>
    /// This is expression-bodied, so it is read again on each access instead of being captured when
    /// a handler is registered.
    /// </summary>
    public static string GetStatisticCurrentPlayVideoType => RPAGE.Current_RPAGE;
}
