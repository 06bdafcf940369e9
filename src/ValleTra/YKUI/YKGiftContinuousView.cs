/*
 * Gives the gift pop-up's parts to its manager through lazily resolved properties. The image,
 * particle effect and countdown image are looked up once among the direct children named gift,
 * giftAnimation and time, then cached. The background object is this component's own game object.
 * The fade component and the CanvasGroup are fetched on every access and added to that object when
 * missing, so the first read creates them.
 */
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class YKGiftContinuousView : MonoBehaviour
    {
        private RawImage mGiftTexture;
        private ParticleSystem mgiftEffect;
        private Image mCountDawnImage;
        private GameObject mGiftGivebg;
        private FadeInAndFadeOut mGiftGivebgFade;
        private CanvasGroup mGiftCanvasGroup;


        public RawImage GiftTexture
        {
            get
            {
                if (mGiftTexture == null)
                {
                    // Transform.Find returns null when no child has this name, and the following
                    // GetComponent call then throws, so the name must match the hierarchy exactly.
                    mGiftTexture = transform.Find("gift").GetComponent<RawImage>();
                }
                return mGiftTexture;
            }
        }

        public ParticleSystem MgiftEffect
        {
            get
            {
                if (mgiftEffect == null)
                {
                    mgiftEffect = transform.Find("giftAnimation").GetComponent<ParticleSystem>();
                }
                return mgiftEffect;
            }
        }


        public Image CountDawnImage
        {
            get
            {
                if (mCountDawnImage == null)
                {
                    mCountDawnImage = transform.Find("time").GetComponent<Image>();
                }
                return mCountDawnImage;
            }
        }

        public GameObject GiftGivebg
        {
            get
            {
                if (mGiftGivebg == null)
                {
                    mGiftGivebg = gameObject;
                }
                return mGiftGivebg;
            }
        }

        public FadeInAndFadeOut GiftGivebgFade
        {
            get
            {
                mGiftGivebgFade = GiftGivebg.GetComponent<FadeInAndFadeOut>();
                if (mGiftGivebgFade == null)
                {
                    mGiftGivebgFade = GiftGivebg.AddComponent<FadeInAndFadeOut>();
                }
                return mGiftGivebgFade;
            }
        }
        public CanvasGroup GiftCanvasGroup
        {
            get
            {
                mGiftCanvasGroup = GiftGivebg.GetComponent<CanvasGroup>();
                if (mGiftCanvasGroup == null)
                {
                    mGiftCanvasGroup = GiftGivebg.AddComponent<CanvasGroup>();
                }
                return mGiftCanvasGroup;
            }
        }

    }
}
