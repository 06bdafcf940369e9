/*
 * Fills the VIP purchase card with the logged-in user's profile and with the cashier config for
 * the chosen tier. SetViewData is the entry point: it reads the passport user for avatar,
 * nickname, phone and VIP badges, maps the tier to a config type, lays out the banner area and
 * price copy, then recolors the price texts. Avatar and banner textures arrive asynchronously
 * through two load callbacks. Each callback keeps a single ImageRef and releases the previous one
 * before taking the new. CleanViewData resets the textures and releases both refs.
 */
using UnityEngine;
using DORDATOR.UI;
using VRStandardAssets.Menu;
using ValleTra;
using ValleTra.Utils;
using Passport;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UIEffectTools_QY;
using UnityEngine.UI;
using VipType = ValleTra.YKUI.CashierCtrl.VipType;
/// <summary>
/// 装修用户vip会员购买界面，根据不同类型改变显示的文字
/// </summary>
namespace DORDATOR.UI {
    /// <summary>
    /// Awake captures the fallback avatar texture, so it has to run before SetViewData, a failed
    /// avatar load or CleanViewData, all of which reuse it.
    /// </summary>
    public class launcherTipsVipPayUser : MonoBehaviour {

        //用户界面
        public RectTransform launcherTipsVipPayUserBgImageRect;
        public GameObject launcherTipsVipPayUserNameGameObject;
        public BoxCollider launcherTipsVipPayUserName1BoxCollider;
        public MenuButton launcherTipsVipPayUserName1MenuButton;
        public GameObject launcherTipsVipPayUserName1GameObject;
        public RawImage launcherTipsVipPayUserName1PayBgPhotoRawImage;
        public Text launcherTipsVipPayUserName1Text1Text;
        public GameObject launcherTipsVipPayUserName2GameObject;
        public RawImage launcherTipsVipPayUserName2PayBgPhotoRawImage;
        public RectTransform launcherTipsVipPayUserName2Text2RectTransform;
        public Text launcherTipsVipPayUserName2Text2Text;
        public RectTransform launcherTipsVipPayUserName2Text3RectTransform;
        public Text launcherTipsVipPayUserName2Text3Text;
        public BoxCollider launcherTipsVipPayUserName2Text3BoxCollider;
        public MenuButton launcherTipsVipPayUserName2Text3MenuButton;
        public RectTransform launcherTipsVipPayUserName2BgPhotoVip2RectTransform;
        public GameObject launcherTipsVipPayUserName2BgPhotoVip2GameObject;
        public GameObject launcherTipsVipPayUserName2BgPhotoVip3GameObject;
        public RectTransform launcherTipsVipPayUserName2BgPhotoVip1RectTransform;
        public GameObject launcherTipsVipPayUserName2BgPhotoVip1GameObject;
        public GameObject launcherTipsVipPayUserName3GameObject;
        public RawImage launcherTipsVipPayUserName3PhotoRawImage;
        public RectTransform launcherTipsVipPayUserName3PhotoVip2RectTransform;
        public GameObject launcherTipsVipPayUserName3PhotoVip2GameObject;
        public GameObject launcherTipsVipPayUserName3PhotoVip3GameObject;
        public RectTransform launcherTipsVipPayUserName3PhotoVip1RectTransform;
        public GameObject launcherTipsVipPayUserName3PhotoVip1GameObject;
        public RectTransform launcherTipsVipPayUserName3Text2RectTransform;
        public Text launcherTipsVipPayUserName3Text2Text;
        public RectTransform launcherTipsVipPayUserName3Text4RectTransform;
        public Text launcherTipsVipPayUserName3Text4Text;
        /// <summary>
        /// Tinted with the translucent placeholder color while the banner loads, and switched to
        /// white once a texture arrives.
        /// </summary>
        public RawImage launcherTipsVipPayUserBanner;//banner图
        public RectTransform launcherTipsVipPayUserPriceRectTransform;
        public Image launcherTipsVipPayUserPriceBgTop2Image;
        public GameObject launcherTipsVipPayUserPriceBgTop2GameObject;
        public Image launcherTipsVipPayUserPriceDiscountBgImage;
        public GameObject launcherTipsVipPayUserPriceDiscountBgGameObject;
        public GameObject launcherTipsVipPayUserPriceTextLineGameObject;
        public RectTransform launcherTipsVipPayUserPriceText1RectTransform;
        public Text launcherTipsVipPayUserPriceText1Text;
        public RectTransform launcherTipsVipPayUserPriceText2RectTransform;
        public Text launcherTipsVipPayUserPriceText2Text;
        public RectTransform launcherTipsVipPayUserPriceText3RectTransform;
        public Text launcherTipsVipPayUserPriceText3Text;
        public RectTransform launcherTipsVipPayUserPriceText4RectTransform;
        public Text launcherTipsVipPayUserPriceText4Text;
        public RectTransform launcherTipsVipPayUserPriceText5RectTransform;
        public Text launcherTipsVipPayUserPriceText5Text;
        public RectTransform launcherTipsVipPayUserPriceText6RectTransform;
        public Text launcherTipsVipPayUserPriceText6Text;

