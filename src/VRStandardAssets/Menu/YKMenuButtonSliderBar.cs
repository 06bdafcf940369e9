/*
 * A menu button variant whose selected, out and over handlers do nothing while disabled. Otherwise
 * each one calls its stored callback with the matching stored parameter, and hovering also plays
 * the over sound.
 */
using UnityEngine;
namespace VRStandardAssets.Menu {
    public class YKMenuButtonSliderBar : MenuButton {
        protected override void HandleSelected() {
            if (!Enabled) {
                return;
            }
            if (mOnHandleSelected != null) {
                mOnHandleSelected(mHandleSelectedParam);
            }
        }
        override public void HandleOut() {
            if (!Enabled) {
                return;
            }
            if (mOnHandleOut != null) {
                mOnHandleOut(mHandleOutParam);
            }
        }
        override public void HandleOver() {
            if (!Enabled) {
                return;
            }
            if (mOnHandleOver != null) {
                mOnHandleOver(mHandleOverParam);
            }
            // The sound plays only after the enabled check and the callback, so a disabled bar
            // stays silent on hover.
            AudioManager.Instance().PlayOnOver();
        }
    }
}
