/*
 * Holds the gift list and the short gift banner. GiftItemDate carries one gift and its click and
 * hover callbacks into YKGiftItem through the data source. YKGiftItem draws the gift, loads its
 * image by token, selects itself when it is at index 0, and sends a GiftOverTran on hover.
 * YK_GiftMessageItem fills in a sender and gift, loads the gift icon and, once it arrives, plays a
 * frame-counted pop, hold and fade, then hides itself. Both classes count image references and
 * release the old texture by name before using a new one, or when they are disabled or stopped.
 */
using System;
using System.Collections;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using YKLoopScrollRectFrameWork;

namespace ValleTra.YKUI
{
    /// <summary> 礼物弹幕数据 </summary>
    public class GiftItemDate
    {
        /// <summary>
        /// Called on hover in and out with the item's GiftOverTran.
        /// </summary>
        public Action<GiftOverTran> temoOverAction;
        public Action<YKIGiftData> ClickGift;

        public YKIGiftData yKIGiftData;

        public GiftItemDate(YKIGiftData yKIGiftData, Action<YKIGiftData> ClickGift, Action<GiftOverTran> temoOverAction)
        {
            this.yKIGiftData = yKIGiftData;
            this.temoOverAction = temoOverAction;
            this.ClickGift = ClickGift;
        }
    }

    /// <summary>
    /// List source of GiftItemDate entries for the gift loop scroll.
    /// </summary>
    public class GiftDateSource : YKGenericDataLitSource<GiftItemDate>
    {
        #region 生命周期
        public GiftDateSource()
            : base()
        {
        }
        #endregion
    }

    /// <summary>
    /// 主播在直播间内发送礼物播放特效后剩余飘屏显示
    /// </summary>
    public class YK_GiftMessageItem : MonoBehaviour
    {
        public GameObject backGameObject;

        public RawImage _GiftIcon;
        public Transform _GiftIconTransform;

        private string suffix = "...";
        private Transform mTransform;
        private Text _UserName;
        private Text _LevelNum;
        private Text _GiftMsgTxt;
        private GameObject _GiftNum;
        private Text _NumText;
        private Transform _NumTextTransform;
        private Text _XText;
        private Transform _XTextTransform;
        private CanvasGroup _CanvasGroup;
        private bool _IsMultipleHit;
        /// <summary>
        /// 文字“...”的宽度
        /// </summary>
        private int suffixWidth;
        private CanvasGroup _BackgroundCg;

        /// <summary>
        /// Kept so a new UpdateItem or StopPlayEffect can stop a running effect.
        /// </summary>
        private Coroutine playEffectCoroutine;
        /// <summary>
        /// 显示状态
        /// </summary>
        private bool isShow;

        private void Awake()
        {
            mTransform = this.transform;
            this._BackgroundCg = mTransform.GetComponent<CanvasGroup>();
            this._UserName = mTransform.Find("showDetailsGiftBeautyLive").GetComponent<Text>();
            this._LevelNum = mTransform.Find("showDetailsGiftBeautyLive/Levelnumber").GetComponent<Text>();
            this._GiftMsgTxt = mTransform.Find("showDetailsText").GetComponent<Text>();
            this._GiftNum = mTransform.Find("showDetailsGiftTextAnimation").gameObject;
            Transform trans = mTransform.Find("showDetailsGiftTextAnimation/showDetailsGiftTextAnimationNumber");
            this._NumText = trans.GetComponent<Text>();
            this._NumTextTransform = this._NumText.transform;
            this._XText = mTransform.Find("showDetailsGiftTextAnimation/showDetailsGiftTextAnimation").GetComponent<Text>();
            this._XTextTransform = this._XText.transform;
            this._CanvasGroup = _GiftNum.GetComponent<CanvasGroup>();

            // Measured once with the user name Text, so the trimming in StripLengthWithSuffix uses
            // the same font.
            this.suffixWidth = StringUtil.CalculateLengthOfText(this.suffix, this._UserName);
        }

        /// <summary>
        /// Returns input unchanged if it fits in maxWidth. Otherwise it trims to maxWidth minus the
        /// width of "..." and adds the "...", so the result stays within maxWidth.
        /// </summary>
        string StripLengthWithSuffix(string input, int maxWidth)
        {
            int length = StringUtil.CalculateLengthOfText(input, this._UserName);
            if (length > maxWidth)
            {
                return StringUtil.StripLength(input, maxWidth - this.suffixWidth, this._UserName) + this.suffix;
            }
            return input;
        }