        public GameObject banner;
        public MenuButton bannerButton;
        public BoxCollider bannerCollider;
        public Image bannerEmpty;

        public Transform _transform;

        //缓存header的图片
        private ImageRef _headImageRef;
        /// <summary>
        /// Each ref is taken with Ref() when a load succeeds and released with UnRef() when the
        /// next successful load replaces it or in CleanViewData; the header ref plays the same role
        /// for the avatar.
        /// </summary>
        private ImageRef _bannerImageRef;

        private VipType _vipType;
        /// <summary>
        /// Called with the banner's jump value on click; when null, clicks do nothing.
        /// </summary>
        private IntVoidCallBack _intVoidCallBack;

        private Texture _defaultTexture;

        private Color _vipBannerColor;

        //该token主要为了确保拿到的图片是banner
        private uint _imageToken;

        private Vector3 _hideBannerPos = Vector3.up * 36.5f;
        /// <summary>
        /// Card background sizes: 240 by 127 with a banner and 240 by 95 without, so the card loses
        /// 32 units of height when there is no banner picture.
        /// </summary>
        private Vector2 _showBannerHeight = new Vector2(240, 127);
        private Vector2 _hideBannerHeight = new Vector2(240, 95);

        void Awake() {
            _defaultTexture = launcherTipsVipPayUserName2PayBgPhotoRawImage.texture;
            _vipBannerColor = YKViewHelper.TryParseHtmlString("#FFFFFF26");
        }

        /// <summary>
        /// 设置,购买框属性,所有的装修文字图片都来源于外界的数据请求
        /// </summary>

        public void SetViewData(CashierData data, VipType vipType,IntVoidCallBack onLinkBack) {
            _intVoidCallBack = onLinkBack;

            _vipType = vipType;

            // Assumes the login service returns a non-null user; the avatar, nickname, badges and
            // phone below all come from it.
            PassportUser passportUser = VRServiceManager.GetLoginService().GetPassportUser();

            string headUrl = passportUser.GetUserIcon();

            if (!string.IsNullOrEmpty(headUrl)) {

                string urlName = ImageUtils.GetImageUrlName(headUrl);

                // Starts an asynchronous avatar load under a fresh token, but OnLoadImageDone does
                // not compare tokens, so if SetViewData runs twice quickly, the last load to
                // finish sets the avatar.
                ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), urlName,
                    headUrl, OnLoadImageDone);
            }
            else {
                // Without an avatar URL, both avatar materials get the default texture captured in
                // Awake.
                launcherTipsVipPayUserName2PayBgPhotoRawImage.material.mainTexture = null;
                launcherTipsVipPayUserName3PhotoRawImage.material.mainTexture = null;

                launcherTipsVipPayUserName2PayBgPhotoRawImage.material.mainTexture = _defaultTexture;
                launcherTipsVipPayUserName3PhotoRawImage.material.mainTexture = _defaultTexture;
            }


            launcherTipsVipPayUserName2Text2Text.text = passportUser.GetUserNickname();
            launcherTipsVipPayUserName3Text2Text.text = passportUser.GetUserNickname();


            // Each badge follows its own flag, so a user who is both VR and sport VIP sees two
            // badges, and one with no flags sees none; the same flags drive the second avatar
            // below.
            launcherTipsVipPayUserName2BgPhotoVip1GameObject.SetActive(passportUser.IsVRVip());
            launcherTipsVipPayUserName2BgPhotoVip2GameObject.SetActive(passportUser.IsSportNormalVip());
            launcherTipsVipPayUserName2BgPhotoVip3GameObject.SetActive(passportUser.IsSportSuperVip());


