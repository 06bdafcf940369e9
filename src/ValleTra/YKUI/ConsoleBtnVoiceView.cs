/*
 * Exposes named parts of a voice button's UI hierarchy as properties. Each property is looked up
 * on first read by searching beneath this component's own transform, and the result is kept in a
 * private field. Every getter goes through MyTransform, so all searches are relative to the
 * GameObject this component sits on. Paths containing a slash reach grandchildren, such as the
 * five numbered ring effects under one parent. A child is only searched for when its property is
 * first read, so callers may read the properties in any order once the hierarchy exists.
 */
namespace ValleTra.YKUI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ConsoleBtnVoiceView : MonoBehaviour
    {
        /// <summary>
        /// Cache fields for the lazy properties below. A null value means the child has not been
        /// found yet, so the next read of the property searches again.
        /// </summary>
        private Text consoleBtnVoiceNonetText;
        private Image consoleBtnVoiceNonetIcon;
        private Transform myTransform;
        /// <summary>
        /// After the leading consoleBtnVoice_ prefix, each underscore-separated segment names one
        /// level of the path given to Find. For example,
        /// ..._consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect1 maps to
        /// "consoleBtnVoiceSelectedRingEffect/consoleBtnVoiceSelectedRingEffect1".
        /// </summary>
        private Transform consoleBtnVoice_consoleBtnVoiceSelectedRingEffect;
        private Transform consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect1;
        private Transform consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect2;
        private Transform consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect3;
        private Transform consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect4;
        private Transform consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect5;
        private Transform consoleBtnVoice_consoleBtnVoiceSendBg;
        private Transform consoleBtnVoice_consoleBtnVoiceSendBg_consoleBtnVoiceSendIcon;
        private Transform consoleBtnVoice_consoleBtnVoiceTextBg;
        private Transform consoleBtnVoice_consoleBtnVoiceTextBg_consoleBtnVoiceTextBgArrow;
        private Transform consoleBtnVoice_consoleBtnVoiceText;
        private Transform consoleBtnVoice_consoleBtnVoiceCloseBg;
        private Transform consoleBtnVoice_consoleBtnVoiceCloseBg_consoleBtnVoiceCloseIcon;

        /// <summary>
        /// Finds the direct child consoleBtnVoiceNonetIcon and caches its Image. If that child is
        /// absent, Find returns null and the GetComponent call throws instead of returning null.
        /// </summary>
        public Image ConsoleBtnVoiceNonetIcon
        {
            get
            {
                // Unity overloads == for its objects, so a cached Image whose object has been
                // destroyed also tests as null and triggers a fresh lookup.
                if (this.consoleBtnVoiceNonetIcon == null)
                {
                    this.consoleBtnVoiceNonetIcon = this.MyTransform.Find("consoleBtnVoiceNonetIcon").GetComponent<Image>();
                }
                return this.consoleBtnVoiceNonetIcon;
            }
        }

        /// <summary>
        /// Same lazy pattern as the icon, but reads the Text component of the direct child
        /// consoleBtnVoiceNonetText.
        /// </summary>
        public Text ConsoleBtnVoiceNonetText
        {
            get
            {
                if (this.consoleBtnVoiceNonetText == null)
                {
                    this.consoleBtnVoiceNonetText = this.MyTransform.Find("consoleBtnVoiceNonetText").GetComponent<Text>();
                }
                return this.consoleBtnVoiceNonetText;
            }
        }

        /// <summary>
        /// Returns the Transform itself rather than a component, so a missing child hands null to
        /// the caller with no exception. The field then stays null and every later read repeats the
        /// Find.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceCloseBg
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceCloseBg == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceCloseBg = this.MyTransform.Find("consoleBtnVoiceCloseBg");
                }
                return this.consoleBtnVoice_consoleBtnVoiceCloseBg;
            }
        }

        /// <summary>
        /// The slash makes Find descend, so consoleBtnVoiceCloseIcon is only looked for under the
        /// child consoleBtnVoiceCloseBg. This lookup runs from MyTransform and does not need
        /// ConsoleBtnVoice_consoleBtnVoiceCloseBg to have been read first.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceCloseBg_consoleBtnVoiceCloseIcon
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceCloseBg_consoleBtnVoiceCloseIcon == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceCloseBg_consoleBtnVoiceCloseIcon = this.MyTransform.Find("consoleBtnVoiceCloseBg/consoleBtnVoiceCloseIcon");
                }
                return this.consoleBtnVoice_consoleBtnVoiceCloseBg_consoleBtnVoiceCloseIcon;
            }
        }

        /// <summary>
        /// Parent of the five numbered ring effect children below. Reading it does not fill their
        /// caches, because each of them does its own search from MyTransform.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect = this.MyTransform.Find("consoleBtnVoiceSelectedRingEffect");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect;
            }
        }

        /// <summary>
        /// First of five ring effect lookups that differ only in the trailing digit, 1 to 5, of the
        /// child name under consoleBtnVoiceSelectedRingEffect.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect1
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect1 == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect1 = this.MyTransform.Find("consoleBtnVoiceSelectedRingEffect/consoleBtnVoiceSelectedRingEffect1");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect1;
            }
        }

        public Transform ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect2
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect2 == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect2 = this.MyTransform.Find("consoleBtnVoiceSelectedRingEffect/consoleBtnVoiceSelectedRingEffect2");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect2;
            }
        }

        public Transform ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect3
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect3 == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect3 = this.MyTransform.Find("consoleBtnVoiceSelectedRingEffect/consoleBtnVoiceSelectedRingEffect3");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect3;
            }
        }

        public Transform ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect4
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect4 == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect4 = this.MyTransform.Find("consoleBtnVoiceSelectedRingEffect/consoleBtnVoiceSelectedRingEffect4");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect4;
            }
        }

        public Transform ConsoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect5
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect5 == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect5 = this.MyTransform.Find("consoleBtnVoiceSelectedRingEffect/consoleBtnVoiceSelectedRingEffect5");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSelectedRingEffect_consoleBtnVoiceSelectedRingEffect5;
            }
        }

        /// <summary>
        /// Direct child lookup. The send icon property below searches under the same parent by path
        /// rather than through this cached Transform.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceSendBg
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSendBg == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSendBg = this.MyTransform.Find("consoleBtnVoiceSendBg");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSendBg;
            }
        }

        public Transform ConsoleBtnVoice_consoleBtnVoiceSendBg_consoleBtnVoiceSendIcon
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceSendBg_consoleBtnVoiceSendIcon == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceSendBg_consoleBtnVoiceSendIcon = this.MyTransform.Find("consoleBtnVoiceSendBg/consoleBtnVoiceSendIcon");
                }
                return this.consoleBtnVoice_consoleBtnVoiceSendBg_consoleBtnVoiceSendIcon;
            }
        }

        /// <summary>
        /// consoleBtnVoiceText is searched as a direct child, not under consoleBtnVoiceTextBg, so
        /// the hierarchy must keep the text and its background as siblings.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceText
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceText == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceText = this.MyTransform.Find("consoleBtnVoiceText");
                }
                return this.consoleBtnVoice_consoleBtnVoiceText;
            }
        }

        public Transform ConsoleBtnVoice_consoleBtnVoiceTextBg
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceTextBg == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceTextBg = this.MyTransform.Find("consoleBtnVoiceTextBg");
                }
                return this.consoleBtnVoice_consoleBtnVoiceTextBg;
            }
        }

        /// <summary>
        /// Found only as a child of consoleBtnVoiceTextBg. If the arrow is moved out of that
        /// background, this property returns null.
        /// </summary>
        public Transform ConsoleBtnVoice_consoleBtnVoiceTextBg_consoleBtnVoiceTextBgArrow
        {
            get
            {
                if (this.consoleBtnVoice_consoleBtnVoiceTextBg_consoleBtnVoiceTextBgArrow == null)
                {
                    this.consoleBtnVoice_consoleBtnVoiceTextBg_consoleBtnVoiceTextBgArrow = this.MyTransform.Find("consoleBtnVoiceTextBg/consoleBtnVoiceTextBgArrow");
                }
                return this.consoleBtnVoice_consoleBtnVoiceTextBg_consoleBtnVoiceTextBgArrow;
            }
        }

        /// <summary>
        /// Caches the component's own transform. Every other property in this class starts its
        /// search from here, so all of them depend on the GameObject this component is attached to.
        /// </summary>
        public Transform MyTransform
        {
            get
            {
                if (this.myTransform == null)
                {
                    // The cached value is the Transform of this MonoBehaviour's GameObject, read
                    // once and then reused by every lookup.
                    this.myTransform = base.transform;
                }
                return this.myTransform;
            }
        }
    }
}