        public bool IsShow
        {
            get
            {
                return isShow;
            }
        }

        /// <summary>
        /// is_Show sets the visible state. The second argument says whether the running effect
        /// should be kept: only when it is false is the effect stopped and the icon, ×-text and
        /// number scales reset to one. DoPlayEffect passes true because it is ending itself.
        /// </summary>
        private void InitView(bool is_Show, bool stopCoroutine = false)
        {
            isShow = is_Show;
            if (!stopCoroutine && playEffectCoroutine != null)
            {
                StopCoroutine(playEffectCoroutine);
                this._GiftIconTransform.localScale = Vector3.one;
                this._XTextTransform.localScale = Vector3.one;
                this._NumTextTransform.localScale = Vector3.one;
            }
            // Showing hides the icon and the count; LoadGiftIcon turns the icon on and
            // DoPlayEffect turns the count on.
            if (is_Show)
            {
                if (this.backGameObject != null)
                {
                    this.backGameObject.SetActive(true);
                }
                this._BackgroundCg.alpha = 1f;
                this._GiftNum.SetActive(false);
                this._GiftIcon.gameObject.SetActive(false);
            }
            else
            {
                this._BackgroundCg.alpha = 0f;
                if (this.backGameObject != null)
                {
                    this.backGameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows one gift message and starts the icon load; the effect starts only once the icon
        /// arrives.
        /// </summary>
        public void UpdateItem(GiftMessageData data)
        {
            int noKowLengthLevel = 0;
            // The converted badge and guard values are written back into data, so the caller's
            // object is changed.
            data.BadgeLevel = LanlarioHelper.BadgeConversion(data.BadgeLevel, ref noKowLengthLevel);
            data.GuardLevel = LanlarioHelper.GuardConversion(data.GuardLevel, ref noKowLengthLevel);
            string name = String.Format("{0}{1}{2}", data.BadgeLevel, data.GuardLevel, data.UserName);
            int charmLevel = 0;
            string charmValue = LanlarioHelper.CharmConversion(data.CharmLevel, ref charmLevel);
            if (!StringUtil.IsEmpty(charmValue))
            {
                // Adds a prefix from the charm level by integer division: level 45 gives 45 / 20 +
                // 1 = 3, so "[03]"; levels 0 to 19 give "[01]".
                name = "[0" + (charmLevel / 20 + 1).ToString() + "]" + name;
            }
            this._LevelNum.text = charmValue;
            this._IsMultipleHit = data.IsContinuous;
            // The full name with prefixes is limited to 240 width units.
            this._UserName.text = StripLengthWithSuffix(name, 240);
            this._GiftMsgTxt.text = String.Format("赠送了{0}个{1}", data.GiftNum, data.GiftName);
            this._NumText.text = data.TotalCount.ToString();
            this.InitView(true);
            this.LoadGiftIcon(data.GiftIcon);
        }

        /// <summary>
        /// Unlike YKGiftItem, the callback doesn't check its token, so the latest answer sets the
        /// icon.
        /// </summary>
        private void LoadGiftIcon(string url)
        {
            string PosterImageName = ImageUtils.GetImageUrlName(url);
            ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), PosterImageName, url, (uint token, ImageRef imageRef, PosterImageFlag flag, object o) =>
            {
                // Loading and None are in-progress states; only a finished load with an image goes
                // on.
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None)
                {
                    return;
                }

                if (imageRef == null)
                {
                    return;
                }

                this._GiftIcon.gameObject.SetActive(true);
                // Releases the old texture's reference before taking a new one.
                if (this._GiftIcon.texture != null)
                {
                    ImageMgrMono.Inst.UnRef(this._GiftIcon.texture.name);
                }
                this._GiftIcon.texture = imageRef.Ref();
                // The handle is stored so InitView can stop this run if the banner is reused.
                playEffectCoroutine = base.StartCoroutine(this.DoPlayEffect());
            }, null);
        }