            launcherTipsVipPayUserName3PhotoVip1GameObject.SetActive(passportUser.IsVRVip());
            launcherTipsVipPayUserName3PhotoVip2GameObject.SetActive(passportUser.IsSportNormalVip());
            launcherTipsVipPayUserName3PhotoVip3GameObject.SetActive(passportUser.IsSportSuperVip());


            launcherTipsVipPayUserName3Text4Text.text = string.Format("已登录账号 {0}", passportUser.GetUserPhone());

    
            // Tier to config mapping: VR_VIP uses VrVip, DIAMOND_VIP uses DiamondVip, and
            // SPORT_VIP or any other tier falls to SportVip; one of the branches always overwrites
            // the initial value.
            VIPCashierConfigType configType = VIPCashierConfigType.VrVip;

            if (vipType == VipType.VR_VIP) {
                configType = VIPCashierConfigType.VrVip;
            }
            else if (vipType == VipType.DIAMOND_VIP) {
                configType = VIPCashierConfigType.DiamondVip;
            } else {
                configType = VIPCashierConfigType.SportVip;
            }
          
            CashierConfig config = ProxyServer.Inst.GetCashierConfig(configType);

            // A new token is taken on every call, even when there is no banner, so a banner
            // callback still pending from an earlier call no longer matches and is dropped.
            _imageToken = ImageMgrMono.Inst.GetToken();


            // No banner picture: the background shrinks to the shorter size and the whole banner
            // object is hidden.
            if (string.IsNullOrEmpty(config.pic)) {
                launcherTipsVipPayUserBgImageRect.sizeDelta = _hideBannerHeight;
                banner.SetActive(false);
            }
            else {
                // While the banner loads, the empty placeholder is shown and the banner keeps the
                // translucent tint; a successful load undoes both.
                banner.SetActive(true);
                bannerEmpty.enabled = true;
                launcherTipsVipPayUserBanner.color = _vipBannerColor;
                string urlname = ImageUtils.GetImageUrlName(config.pic);
                ImageMgrMono.Inst.PrepareTexture(_imageToken, urlname, config.pic, OnLoadBannerImageDone);
                launcherTipsVipPayUserBgImageRect.sizeDelta = _showBannerHeight;
            }

            // The collider is on only for a positive jump value, so 0 or below leaves the banner
            // unclickable even though the handler is still registered with that value.
            bannerCollider.enabled = config.jump > 0;

            //banner点击
            bannerButton.SetOnSelected(config.jump, OnLinkClick);

            // Only one price is shown: the discount background, the line object and the sixth
            // price text are all turned off.
            launcherTipsVipPayUserPriceDiscountBgImage.enabled = false;
            launcherTipsVipPayUserPriceTextLineGameObject.SetActive(false);

            launcherTipsVipPayUserPriceText1Text.text = config.mainCopy;
            launcherTipsVipPayUserPriceText2Text.text = config.secondCopy;

            // Price arrives in hundredths and is scaled for display, e.g. a discountPrice of 1990
            // becomes 19.9; float formatting drops trailing zeros, so 2000 shows as 20.
            launcherTipsVipPayUserPriceText4Text.text = (config.discountPrice * 0.01f).ToString();
            launcherTipsVipPayUserPriceText5Text.text = config.unit;
            launcherTipsVipPayUserPriceText6Text.enabled = false;
              

