/*
 * Lays out one chat barrage item. SetContent builds the text as a user identity, shortened with a
 * suffix when it is too wide for the space left, followed by the message. When the charm
 * conversion yields a value, a level prefix goes on the identity and the level label is shown.
 * AdaptView then waits a frame, rebuilds layout, and picks the background sprite, item height and
 * text offset from the measured text height. Its optional callback runs last, after the item has
 * its final size.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValleTra.YKUI;

namespace ValleTra.Lanlario
{
    public class LanlarioChatItemOneView : MonoBehaviour
    {
        public RichText mBarrageContent;
        public RichText mCharmLevelNum;
        public Image chatBackground;
        public RectTransform mBarrageRectTransform;
        public RectTransform mTransform;
        public Sprite singleSprite;
        public Sprite manySprite;

        /// <summary>
        /// Measured in SetContent with the same text component, so it is in the same units as the
        /// identity width. It stays zero until SetContent runs.
        /// </summary>
        private int suffixWidth = 0;//省略字符的宽度
        [SerializeField]
        private int nWidth = 0;
        [SerializeField]
        private string suffix = "...";
        [SerializeField]
        private int maxLine = 2;
        [SerializeField]
        private int maxWidth = 243;
        /// <summary>
        /// Width subtracted from maxWidth when the charm label is shown. With the defaults the
        /// identity gets 243 - 25 = 218 units.
        /// </summary>
        [SerializeField]
        private int width = 25;
        /// <summary>
        /// Appended after an identity that fits, just before the separating space.
        /// </summary>
        [SerializeField]
        private string inputString = string.Empty;
        public void AdaptView(System.Action<object> adaptAction = null,object param = null)
        {
            StartCoroutine(AdaptSize(adaptAction,param));
        }
        IEnumerator AdaptSize(System.Action<object>adaptAction,object param)
        {
            // Waits one frame so the rebuild and measurement see the text assigned in SetContent.
            yield return null;
            // The outer item is rebuilt before the text rect, so rect.height is read from current
            // layout.
            LayoutRebuilder.ForceRebuildLayoutImmediate(mTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(mBarrageRectTransform);
            // Three height buckets: under 27 gives the single sprite and height 46; 27 up to under
            // 55 gives height 80; 55 or more gives 114. For example, a text rect 40 high gets
            // manySprite and height 80. The width is left unchanged.
            if (mBarrageRectTransform.rect.height < 27)
            {
                chatBackground.sprite = singleSprite;
                mTransform.sizeDelta = new Vector2(mTransform.rect.width, 46);
                mBarrageRectTransform.localPosition = new Vector3(mBarrageRectTransform.localPosition.x, -12.99998f, mBarrageRectTransform.localPosition.z);
            }
            else if (mBarrageRectTransform.rect.height < 55)
            {
                chatBackground.sprite = manySprite;
                mTransform.sizeDelta = new Vector2(mTransform.rect.width, 80);
                mBarrageRectTransform.localPosition = new Vector3(mBarrageRectTransform.localPosition.x, -14.52f, mBarrageRectTransform.localPosition.z);
            }
            else
            {
                chatBackground.sprite = manySprite;
                mTransform.sizeDelta = new Vector2(mTransform.rect.width, 114);
                mBarrageRectTransform.localPosition = new Vector3(mBarrageRectTransform.localPosition.x, -19f, mBarrageRectTransform.localPosition.z);
            }
            // LanlarioBarrageCtrl passes AdaptCall here to start moving the item only once its
            // height is final.
            if(adaptAction!=null)
                adaptAction(param);
        }
        public void SetContent(BarrageMsg barrageMsg)
        {
            suffixWidth = StringUtil.CalculateLengthOfText(suffix, mBarrageContent);
            mBarrageContent.MaxLine = maxLine;
            int level = 0;
            // level is filled through ref. An empty result means no charm label and no level
            // prefix.
            string value = LanlarioHelper.CharmConversion(barrageMsg.charm_level, ref level);
            if (!StringUtil.IsEmpty(value))
            {
                // Integer division groups levels by 20. Level 45 gives 45 / 20 + 1 = 3 and the
                // prefix "[03]", while levels 0 to 19 give "[01]". The prefix counts toward the
                // truncation width.
                string charmId = "[0"+(level / 20+1)+"]" + barrageMsg.user_identify ;
                // Only the identity is truncated; the message is appended in full.
                mBarrageContent.text = StripLengthWithSuffix(charmId, maxWidth - width, mBarrageContent, suffix) + barrageMsg.barrageMessage;
                mCharmLevelNum.gameObject.SetActive(true);
                mCharmLevelNum.text = value;
            }
            else
            {
                string charmId =  barrageMsg.user_identify;
                mBarrageContent.text = StripLengthWithSuffix(charmId, maxWidth - nWidth, mBarrageContent, suffix) + barrageMsg.barrageMessage;
                mCharmLevelNum.gameObject.SetActive(false);
            }
        }
        private string StripLengthWithSuffix(string input, int maxWidth,Text text,string suffix)
        {
            // Null or empty input is returned as is, with no suffix and no space.
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            int length = StringUtil.CalculateLengthOfText(input, text);
            if (length > maxWidth)
            {
                // Strips to maxWidth minus suffixWidth before adding the suffix, so the result
                // stays within maxWidth. For example, 218 - 12 strips the identity to 206 units.
                return StringUtil.StripLength(input, maxWidth - suffixWidth,text) + suffix;
            }
            // An identity that fits keeps its full text plus inputString and a space before the
            // message. The maxWidth parameter hides the field of the same name.
            return input + inputString + " ";
        }
    }
}
