/*
 * Exposes the voice input UI's child objects through properties that find each one by hierarchy
 * path on first read and cache it in a backing field. The button, mask and animation objects are
 * found relative to this transform. The text, arrow and delete objects are found under the text
 * background, so reading any of those three resolves TextView first. Nothing is looked up before a
 * property is read, and OnDestroy drops every cached reference.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra.Utils;
using ValleTra.YKUI;

namespace ValleTra
{
    public class VoiceView : MonoBehaviour
    {
        private MenuButton mVocieBtn;

        private Text mVoiceText;

        private GameObject mTextView;

        private GameObject mArrowView;

        private GameObject mDeleteBtn;

        private UILayerMask mLoginMask;

        private GameObject mVoiceAnimationCBCK;

        private GameObject mVoiceAnimationYK;

        private GameObject mBeforeListenVoiceAnimationCBCK;

        public MenuButton VoiceBtn
        {
            get {
                // Unity's overloaded == also treats a destroyed component as null, so a cached
                // reference to a destroyed button triggers a fresh lookup on the next read.
                if (mVocieBtn == null)
                {
                    // Find returns null when the path is absent, so a renamed or moved child makes
                    // this chained call throw instead of returning null.
                    mVocieBtn = transform.Find("layout/beautyliveBtnVoice").GetComponent<MenuButton>();
                }

                return mVocieBtn;
            }
        }

        public GameObject TextView
        {
            get
            {
                if (mTextView == null)
                {
                    mTextView = transform.Find("layout/beautyliveVoiceTextBg").gameObject;
                }
                return mTextView;
            }
        }

        public Text VoiceText
        {
            get
            {
                if (mVoiceText == null)
                {
                    // Goes through TextView, so the background object is found and cached first if
                    // it has not been yet.
                    mVoiceText = TextView.transform.Find("Text").GetComponent<Text>();
                }
                return mVoiceText;
            }
        }

        public GameObject ArrowView
        {
            get
            {
                if (mArrowView == null)
                {
                    // The arrow and delete objects are searched under the text background, not
                    // under "layout", so moving them in the hierarchy breaks these paths.
                    mArrowView = TextView.transform.Find("beautyliveBtnTextArrow").gameObject;
                }
                return mArrowView;
            }
        }

        public GameObject DeleteBtn
        {
            get
            {
                if (mDeleteBtn == null)
                {
                    mDeleteBtn = TextView.transform.Find("beautyliveVoiceDelete").gameObject;
                }
                return mDeleteBtn;
            }
        }

        public UILayerMask LoginMask
        {
            get
            {
                if (mLoginMask == null)
                {
                    // The mask sits directly under this transform rather than under "layout".
                    mLoginMask = transform.Find("Mask").GetComponent<UILayerMask>();
                }
                return mLoginMask;
            }
        }

        public GameObject VoiceAnimationCBCK
        {
            get
            {
                if (mVoiceAnimationCBCK == null)
                {
                    mVoiceAnimationCBCK = transform.Find("layout/beautyliveVoiceAnimationCBCK").gameObject;
                }
                return mVoiceAnimationCBCK;
            }
        }

        public GameObject VoiceAnimationYK
        {
            get
            {
                if (mVoiceAnimationYK == null)
                {
                    mVoiceAnimationYK = transform.Find("layout/beautyliveVoiceAnimationYK").gameObject;
                }
                return mVoiceAnimationYK;
            }
        }

        public GameObject BeforeListenVoiceAnimationCBCK
        {
            get
            {
                if (mBeforeListenVoiceAnimationCBCK == null)
                {
                    mBeforeListenVoiceAnimationCBCK = transform.Find("layout/beforeListenVoiceAnimationCBCK").gameObject;
                }
                return mBeforeListenVoiceAnimationCBCK;
            }
        }

        /// <summary>
        /// Releases every cached child reference when this component is destroyed.
        /// </summary>
        void OnDestroy()
        {
            mVocieBtn = null;
            mVoiceText = null;
            mTextView = null;
            mArrowView = null;
            mDeleteBtn = null;
            mLoginMask = null;
            mVoiceAnimationCBCK = null;
            mVoiceAnimationYK = null;
            mBeforeListenVoiceAnimationCBCK = null;
        }
    }
}
