/*
 * Drives one card in a row: it positions the card's decoration, switches between selected and
 * unselected looks with DOTween tweens, and loads the card picture from a URL. Init copies an
 * OperateDecorateDate, derives the Block and Rseat strings from its linkPage, places the
 * decoration by index and applies the starting state. It then starts the image load, whose
 * callback LoadAction updates the card colour and logo. The load result is kept in
 * currentCardColor and is_Loadurl so later state switches reuse it. UnInit releases the loaded
 * texture back to ImageMgrMono by name.
 */
using static ValleTra.DordatorVideo.HuDongYingXiaoWeiProto;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class OperateDecorateCtrl : MonoBehaviour
    {
        //数据库
        public const string DB_NAME = "OperateDecorate";


        #region Componet
        //脚本拥有的物体transform
        Transform mTransform;
        //序号
        int _num;
        //没有选中时的花色
        [SerializeField]
        Color defaultDecorateColor;
        //选中时的花色
        [SerializeField]
        Color selectDecorateColor;
        //数据加载失败的图片颜色
        [SerializeField]
        Color faillCardColor;
        //没有选中的卡片颜色
        [SerializeField]
        Color defaultCardColor;
        //选中的卡片颜色
        [SerializeField]
        Color selectCardColor;
        //选中时的和没有选中的时候的缩放比例
        [SerializeField]
        Vector3 defaultScale = Vector3.one;
        /// <summary>
        /// The decoration tweens to this scale when selected. The unselected counterpart is
        /// defaultScale, which OnOut also uses for the card image.
        /// </summary>
        [SerializeField]
        Vector3 selectScale = new Vector3(1.15f, 1.15f, 1.15f);
        //切换动画时间
        [SerializeField] float Duration = 0.4f;
        //聚聚焦时缩放值
        [SerializeField]
        Vector3 focusScale = new Vector3(1.05f, 1.05f, 1.05f);

        //花色图片
        [SerializeField]
        Image mDecorateImage;
        //logo标签
        [SerializeField]
        Image mOperateLogo;

        /// <summary>
        /// 卡片
        /// </summary>
        [SerializeField]
        RawImage mCardImage;
        /// <summary>
        /// 是否有链接
        /// </summary>
        JumpTo is_Jump;
        /// <summary>
        /// 是否选中
        /// </summary>
        bool is_Select;
        /// <summary>
        /// 是否加载图片成功
        /// </summary>
        bool is_Loadurl;
        /// <summary>
        /// 是否显示店标
        /// </summary>
        bool is_logon = true;
        /// <summary>
        /// 当前卡片颜色
        /// </summary>
        Color currentCardColor;
        /// <summary>
        /// mDecorateImage的Transform
        /// </summary>
        Transform mDecorateTransform;
        /// <summary>
        /// mCardImage的Transform
        /// </summary>
        Transform cardImageTransform;

        /// <summary>
        /// Holds the last data passed to Init, exposed unchanged through _OperateDecorateDate.
        /// Since it is a struct this is a copy, so later changes to the caller's value are not seen
        /// here.
        /// </summary>
        OperateDecorateDate operateDecorateDate;
        /// <summary>
        /// 线程锁
        /// </summary>
        object locker = new object();
        #endregion

        #region Properties

        /// <summary>
        /// 自身Trasform
        /// </summary>
        public Transform MTransform
        {
            get
            {
                // Caches transform on first access so later reads skip the lookup.
                // MDecorateTransform and CardImageTransform below follow the same pattern for
                // their images.
                if (mTransform == null)
                {
                    mTransform = transform;
                }
                return mTransform;
            }
        }

        /// <summary>
        /// mDecorateTransform
        /// </summary>
        public Transform MDecorateTransform
        {
            get
            {
                if (mDecorateTransform == null)
                {
                    mDecorateTransform = mDecorateImage.transform;
                }
                return mDecorateTransform;
            }
        }

        /// <summary>
        /// cardImageTransform
        /// </summary>
        public Transform CardImageTransform
        {
            get
            {
                if (cardImageTransform == null)
                {
                    cardImageTransform = mCardImage.transform;
                }
                return cardImageTransform;
            }
        }
        /// <summary>
        /// 是否有Jump
        /// </summary>
        public JumpTo Is_Jump
        {
            get
            {
                return is_Jump;
            }
        }

        public bool OperateLogo
        {
            set
            {
                // The early return compares against is_logon, which starts true. A first
                // assignment of true therefore never touches mOperateLogo.enabled, and the image
                // keeps its inspector state.
                if (value == is_logon) return;
                is_logon = value;
                mOperateLogo.enabled = value;
            }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Num
        {
            get
            {
                return _num;
            }
        }

        string block = string.Empty;

        /// <summary>
        /// 运行图，运营位标识
        /// </summary>
        public string Block
        {
            get { return block; }
        }

        string rseat = string.Empty;

        /// <summary>
        /// 曝光事件统计字段v.d.rseat
        /// </summary>
        public string Rseat
        {
            get { return rseat; }
        }
        #endregion

        public OperateDecorateDate _OperateDecorateDate
        {
            get
            {
                return operateDecorateDate;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="operateDecorateDate"></param>
        public void Init(OperateDecorateDate operateDecorateDate, bool is_OnlyOne = false)
        {
            this.operateDecorateDate = operateDecorateDate;
            // Block and Rseat are built from linkPage plus the "_block" and "_rseat" suffixes
            // through StringUtil.JonitWithNull. Block is later sent with the exposure statistic in
            // SwitchSelectDecorate.
            this.block = StringUtil.JonitWithNull(new object[] { operateDecorateDate.linkPage, "_block" });
            this.rseat = StringUtil.JonitWithNull(new object[] { operateDecorateDate.linkPage, "_rseat" });

            // The decoration's x offset is (_num - perNum) * _distance. For example, _num 3,
            // perNum 1.5 and _distance 200 put it at x 300, and a _num below perNum gives a
            // negative x.
            _num = operateDecorateDate._num;
            //设置卡片和花色的位置　
            MDecorateTransform.localPosition = new Vector3((_num - operateDecorateDate.perNum) * operateDecorateDate._distance, 0, 0);
            // Until the load result arrives the card counts as not loaded: is_Loadurl is true and
            // the colour is the failure colour. A selected card therefore shows that colour and
            // its logo until LoadAction reports success.
            is_Loadurl = true;
            currentCardColor = faillCardColor;

            // With several cards, only the card whose index equals _currentNum gets the selected
            // look, and every tween is played at once. A single card is treated as selected: its
            // colour tween starts, the decoration is scaled to zero immediately, the logo is shown
            // and is_Select is set. SwitchSelectDecorate is not called in this path, so no
            // exposure statistic is sent.
            if (!is_OnlyOne)
            {
                List<Tween> tows;
                //选中
                if (operateDecorateDate._currentNum == _num)
                {
                    tows = SwitchSelectDecorate();
                }
                else
                {
                    tows = SwitchDefaultDecorate();
                }
                foreach (var tow in tows)
                {
                    tow.Play();
                }
            }
            else
            {
                //设置卡片颜色
                mCardImage.DOColor(currentCardColor, Duration);
                //隐藏花色
                MDecorateTransform.DOScale(Vector3.zero, 0f);
                //设置角标
                OperateLogo = is_Loadurl;
                //设置选中状态
                is_Select = true;
            }

            // The load starts after the visual state is set, so LoadAction can correct a selected
            // card's colour. is_Jump is assigned only after this call returns.
            Loadurl(operateDecorateDate.url, operateDecorateDate.imgUniqueName, LoadAction);
            //操作
            is_Jump = operateDecorateDate.jumpTo;

        }

        /// <summary>
        /// 加载图片状态刷新状态
        /// </summary>
        /// <param name="is_Sucess"></param>
        void LoadAction(bool is_Sucess)
        {
            // Success gives the selected card colour and clears is_Loadurl, while failure keeps
            // the failure colour and sets it. The result is always stored, but it is applied to
            // the card and logo only while selected. An unselected card picks it up on its next
            // SwitchSelectDecorate.
            is_Loadurl = !is_Sucess;
            if (is_Sucess)
                currentCardColor = selectCardColor;
            else
                currentCardColor = faillCardColor;

            if (is_Select)
            {
                //设置卡片颜色
                mCardImage.DOColor(currentCardColor, Duration);
                OperateLogo = is_Loadurl;
            }

        }

        //切换成选中状态
        public List<Tween> SwitchSelectDecorate()
        {
            // Each switch to selected sends one exposure statistic for this card's Block, even
            // when the card was already selected.
            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlockWithCustomAndBSTP(block, YkStatisticConfig.custom, "56", "bt_Marketing_");
            // As first sibling, the card is drawn before its siblings in the UI hierarchy, so they
            // render over it.
            MTransform.SetAsFirstSibling();

            // This method does not call Play on the tweens it returns; Init does. is_Select and
            // the logo change immediately, not when the tweens finish.
            List<Tween> tows = new List<Tween>();
            //放大花色
            tows.Add(MDecorateTransform.DOScale(selectScale, Duration));
            //设置花色颜色
            tows.Add(mDecorateImage.DOColor(selectDecorateColor, Duration));
            //设置卡片颜色
            tows.Add(mCardImage.DOColor(currentCardColor, Duration));
            //设置选中状态
            is_Select = true;
            OperateLogo = is_Loadurl;
            return tows;
        }
        /// <summary>
        /// 放大活动图片
        /// </summary>
        public void OnOver()
        {
            // Hover grows only the card image to focusScale, not the decoration. OnOut tweens it
            // back to defaultScale.
            CardImageTransform.DOScale(focusScale, Duration).Play();
        }
        /// <summary>
        /// 还原活动图片
        /// </summary>
        public void OnOut()
        {
            CardImageTransform.DOScale(defaultScale, Duration).Play();
        }

        //切换成没有选中状态
        public List<Tween> SwitchDefaultDecorate()
        {
            // Here the card always takes defaultCardColor, whatever the load result, and the logo
            // is hidden. currentCardColor is kept for the next selection.
            List<Tween> tows = new List<Tween>();
            //缩小花色
            tows.Add(MDecorateTransform.DOScale(defaultScale, Duration));
            //设置花色颜色
            tows.Add(mDecorateImage.DOColor(defaultDecorateColor, Duration));
            //设置卡片颜色
            tows.Add(mCardImage.DOColor(defaultCardColor, Duration));
            is_Select = false;
            OperateLogo = false;
            return tows;
        }

        /// <summary>
        /// 加载url
        /// </summary>
        private void Loadurl(string url, string urlName, System.Action<bool> loadAction)
        {
            // A null or empty URL reports failure at once, synchronously inside Init.
            if (!string.IsNullOrEmpty(url))
            {
                ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), urlName, url, (token, imageRef, flag, obj) =>
                {
                    // The callback can arrive after the card image has been destroyed. Unity's
                    // null comparison then returns true, and the result is dropped without calling
                    // loadAction.
                    if (mCardImage == null) return;
                    // A still-loading or None flag, or a missing image reference, counts as
                    // failure.
                    if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                    {
                        if (loadAction != null) loadAction(false);
                        return;
                    }

                    Texture texture = imageRef.Ref();

                    // A null texture is not assigned but is still reported as success, so a
                    // selected card switches to the selected colour.
                    if (texture != null)
                    {
                        lock (locker)
                        {
                            mCardImage.texture = texture;
                        }
                    }
                    if (loadAction != null) loadAction(true);
                }, null);
            }
            else
            {
                if (loadAction != null) loadAction(false);
            }
        }

        /// <summary>
        /// 回收
        /// </summary>
        public void UnInit()
        {
            // Releases by the name of whatever texture the card image currently holds. With no
            // texture set, nothing is released.
            if (mCardImage.texture != null)
            {
                ImageMgrMono.Inst.UnRef(mCardImage.texture.name);
            }
        }

        /// <summary>
        /// Per-card input for Init. _currentNum is the selected card's index and _num is this
        /// card's index. perNum is the index value that gets an x offset of zero.
        /// </summary>
        public struct OperateDecorateDate
        {
            //当前序号
            public int _currentNum;
            //序号
            public int _num;
            //距离
            public float _distance;
            //全部数
            public float perNum;
            //url
            public string url;
            //imgUniqueName
            public string imgUniqueName;
            //类型
            public string fcType;
            //点击跳转字段
            public JumpTo jumpTo;

            public string linkPage;
        }
    }
}
