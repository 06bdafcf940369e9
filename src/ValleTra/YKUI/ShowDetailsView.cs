/*
 * Gives cached access to the named parts of the details view hierarchy. Each property does its
 * Transform.Find or GetComponent on first read and stores the result, so no lookup runs until
 * something asks. Most finds go through three subtrees (the user textures, the text block and the
 * textures root), each itself cached, while a few use slash paths straight from this transform.
 * Because Unity treats destroyed objects as equal to null, a destroyed or never-found target is
 * looked up again on each read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class ShowDetailsView : MonoBehaviour
    {
        /// <summary>
        /// Cached own transform; every lookup here starts from it.
        /// </summary>
        Transform myTransform;

        /// <summary>
        /// Parent of the ten audience images; both image lists search under it.
        /// </summary>
        Transform showDetailsInformationUserTextures;

        /// <summary>
        /// Both lists hold five images in fixed order, built together with their lookups on first
        /// read.
        /// </summary>
        List<RawImage> mAudienceHeadIconList;
        List<RawImage> mAudienceHeadIconListIncline;

        Text mTotalNum;       
        Image mTotalNumImage;

        /// <summary>
        /// Parent holding Text1, Text2 and Text3.
        /// </summary>
        Transform showDetailsInformationText;

        Text mFollowNum;

        Text mNickName;

        /// <summary>
        /// Named showDetailsInformationTextures in the hierarchy; the _ROOT suffix exists only in
        /// code.
        /// </summary>
        Transform showDetailsInformationTextures_ROOT;

        RawImage image_showDetailsInformationPersonalIcon;        

        GameObject game_showDetailsInformationPersonalNormal;

        GameObject game_showDetailsInformationPersonalDisabled;

        /// <summary>
        /// Top comes from giftMessage1 and bottom from giftMessage2, both under
        /// showDetailsGiftText.
        /// </summary>
        YK_GiftMessageItem messageItemTop;

        YK_GiftMessageItem messageItemBottom;

        /// <summary>
        /// Live1 and Live2 each contain a Concerned child of the matching number, all under
        /// showDetailsGiftTextures.
        /// </summary>
        Transform showDetailsGiftBeautyLive1;
        Transform showDetailsGiftBeautyLiveConcerned1;

        Transform showDetailsGiftBeautyLive2;
        Transform showDetailsGiftBeautyLiveConcerned2;

        Transform lanlarioInteractiveScreen;
        Transform lanlarioComeScreen;
        /// <summary>
        /// The no-network text and textures are siblings under this transform, while the icon lives
        /// under the textures object.
        /// </summary>
        Transform showDetailsChatNoNetworkText;
        Transform showDetailsChatNoNetworkTextures;
        Transform showDetailsChatNoNetworkIcon;

        /// <summary>
        /// The collider sits on this GameObject itself; ShowDetailsCtrl enables or disables it to
        /// allow or block clicks.
        /// </summary>
        BoxCollider lanlarioBoxCollider;

        public Transform MyTransform
        {
            get
            {
                if (myTransform == null)
                {
                    myTransform = this.transform;
                }
                return myTransform;
            }
        }

        public Transform ShowDetailsInformationUserTextures
        {
            get
            {
                if (showDetailsInformationUserTextures == null)
                {
                    // Transform.Find returns null for a missing name, so a renamed child makes the
                    // GetComponent calls in the list getters throw.
                    showDetailsInformationUserTextures = MyTransform.Find("showDetailsInformationUserTextures");
                }
                return showDetailsInformationUserTextures;
            }
        }

        public List<RawImage> MAudienceHeadIconList
        {
            get
            {
                if (mAudienceHeadIconList == null)
                {
                    mAudienceHeadIconList = new List<RawImage>();
                    mAudienceHeadIconList.Clear();

                    // Index 0 to 4 map to Btn1 to Btn5, so callers can fill images by position.
                    mAudienceHeadIconList.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityBtn1").GetComponent<RawImage>());
                    mAudienceHeadIconList.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityBtn2").GetComponent<RawImage>());
                    mAudienceHeadIconList.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityBtn3").GetComponent<RawImage>());
                    mAudienceHeadIconList.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityBtn4").GetComponent<RawImage>());
                    mAudienceHeadIconList.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityBtn5").GetComponent<RawImage>());

                }
                return mAudienceHeadIconList;
            }
        }


        public List<RawImage> MAudienceHeadIconListIncline
        {
            get
            {
                if (mAudienceHeadIconListIncline == null)
                {
                    mAudienceHeadIconListIncline = new List<RawImage>();
                    mAudienceHeadIconListIncline.Clear();

                    // Parallel to MAudienceHeadIconList: index i here is Incline(i+1), beside
                    // Btn(i+1) there.
                    mAudienceHeadIconListIncline.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityIncline1").GetComponent<RawImage>());
                    mAudienceHeadIconListIncline.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityIncline2").GetComponent<RawImage>());
                    mAudienceHeadIconListIncline.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityIncline3").GetComponent<RawImage>());
                    mAudienceHeadIconListIncline.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityIncline4").GetComponent<RawImage>());
                    mAudienceHeadIconListIncline.Add(ShowDetailsInformationUserTextures.Find("showDetailsInformationUserIdentityIncline5").GetComponent<RawImage>());

                }
                return mAudienceHeadIconListIncline;
            }
        }

        public Text MTotalNum
        {
            get
            {
                if (mTotalNum == null)
                {
                    // Text3 under the text block; Text1 is MNickName and Text2 is MFollowNum.
                    mTotalNum = ShowDetailsInformationText.Find("showDetailsInformationText3").GetComponent<Text>();
                }
                return mTotalNum;
            }
        }

        public Image MTotalNumImage
        {
            get
            {
                if (mTotalNumImage == null)
                {
                    // Looks under the textures root, not the user textures, so this is a different
                    // object from MAudienceHeadIconList[4] despite the shared name.
                    mTotalNumImage = ShowDetailsInformationTextures_ROOT.Find("showDetailsInformationUserIdentityBtn5").GetComponent<Image>();
                }
                return mTotalNumImage;
            }
        }

        public Transform ShowDetailsInformationText
        {
            get
            {
                if (showDetailsInformationText == null)
                {
                    // Shared parent of the nickname, follow and total texts.
                    showDetailsInformationText = MyTransform.Find("showDetailsInformationText");
                }
                return showDetailsInformationText;
            }
        }

        public Text MFollowNum
        {
            get
            {
                if (mFollowNum == null)
                {
                    mFollowNum = ShowDetailsInformationText.Find("showDetailsInformationText2").GetComponent<Text>();
                }
                return mFollowNum;
            }
        }

        public Text MNickName
        {
            get
            {
                if (mNickName == null)
                {
                    mNickName = ShowDetailsInformationText.Find("showDetailsInformationText1").GetComponent<Text>();
                }
                return mNickName;
            }
        }

        public Transform ShowDetailsInformationTextures_ROOT
        {
            get
            {
                if (showDetailsInformationTextures_ROOT == null)
                {
                    // Parent of the personal icon, its two state objects and the total image.
                    showDetailsInformationTextures_ROOT = MyTransform.Find("showDetailsInformationTextures");
                }
                return showDetailsInformationTextures_ROOT;
            }
        }

        public RawImage Image_showDetailsInformationPersonalIcon
        {
            get
            {
                if (image_showDetailsInformationPersonalIcon == null)
                {
                    image_showDetailsInformationPersonalIcon = ShowDetailsInformationTextures_ROOT.Find("showDetailsInformationPersonalIcon").GetComponent<RawImage>();
                }
                return image_showDetailsInformationPersonalIcon;
            }
        }

        public GameObject Game_showDetailsInformationPersonalNormal
        {
            get
            {
                if (game_showDetailsInformationPersonalNormal == null)
                {
                    // Both personal state objects are resolved under the textures root by exact
                    // name; a missing one makes .gameObject throw.
                    game_showDetailsInformationPersonalNormal = ShowDetailsInformationTextures_ROOT.Find("showDetailsInformationPersonalNormal").gameObject;
                }
                return game_showDetailsInformationPersonalNormal;
            }
        }

        public GameObject Game_showDetailsInformationPersonalDisabled
        {
            get
            {
                if (game_showDetailsInformationPersonalDisabled == null)
                {
                    game_showDetailsInformationPersonalDisabled = ShowDetailsInformationTextures_ROOT.Find("showDetailsInformationPersonalDisabled").gameObject;
                }
                return game_showDetailsInformationPersonalDisabled;
            }
        }

        public YK_GiftMessageItem MessageItemTop
        {
            get
            {
                if (messageItemTop == null)
                {
                    // A slash path lets one Find descend through showDetailsGiftText without
                    // caching that parent.
                    messageItemTop = MyTransform.Find("showDetailsGiftText/giftMessage1").GetComponent<YK_GiftMessageItem>();
                }
                return messageItemTop;
            }
        }

        public YK_GiftMessageItem MessageItemBottom
        {
            get
            {
                if (messageItemBottom == null)
                {
                    messageItemBottom = MyTransform.Find("showDetailsGiftText/giftMessage2").GetComponent<YK_GiftMessageItem>();
                }
                return messageItemBottom;
            }
        }

        public Transform ShowDetailsGiftBeautyLive1
        {
            get
            {
                if (showDetailsGiftBeautyLive1 == null)
                {
                    showDetailsGiftBeautyLive1 = MyTransform.Find("showDetailsGiftTextures/showDetailsGiftBeautyLive1");
                }
                return showDetailsGiftBeautyLive1;
            }
        }

        public Transform ShowDetailsGiftBeautyLiveConcerned1
        {
            get
            {
                if (showDetailsGiftBeautyLiveConcerned1 == null)
                {
                    // The full path is walked again from this transform rather than through
                    // ShowDetailsGiftBeautyLive1, so each lookup stands alone.
                    showDetailsGiftBeautyLiveConcerned1 = MyTransform.Find("showDetailsGiftTextures/showDetailsGiftBeautyLive1/showDetailsGiftBeautyLiveConcerned1");
                }
                return showDetailsGiftBeautyLiveConcerned1;
            }
        }

        public Transform ShowDetailsGiftBeautyLive2
        {
            get
            {
                if (showDetailsGiftBeautyLive2 == null)
                {
                    showDetailsGiftBeautyLive2 = MyTransform.Find("showDetailsGiftTextures/showDetailsGiftBeautyLive2");
                }
                return showDetailsGiftBeautyLive2;
            }
        }

        public Transform ShowDetailsGiftBeautyLiveConcerned2
        {
            get
            {
                if (showDetailsGiftBeautyLiveConcerned2 == null)
                {
                    // Same independent path lookup under showDetailsGiftBeautyLive2.
                    showDetailsGiftBeautyLiveConcerned2 = MyTransform.Find("showDetailsGiftTextures/showDetailsGiftBeautyLive2/showDetailsGiftBeautyLiveConcerned2");
                }
                return showDetailsGiftBeautyLiveConcerned2;
            }
        }

        public Transform LanlarioInteractiveScreen
        {
            get
            {
                if (lanlarioInteractiveScreen == null)
                {
                    // Both screens are direct children of this transform.
                    lanlarioInteractiveScreen = MyTransform.Find("LanlarioInteractiveScreen");
                }
                return lanlarioInteractiveScreen;
            }
        }

        public Transform LanlarioComeScreen
        {
            get
            {
                if (lanlarioComeScreen == null)
                {
                    lanlarioComeScreen = MyTransform.Find("LanlarioComeScreen");
                }
                return lanlarioComeScreen;
            }
        }

        public Transform ShowDetailsChatNoNetworkText
        {
            get
            {
                if (showDetailsChatNoNetworkText == null)
                {
                    showDetailsChatNoNetworkText = MyTransform.Find("showDetailsChatNoNetworkText");
                }
                return showDetailsChatNoNetworkText;
            }
        }

        public Transform ShowDetailsChatNoNetworkTextures
        {
            get
            {
                if (showDetailsChatNoNetworkTextures == null)
                {
                    showDetailsChatNoNetworkTextures = MyTransform.Find("showDetailsChatNoNetworkTextures");
                }
                return showDetailsChatNoNetworkTextures;
            }
        }

        public Transform ShowDetailsChatNoNetworkIcon
        {
            get
            {
                if (showDetailsChatNoNetworkIcon == null)
                {
                    // Found through ShowDetailsChatNoNetworkTextures, so reading this also caches
                    // that parent.
                    showDetailsChatNoNetworkIcon = ShowDetailsChatNoNetworkTextures.Find("showDetailsChatNoNetworkIcon");
                }
                return showDetailsChatNoNetworkIcon;
            }
        }

        public BoxCollider LanlarioBoxCollider
        {
            get
            {
                if (lanlarioBoxCollider == null)
                {
                    // GetComponent on this object, not a child Find; the result is null if none is
                    // attached.
                    lanlarioBoxCollider = MyTransform.GetComponent<BoxCollider>();
                }
                return lanlarioBoxCollider;
            }
        }
    }
}
