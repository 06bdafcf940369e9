/*
 * Holds the user section of the page: name, id, head image, phone, VIP badges and the
 * login-dependent controls. It also keeps references to the two rights scrolls, the four cards and
 * the slide animation for other code to use. Setters push values into the text fields, and the
 * head image loads asynchronously through ImageMgrMono with a default texture as fallback.
 * SetLoginState swaps which head graphics and colliders are active over several frames, and
 * SetVipIcon shows the held VIP badges side by side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UI = UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class MyPageView : MonoBehaviour
    {
        public MypageScroll vrpageScroll;

        public MypageScroll sportpageScroll;

        public MenuButton exitButton;

        public MenuButton bindButton;
        public List<UI.Graphic> nUserHeadGraphics;
        public List<BoxCollider> nUserHeadBoxColliders;

        public MenuButton loginButton;

        public List<UI.Graphic> UserHeadGraphics;
        public List<BoxCollider> UserHeadBoxColliders;
        public MenuButton loginOutButton;

        [SerializeField]
        private UnityEngine.UI.RawImage userHeadIcon;

        [SerializeField]
        Texture _userDefaultTexture;

        [SerializeField]
        UI.Text userName;

        public string UserName
        {
            set
            {
                userName.text = value;
            }
        }

        [SerializeField]
        UI.Text userUID;

        public string UserUID
        {
            set
            {
                userUID.text = value;
            }
        }

        public string UserHeadIcon
        {
            set
            {
                SetUserHeadIcon(value);
            }
        }

        [SerializeField]
        private GameObject phoneGameObject;
        [SerializeField]
        private UI.Text phoneText;
        [SerializeField]
        private GameObject phoneTipGameObject;
        [SerializeField]
        private UnityEngine.UI.Image phoneTextLine;
        public string UserPhone
        {
            set
            {
                // An empty phone shows the tip and the underline instead of the number; phoneText
                // itself is only touched when there is a value.
                bool isEmpty = string.IsNullOrEmpty(value);
                phoneTextLine.SetEnable(isEmpty);
                phoneGameObject.SetActive(!isEmpty);
                phoneTipGameObject.SetActive(isEmpty);
                if (!isEmpty)
                {
                    phoneText.enabled = true;
                    phoneText.text = value;
                }
            }
        }

        /// <summary>
        /// Hides the number and the tip together, whereas the setter always shows one of them.
        /// </summary>
        public void UnDisplayPhone()
        {
            phoneTextLine.SetEnable(false);
            phoneGameObject.SetActive(false);
            phoneTipGameObject.SetActive(false);
            phoneText.enabled = false;
        }

        public UnityEngine.UI.RawImage UserHeadRawImage
        {
            get { return userHeadIcon; }
        }

        private void SetUserHeadIcon(string userIcon)
        {
            if (!string.IsNullOrEmpty(userIcon))
            {
                // The cache name comes from the URL, so requests for the same URL share one cached
                // texture.
                string imageName = ImageUtils.GetImageUrlName(userIcon);
                ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), imageName,
                    userIcon, (token, imageRef, flag, obj) =>
                    {
                        // The callback can arrive after the view is destroyed, so a missing
                        // RawImage ends it.
                        if (userHeadIcon == null)
                        {
                            return;
                        }
                        // The default is shown until a texture is actually available; a later
                        // callback replaces it.
                        if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                        {
                            userHeadIcon.texture = _userDefaultTexture;
                            return;
                        }
                        Texture _headIcon = imageRef.Ref();
                        if (_headIcon != null)
                        {
                            userHeadIcon.texture = _headIcon;
                            // Listeners are told about the new head texture only when a real one
                            // was loaded.
                            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.UserHeadIconChange, _headIcon);
                        }
                    }
                    );
            }
            else
            {
                // Clearing the icon releases the current texture's reference by name before the
                // default replaces it.
                if (userHeadIcon.texture != null)
                {
                    ImageMgrMono.Inst.UnRef(userHeadIcon.texture.name);
                }
                userHeadIcon.texture = _userDefaultTexture;
            }
        }

		/// <summary>
		/// Graphics switch in the first frame, the logged-out colliders one frame later and the
		/// logged-in colliders a frame after that; it only runs past its first yield when started
		/// as a coroutine.
		/// </summary>
		public IEnumerator SetLoginState(bool is_login)
        {
            foreach (UnityEngine.UI.Graphic __graphic in nUserHeadGraphics)
            {
                __graphic.SetEnable(!is_login);
            }
            foreach (UnityEngine.UI.Graphic __graphic in UserHeadGraphics)
            {
                __graphic.SetEnable(is_login);
            }

            yield return null;

            foreach (BoxCollider __BoxCollider in nUserHeadBoxColliders)
            {
                __BoxCollider.SetEnable(!is_login);
            }

            yield return null;

            foreach (BoxCollider __BoxCollider in UserHeadBoxColliders)
            {
                __BoxCollider.SetEnable(is_login);
            }

		}
        [SerializeField] private UI.Image vrVipIcon;

        [SerializeField] private UI.Image sportVipIcon;

        [SerializeField] private UI.Image sportSuperVipIcon;

        [SerializeField] private Transform vipIconTransform;

        private int count;

        public void SetVipIcon(bool is_VrVip,bool is_SportNormalVip,bool is_SportSuperVip)
        {
            vrVipIcon.SetEnable(is_VrVip);
            sportVipIcon.SetEnable(is_SportNormalVip);
            sportSuperVipIcon.SetEnable(is_SportSuperVip);

            // count is the number of badges already placed; it restarts at zero on each call so
            // the layout always begins at vipIconTransform.
            count = 0;
            SetIconPosition(is_VrVip, vrVipIcon.transform);
            SetIconPosition(is_SportNormalVip, sportVipIcon.transform);
            SetIconPosition(is_SportSuperVip, sportSuperVipIcon.transform);
        }

        private const float vipIconDistance = 22.88f;
        
        private void SetIconPosition(bool is_Vip,Transform m_Transform)
        {
            if (is_Vip)
            {
                // Shown badges are placed in order, 22.88 units apart. With VR off and both sport
                // badges on, the normal sport badge sits at the anchor x and the super badge at x
                // + 22.88; hidden badges keep their last position.
                m_Transform.localPosition = new Vector3(vipIconTransform.localPosition.x + count * vipIconDistance, vipIconTransform.localPosition.y, vipIconTransform.localPosition.z);
                count++;
            }
        }

        public MyPageBaseCard mVrBaseCard;
        public MyPageBaseCard mVrVipBaseCard;

        public MyPageBaseCard mSportBaseCard;
        public MyPageBaseCard mSportVipBaseCard;

        public MySlideAnimation slideAnimation;

        public CanvasGroup sportsVipCanvasGroup;
        public CanvasGroup vrVipCanvasGroup;
    }
}