            RefreshView();
        }

        /// <summary>
        /// The payload is the jump value registered with SetOnSelected, so the unboxing cast to int
        /// holds; with no callback the click is a no-op.
        /// </summary>
        private void OnLinkClick(object obj) {
            int jump = (int)obj;

            if (_intVoidCallBack != null) {
                _intVoidCallBack(jump);
            }
        }

        /// <summary>
        /// Recolors the five visible price texts; the sixth, disabled in SetViewData, is left
        /// alone.
        /// </summary>
        private void RefreshView() {
            RefreshText(launcherTipsVipPayUserPriceText3Text);
            RefreshText(launcherTipsVipPayUserPriceText1Text);
            RefreshText(launcherTipsVipPayUserPriceText2Text);
            RefreshText(launcherTipsVipPayUserPriceText4Text);
            RefreshText(launcherTipsVipPayUserPriceText5Text);
        }

        /// <summary>
        /// Three-way choice, unlike the step guide: VR_VIP and SPORT_VIP get their own colors, and
        /// DIAMOND_VIP or any other tier gets the diamond color.
        /// </summary>
        private Color GetTextColor(VipType vipType) {
            if(vipType == VipType.VR_VIP) {
                return CashierAgent.instance.selectVrColor;
            }
            else if(vipType == VipType.SPORT_VIP) {
                return CashierAgent.instance.selectSportColor;
            }

            return CashierAgent.instance.selectDiamondColor;
        }

        private void RefreshText(Text text) {
            text.color = GetTextColor(_vipType);
        }


        /// <summary>
        /// 刷新渐变颜色
        /// </summary>
        private void RefreshGradient(UIGradientAdvantance uiGradientAdvantance) {

            // The key arrays are copies: the first two color keys get the tier's start and end
            // colors, SetKeys writes them back, and the enabled toggle makes the component pick
            // them up. Needs at least two color keys.
            var gradient = uiGradientAdvantance._gradient;
            var colorKeys = gradient.colorKeys;
            var alphaKeys = gradient.alphaKeys;

            colorKeys[0].color = launcherTipsVipPayFrame.GetGradientColor(true, _vipType);
            colorKeys[1].color = launcherTipsVipPayFrame.GetGradientColor(false, _vipType);
            gradient.SetKeys(colorKeys, alphaKeys);
            uiGradientAdvantance._gradient = gradient;
            uiGradientAdvantance.enabled = false;
            uiGradientAdvantance.enabled = true;
        }

        private void OnLoadImageDone(uint token, ImageRef imageRef, PosterImageFlag flag, object obj) {
            // Loading, None or a missing ref all count as failure: both avatars show the default
            // texture, and any ref already held is kept.
            if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null) {
                launcherTipsVipPayUserName2PayBgPhotoRawImage.texture = _defaultTexture;
                launcherTipsVipPayUserName3PhotoRawImage.texture = _defaultTexture;
                return;
            }

            // The previous avatar ref is released before the new one is taken, so at most one
            // avatar ref is held at a time.
            if (_headImageRef != null) {
                _headImageRef.UnRef();
                _headImageRef = null;
            }
            Texture texture = imageRef.Ref();
            _headImageRef = imageRef;

            // If Ref yields no texture, the new ref is still held but both avatars keep what they
            // showed before.
            if (texture != null) {
                launcherTipsVipPayUserName2PayBgPhotoRawImage.texture = texture;
                launcherTipsVipPayUserName3PhotoRawImage.texture = texture;
            }
        }


        private void OnLoadBannerImageDone(uint token, ImageRef imageRef, PosterImageFlag flag, object obj) {

            //当token不一致时，说明不是这个图片，
            if(token != _imageToken) {
                return;
            }

            // On failure the banner texture is cleared, but the placeholder and tint from
            // SetViewData stay visible. The previous banner ref is kept until the next success or
            // CleanViewData.
            if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null) {
                launcherTipsVipPayUserBanner.texture = null;
                return;
            }

            if (_bannerImageRef != null) {
                _bannerImageRef.UnRef();
                _bannerImageRef = null;
            }
            Texture texture = imageRef.Ref();
            _bannerImageRef = imageRef;

            if (texture != null) {
                //显示图片后，将空的图片给隐藏
                bannerEmpty.enabled = false;
                // White removes the placeholder tint so the texture shows in its own colors.
                launcherTipsVipPayUserBanner.color = Color.white;
                launcherTipsVipPayUserBanner.texture = texture;
            }
        }

        /// <summary>
        /// Textures are reset before the refs are released, so no RawImage keeps pointing at a
        /// released texture. The banner token is not changed, so a banner load still pending from
        /// the current SetViewData can arrive afterwards and take a new ref.
        /// </summary>
        public void CleanViewData() {

            launcherTipsVipPayUserBanner.texture = null;

            launcherTipsVipPayUserName2PayBgPhotoRawImage.texture = _defaultTexture;
            launcherTipsVipPayUserName3PhotoRawImage.texture = _defaultTexture;

            if (_bannerImageRef != null) {
                _bannerImageRef.UnRef();
                _bannerImageRef = null;
            }
            if (_headImageRef != null) {
                _headImageRef.UnRef();
                _headImageRef = null;
            }
        }
    }
}