        /// <summary>
        /// 执行礼物路过特效
        /// </summary>
        /// <returns>The play effect.</returns>
        private IEnumerator DoPlayEffect()
        {
            // Original scales of the ×-text and number, scaled by each frame and restored after
            // the pop. Every phase is counted in frames: each yield waits one frame.
            Vector3 xScale = this._XTextTransform.localScale;
            Vector3 numScale = this._NumTextTransform.localScale;

            if (this._IsMultipleHit)
            {
                this._GiftNum.SetActive(true);
            }

            Color color = this._GiftIcon.color;
            color.a = 0;
            this._GiftIcon.color = color;
            // Frames 0 to 12 grow the icon from 1/13 × 0.5 ≈ 0.04 to 0.5, with the icon fully
            // transparent.
            for (int i = 0; i < 13; i++)
            {
                float scale = (i + 1) / 13.0f * 0.5f;
                this._GiftIconTransform.localScale = new Vector3(scale, scale, 1.0f);
                if (this._IsMultipleHit)
                {
                    this._XTextTransform.localScale = new Vector3(scale * xScale.x, scale * xScale.y, xScale.z);
                    this._NumTextTransform.localScale = new Vector3(scale * numScale.x, scale * numScale.y, numScale.z);
                }
                yield return null;
            }

            // Frames 13 to 19: tempScale runs 1/7 to 1. Scale is clamped to at least 0.5, so it
            // holds 0.5 for three frames and then climbs to 1.0. Alpha follows tempScale, about
            // 0.14 up to 1.
            for (int i = 13; i < 20; i++)
            {
                float tempScale = (i - 12) / 7.0f;
                float scale = Mathf.Clamp(tempScale, 0.5f, 1.2f);
                this._GiftIconTransform.localScale = new Vector3(scale, scale, 1.0f);
                float alpha = Mathf.Clamp(tempScale, 0.0f, 1.0f);

                color.a = alpha;
                this._GiftIcon.color = color;
                if (this._IsMultipleHit)
                {
                    this._XTextTransform.localScale = new Vector3(scale * xScale.x, scale * xScale.y, xScale.z);
                    this._NumTextTransform.localScale = new Vector3(scale * numScale.x, scale * numScale.y, numScale.z);
                    this._CanvasGroup.alpha = alpha;
                }
                yield return null;
            }

            for (int i = 20; i < 24; i++)
            {
                float tempScale = (i - 19) / 4.0f;
                float scale = Mathf.Clamp(tempScale, 1.2f, 0.8f);
                this._GiftIconTransform.localScale = new Vector3(scale, scale, 1.0f);
                if (this._IsMultipleHit)
                {
                    this._XTextTransform.localScale = new Vector3(scale * xScale.x, scale * xScale.y, xScale.z);
                    this._NumTextTransform.localScale = new Vector3(scale * numScale.x, scale * numScale.y, numScale.z);
                }
                yield return null;
            }

            for (int i = 24; i < 26; i++)
            {
                // Frames 24 and 25 give tempScale 0.5 and 1.0, clamped to 0.8 and 1.0.
                float tempScale = (i - 23) / 2.0f;
                float scale = Mathf.Clamp(tempScale, 0.8f, 1.1f);
                this._GiftIconTransform.localScale = new Vector3(scale, scale, 1.0f);
                if (this._IsMultipleHit)
                {
                    this._XTextTransform.localScale = new Vector3(scale * xScale.x, scale * xScale.y, xScale.z);
                    this._NumTextTransform.localScale = new Vector3(scale * numScale.x, scale * numScale.y, numScale.z);
                }
                yield return null;
            }

            // The pop ends with the icon at one and the texts at their original scales.
            this._GiftIconTransform.localScale = Vector3.one;
            this._XTextTransform.localScale = xScale;
            this._NumTextTransform.localScale = numScale;


            // Holds the banner for 49 frames (26 to 74).
            for (int i = 26; i < 75; i++)
            {
                yield return null;
            }

            // Fades the background over 15 frames, from 1.0 down to 1 − 14/15 ≈ 0.07.
            for (int i = 75; i < 90; i++)
            {
                this._BackgroundCg.alpha = 1.0f - (i - 75) / 15.0f;
                yield return null;
            }

            // Hides the banner without stopping this coroutine, which ends here by itself.
            this.InitView(false, true);
        }

        /// <summary>
        /// Stops and hides the banner and releases its icon so the next load starts clean.
        /// </summary>
        public void StopPlayEffect()
        {
            InitView(false, false);

            if (this._GiftIcon != null && this._GiftIcon.texture != null)
            {
                ImageMgrMono.Inst.UnRef(this._GiftIcon.texture.name);
                this._GiftIcon.texture = null;
            }
        }
    }

