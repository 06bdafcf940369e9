/*
 * Represents one stream-choice button whose ItemIndex is -1 while pooled and the list position
 * while in use. PutToUse shows the item, sets its label and index, and styles the VIP corner from
 * the stream data. ResetStreamItem hides the item and returns it to the -1 state.
 */
using brariVio;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class YKStreamItem : YK_BtnConsoleWidget
    {
        public GameObject VipConner;
        public GameObject DownloadConner;

        private int mItemIndex = -1;
        public override bool ToggleButtonBg { get { return false; } }

        public int ItemIndex
        {
            get { return mItemIndex; }
            set { mItemIndex = value; }
        }

        public void ResetStreamItem()
        {
            gameObject.SetActive(false);
            ItemIndex = -1;
        }

        public void PutToUse(VideoStreamData vs, string strName, int index)
        {
            gameObject.SetActive(true);
            DownloadConner.SetActiveBetter(false);
            m_btnText.text = strName;
            mItemIndex = index;
            // The VIP corner is optional: Unity's null check skips all VIP styling, including the
            // text colour, when no corner is assigned.
            if (VipConner)
            {
                VipConner.SetActiveBetter(vs.mIsVip);
                ViewUtil.SetVipConner(vs.mAppStreamCtrlType, VipConner.GetComponent<Image>());
                ViewUtil.SetVipStreamTextColor(vs.mAppStreamCtrlType, m_btnText);
            }
        }

        public bool IsFPS(VideoStreamData vs)
        {
            // Uses a case-sensitive ordinal match on the show name, so "60FPS" matches but "60fps"
            // does not.
            return vs.mShowName.Contains("FPS");
        }
    }

}