    /// <summary>
    /// 礼物列表项
    /// </summary>
    public class YKGiftItem : YKLoopBaseItem
    {
        private GiftItemView itemView;
        public YKIGiftData yKIGiftData;
        public GiftIconTable giftIconTable;
        private GiftOverTran tempGiftOverTran;
        private RawImage icoRawImage;
        private RawImage giftRawImage;
        private Action<YKIGiftData> temoAction;
        private Action<GiftOverTran> temoOverAction;
        private bool is_Discount;
        /// <summary>
        /// Image url from the last RefreshUI, kept across refreshes.
        /// </summary>
        private string url = string.Empty;
        /// <summary>
        /// The token of the latest image request; answers with another token are ignored.
        /// </summary>
        private uint giftLoadToken;

        protected override void FindWidgets()
        {
            itemView = m_GameObject.GetComponent<GiftItemView>();
            icoRawImage = itemView.GiftItem_showGiftBgFocussedStar1.GetComponent<RawImage>();
            giftRawImage = itemView.GiftItem_showGiftBgFocussedGift1.GetComponent<RawImage>();
        }

        /// <summary>
        /// Non-GiftItemDate data leaves the previous gift and callbacks in place.
        /// </summary>
        public override void RefreshItemData(object data, int dataIndex, int dataCount)
        {
            base.RefreshItemData(data, dataIndex, dataCount);
            if (data is GiftItemDate)
            {
                GiftItemDate itemDate = (GiftItemDate)data;
                yKIGiftData = itemDate.yKIGiftData;
                temoAction = itemDate.ClickGift;
                temoOverAction = itemDate.temoOverAction;
                RefreshUI();
            }
            // The item at index 0 clicks itself whenever it is refreshed, so the first gift is
            // selected by default.
            if (dataIndex == 0)
            {
                OnClickItem(null);
            }
        }

        /// <summary>
        /// Hides the overlays, chooses the image url and badges by gift kind, asks for the image,
        /// and rebuilds the hover tooltip.
        /// </summary>
        private void RefreshUI()
        {
            ReSetUI();
            if (yKIGiftData == null)
            {
                return;
            }
            // Package gifts use entity_pic2 and get no badge; other gifts are cast to YKGiftData
            // and use pic_png.
            if (yKIGiftData.IsPackageGift())
            {
                YKPackageGiftData packageGiftData = (YKPackageGiftData)yKIGiftData;
                url = packageGiftData.packgeGiftData.entity_pic2;
            }
            else
            {
                YKGiftData giftData = (YKGiftData)yKIGiftData;
                url = giftData.giftData.pic_png;
                // is_weekstar == 1 shows the star badge.
                if (giftData.giftData.is_weekstar == 1)
                {
                    itemView.GiftItem_showGiftBgFocussedStar1.gameObject.SetActive(true);
                }
                // Exclusive gifts reuse the star image: sub_type 1 sets the guard icon and 2 the
                // noble icon; other sub_types change nothing.
                if (giftData.GetGiftType() == YKGiftType.Exclusive)
                {
                    if (giftIconTable != null)
                    {
                        if (giftData.giftData.sub_type == 1)
                        {
                            icoRawImage.texture = giftIconTable.GiftGuard;
                            itemView.GiftItem_showGiftBgFocussedStar1.gameObject.SetActive(true);
                        }
                        if (giftData.giftData.sub_type == 2)
                        {
                            icoRawImage.texture = giftIconTable.GiftNoble;
                            itemView.GiftItem_showGiftBgFocussedStar1.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        DordatorLog.LogInfo("UNITY", "giftIconTable为空");
                    }
                }
            }
            string imageName = ImageUtils.GetImageUrlName(url);
            // A new token for each call, so when the item is reused an older request's answer is
            // dropped by the token check.
            giftLoadToken = ImageMgrMono.Inst.GetToken();
            ImageMgrMono.Inst.PrepareTexture(giftLoadToken, imageName, url, (uint token, ImageRef imageRef, PosterImageFlag flag, object obj) =>
            {
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                {
                    return;
                }
                // Skips answers meant for an earlier gift that this reused item showed before.
                if (token != giftLoadToken)
                {
                    return;
                }
                Texture texture = imageRef.Ref();
                if (texture != null)
                {
                    itemView.GiftItem_showGiftBgFocussedGift1.gameObject.SetActive(true);
                    // Releases the texture shown so far before setting the new one.
                    if (giftRawImage.texture != null)
                    {
                        ImageMgrMono.Inst.UnRef(giftRawImage.texture.name);
                    }
                    giftRawImage.texture = texture;
                }
            }, null);
            // Built without waiting for the image; the tooltip needs only data and the icon table.
            tempGiftOverTran = RefreshShow();
        }

        /// <summary>
        /// The gift image stays hidden until a load succeeds.
        /// </summary>
        private void ReSetUI()
        {
            is_Discount = false;
            itemView.GiftItem_showGiftBgFocussedGift1.gameObject.SetActive(false);
            itemView.GiftItem_showGiftBgFocussedNoble1.gameObject.SetActive(false);
            itemView.GiftItem_showGiftBgFocussedStar1.gameObject.SetActive(false);
        }

        /// <summary>
        /// Nothing is sent if no tooltip was built or no hover callback was given.
        /// </summary>
        protected override void OnHover(object param)
        {
            if (tempGiftOverTran != null && temoOverAction != null)
            {
                tempGiftOverTran.Is_Show = true;
                // Sets the position on the shared tooltip instance before the callback reads it.
                tempGiftOverTran.SavePostion = m_Trans.position;
                temoOverAction.Invoke(tempGiftOverTran);
            }
        }

        /// <summary>
        /// Sends the same instance with Is_Show false, so the listener hides what it showed on
        /// hover.
        /// </summary>
        protected override void OnHoverOut(object param)
        {
            if (tempGiftOverTran != null && temoOverAction != null)
            {
                tempGiftOverTran.Is_Show = false;
                temoOverAction.Invoke(tempGiftOverTran);
            }
        }

        /// <summary>
        /// 生成悬停时显示的礼物信息
        /// </summary>
        private GiftOverTran RefreshShow()
        {
            // Package gifts show stock with the stock icon; priced gifts show the price with the
            // money icon. A gift of neither type keeps a null count and icon.
            string giftName = yKIGiftData.GetName();
            string giftNum = null;
            Texture icoImage = null;
            if (yKIGiftData is YKPackageGiftData)
            {
                YKPackageGiftData packageGiftData = (YKPackageGiftData)yKIGiftData;
                string totalNum = packageGiftData.packgeGiftData.total_num.ToString();
                // The stock text keeps at most its first three characters.
                if (totalNum.Length > 3)
                {
                    totalNum = totalNum.Substring(0, 3);
                }
                giftNum = string.Format("库存{0}", totalNum);
                if (giftIconTable != null)
                {
                    icoImage = giftIconTable.GiftStock;
                }
            }
            else if (yKIGiftData is YKGiftData)
            {
                YKGiftData giftData = (YKGiftData)yKIGiftData;
                // A discount price of about zero means no discount, so the normal price is shown.
                if (Mathf.Approximately(giftData.GetDiscountPrice(), 0f))
                {
                    giftNum = yKIGiftData.GetPrice().ToString();
                }
                else
                {
                    giftNum = giftData.GetDiscountPrice().ToString();
                }
                if (giftIconTable != null)
                {
                    icoImage = giftIconTable.GiftMoney;
                }
            }
            GiftOverTran giftOverTran = new GiftOverTran(giftName, giftNum, icoImage);
            return giftOverTran;
        }

        /// <summary>
        /// Tells the list which gift was clicked, then passes this item to GiftInitStart.SetClick.
        /// </summary>
        protected override void OnClickItem(object param)
        {
            if (temoAction != null)
            {
                temoAction.Invoke(yKIGiftData);
            }
            GiftInitStart.SetClick(this);
        }

        /// <summary>
        /// true sets the selected frame sprite and false the unselected one.
        /// </summary>
        public void OnClickImage(bool is_Enter)
        {
            if (itemView != null)
            {
                if (is_Enter)
                {
                    itemView.MyTransform.GetComponent<Image>().sprite = giftIconTable.GiftFrameSelect;
                }
                else
                {
                    itemView.MyTransform.GetComponent<Image>().sprite = giftIconTable.GiftFrameNoSelect;
                }
            }
        }

        /// <summary>
        /// Loads the gift image released in OnDisable again when the item is shown anew.
        /// </summary>
        private void OnEnable()
        {
            // Reloads the gift image only for an item that has data and whose texture OnDisable
            // released.
            if (yKIGiftData != null && giftRawImage != null && giftRawImage.texture == null)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// Releases the gift texture while hidden; OnEnable reloads it.
        /// </summary>
        private void OnDisable()
        {
            if (giftRawImage != null && giftRawImage.texture != null)
            {
                ImageMgrMono.Inst.UnRef(giftRawImage.texture.name);
                giftRawImage.texture = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases a texture still held, for example when the item is destroyed without being
            // disabled first.
            if (giftRawImage != null && giftRawImage.texture != null)
            {
                ImageMgrMono.Inst.UnRef(giftRawImage.texture.name);
            }
        }
    }
}
