/*
 * Gives other code lazy, cached access to the GameObjects and components of a UFO video screen and
 * its barrage panel, each found by a fixed child path under this component's transform. Each
 * public property checks its backing field, runs transform.Find on first use, stores the result
 * and returns the stored value on later reads, so a path is resolved only once while the cached
 * object lives. MeshResponse reads its component through UFOMesh and BarrageResponse through
 * InteractivityLive, and the two focus properties also initialise the widget they fetch. OnDestroy
 * drops most cached references when the component goes away.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.Utils;
using ValleTra.GALDELOR;

namespace ValleTra
{
    /// <summary>
    /// UFO相关的界面 
    /// </summary>
    public class UFOVideoView : MonoBehaviour
    {

        /** Video-弹幕***/
        // 弹幕-人数文本
        private Text mNumberBgText;

        //-----新增---
        // 弹幕-快捷短语文本列表
        private ArrayList mShortMsgObjects;
        /// <summary>
        /// Backing fields below stay null until their property is first read; a null field is what
        /// triggers the lookup.
        /// </summary>
        private GameObject mUfoXianshiqi;
        private GameObject mUfoPromptBgUp;
        private GameObject mUfoPromptBgUpText1;
        private GameObject mUfoPromptBgUpText2;
        private GameObject mUfoPromptBgUpText3;
        private GameObject mAnthologyListLoading;
        private GameObject mVoiceRecognition;
        //--------
        // 弹幕-人数(文本框)
        private GameObject mNumberBg;

        // 弹幕-输入框(弹幕)
        private GameObject mSquareBgThreesides2;
        /// <summary>
        /// Filled by SquareBgThreesides2Text, independently of the parent box's field.
        /// </summary>
        private GameObject mSquareBgThreesides2Text;
        // 弹幕-输入框(语音弹幕)
        private GameObject mSquareBgThreesides1;
        private GameObject mSquareBgThreesides1Text;
        // 弹幕-发送按钮(文本框)
        private GameObject mBarrageVoiceSend;
        // 弹幕-输入框(底图) 
        private GameObject mBg1;
        // 弹幕-警告图片（用来提示耳机断开) 
        private GameObject mBg1WarnImage;
        // 弹幕-输入框-InputField
        private InputFieldThreeD mBg1InputField;
        // 弹幕-输入框-底图2(弹幕底图)
        private GameObject mBg2;
        // 弹幕-发送语音弹幕/弹幕（按钮)
        private GameObject mBarrageVoiceBtn;
        // 弹幕-语音弹幕发送文字子按钮
        private GameObject mBarrageVoiceBtnText;
        // 弹幕-清空文字子按钮
        private GameObject mBarrageVoiceEmptied;
        // 弹幕-克隆区域-关闭按钮
        private GameObject mClose;
        //-----新增------
        private GameObject mCloseText;
        // 弹幕-框体-最外层(点击特效)
        private GameObject mBarragePanel;
        // 弹幕-指示标志"弹幕"
        private GameObject mBarrageSwitch;

        /** UFO相关界面 ***/
        // UFO模型
        private GameObject mUFOMesh;

        // UFO弹幕视频背景（互动直播)
        private GameObject mInteractivityLive;

        
        //登录蒙层
        private Utils.UILayerMask mLoginMask;

        /// <summary>
        /// The two MenuButtonNoMouseEvent fields are read from UFOMesh and InteractivityLive; the
        /// two focus widgets come from their collider children.
        /// </summary>
        private MenuButtonNoMouseEvent mMeshResponse;
        private MenuButtonNoMouseEvent mBarrageResponse;
        private YK_FocusWidget mUFOFocus;
        private YK_FocusWidget mUFOPanelFocus;

        /// <summary>
        /// Builds, on first read, a list of exactly ten GameObjects from barrageShortcutFocused1
        /// through barrageShortcutFocused10 under Bg2, in that order, so index 0 holds shortcut 1
        /// and index 9 holds shortcut 10. The list is assigned to the field before it is filled, so
        /// if a Find returns null and reading .gameObject throws, later reads return the entries
        /// added so far and never retry. ArrayList is not a Unity object, so its null check is a
        /// plain reference test.
        /// </summary>
        public ArrayList ShortMsgObjects
        {
            get
            {
                if (null == mShortMsgObjects)
                {
                    mShortMsgObjects = new ArrayList();
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused1").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused2").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused3").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused4").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused5").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused6").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused7").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused8").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused9").gameObject);
                    mShortMsgObjects.Add(transform.Find("InteractivityLive/barragePanel/Bg2/barrageShortcutFocused10").gameObject);
                }
                return mShortMsgObjects;
            }
        }
        /// <summary>
        /// Fetches the widget on UFO/Focus_Collider_UFO and calls InitWidget on it the first time,
        /// so callers get an initialised widget without calling InitWidget themselves; it runs
        /// again only if the field reads as null again.
        /// </summary>
        public YK_FocusWidget UFOFocusArea
        {
            get
            {
                if (null == mUFOFocus)
                {
                    mUFOFocus = transform.Find("UFO/Focus_Collider_UFO").GetComponent<YK_FocusWidget>();
                    mUFOFocus.InitWidget();
                }
                return mUFOFocus;
            }
        }

        /// <summary>
        /// Same pattern for the collider directly under InteractivityLive; this widget is separate
        /// from the UFO one and is initialised on its own first read.
        /// </summary>
        public YK_FocusWidget UFOFocusPanelArea
        {
            get
            {
                if (null == mUFOPanelFocus)
                {
                    mUFOPanelFocus = transform.Find("InteractivityLive/Focus_Collider").GetComponent<YK_FocusWidget>();
                    mUFOPanelFocus.InitWidget();
                }
                return mUFOPanelFocus;
            }
        }

        /// <summary>
        /// This path lies under the UFO model rather than InteractivityLive.
        /// </summary>
        public GameObject UfoXianshiqi
        {
            get
            {
                // Unity's overloaded == treats a destroyed GameObject as null, so if the cached
                // object has been destroyed this check runs Find again instead of returning the
                // dead reference.
                if (null == mUfoXianshiqi)
                {
                    // If the child is missing, Find returns null and reading .gameObject throws
                    // NullReferenceException; the field stays null, so the next read tries again.
                    mUfoXianshiqi = transform.Find("UFO/UFO_xianshiqi").gameObject;
                }
                return mUfoXianshiqi;
            }
        }

        /// <summary>
        /// Prompt container directly under InteractivityLive; its three Text children are exposed
        /// by UfoPromptBgUpText1 to UfoPromptBgUpText3.
        /// </summary>
        public GameObject UfoPromptBgUp
        {
            get
            {
                if (null == mUfoPromptBgUp)
                {
                    mUfoPromptBgUp = transform.Find("InteractivityLive/ufoPromptBgUp").gameObject;
                }
                return mUfoPromptBgUp;
            }
        }

        /// <summary>
        /// Mask sits directly under this transform, outside InteractivityLive. If it carries no
        /// UILayerMask, GetComponent yields null and the lookup repeats on every read.
        /// </summary>
        public Utils.UILayerMask LoginMask
        {
            get
            {
                if (mLoginMask == null)
                {
                    mLoginMask = transform.Find("Mask").GetComponent<Utils.UILayerMask>();
                }
                return mLoginMask;
            }
        }

        /// <summary>
        /// The three prompt texts share the UfoPromptBgUp path but are cached separately, so
        /// reading one resolves neither the others nor the parent.
        /// </summary>
        public GameObject UfoPromptBgUpText1
        {
            get
            {
                if (null == mUfoPromptBgUpText1)
                {
                    mUfoPromptBgUpText1 = transform.Find("InteractivityLive/ufoPromptBgUp/Text1").gameObject;
                }
                return mUfoPromptBgUpText1;
            }
        }

        public GameObject UfoPromptBgUpText2
        {
            get
            {
                if (null == mUfoPromptBgUpText2)
                {
                    mUfoPromptBgUpText2 = transform.Find("InteractivityLive/ufoPromptBgUp/Text2").gameObject;
                }
                return mUfoPromptBgUpText2;
            }
        }

        public GameObject UfoPromptBgUpText3
        {
            get
            {
                if (null == mUfoPromptBgUpText3)
                {
                    mUfoPromptBgUpText3 = transform.Find("InteractivityLive/ufoPromptBgUp/Text3").gameObject;
                }
                return mUfoPromptBgUpText3;
            }
        }

        /// <summary>
        /// A direct child of InteractivityLive, resolved independently of the prompt objects.
        /// </summary>
        public GameObject AnthologyListLoading
        {
            get
            {
                if (null == mAnthologyListLoading)
                {
                    mAnthologyListLoading = transform.Find("InteractivityLive/anthologyListLoading").gameObject;
                }
                return mAnthologyListLoading;
            }
        }
        /// <summary>
        /// The child name contains a space, so the path string must match it exactly.
        /// </summary>
        public GameObject VoiceRecognition
        {
            get
            {
                if (null == mVoiceRecognition)
                {
                    mVoiceRecognition = transform.Find("InteractivityLive/Voice Recognition").gameObject;
                }
                return mVoiceRecognition;
            }
        }

        /// <summary>
        /// numberBg is the container; NumberBgText reaches into its number child for the Text
        /// component.
        /// </summary>
        public GameObject NumberBg
        {
            get
            {
                if (null == mNumberBg)
                {
                    mNumberBg = transform.Find("InteractivityLive/barragePanel/numberBg").gameObject;
                }
                return mNumberBg;
            }
        }

        /// <summary>
        /// Returns the Text component, not the GameObject; if number has no Text, GetComponent
        /// yields null and the lookup repeats on each read.
        /// </summary>
        public Text NumberBgText
        {
            get
            {
                if (null == mNumberBgText)
                {
                    mNumberBgText = transform.Find("InteractivityLive/barragePanel/numberBg/number").gameObject.GetComponent<Text>();
                }
                return mNumberBgText;
            }
        }

        /// <summary>
        /// SquareBgThreesides2 and SquareBgThreesides1 are sibling boxes under barragePanel, each
        /// with its own Text child exposed by a separate property.
        /// </summary>
        public GameObject SquareBgThreesides2
        {
            get
            {
                if (null == mSquareBgThreesides2)
                {
                    mSquareBgThreesides2 = transform.Find("InteractivityLive/barragePanel/squareBgThreesides2").gameObject;
                }
                return mSquareBgThreesides2;
            }
        }
        public GameObject SquareBgThreesides2Text
        {
            get
            {
                if (null == mSquareBgThreesides2Text)
                {
                    mSquareBgThreesides2Text = transform.Find("InteractivityLive/barragePanel/squareBgThreesides2/Text").gameObject;
                }
                return mSquareBgThreesides2Text;
            }
        }

        public GameObject SquareBgThreesides1
        {
            get
            {
                if (null == mSquareBgThreesides1)
                {
                    mSquareBgThreesides1 = transform.Find("InteractivityLive/barragePanel/squareBgThreesides1").gameObject;
                }
                return mSquareBgThreesides1;
            }
        }
        public GameObject SquareBgThreesides1Text
        {
            get
            {
                if (null == mSquareBgThreesides1Text)
                {
                    mSquareBgThreesides1Text = transform.Find("InteractivityLive/barragePanel/squareBgThreesides1/Text").gameObject;
                }
                return mSquareBgThreesides1Text;
            }
        }

        /// <summary>
        /// Found by its full path rather than through the Bg1 property, so the two lookups stay
        /// independent.
        /// </summary>
        public GameObject BarrageVoiceSend
        {
            get
            {
                if (null == mBarrageVoiceSend)
                {
                    mBarrageVoiceSend = transform.Find("InteractivityLive/barragePanel/Bg1/barrageVoiceSend").gameObject;
                }
                return mBarrageVoiceSend;
            }
        }

        /// <summary>
        /// Bg1 is the parent of BarrageVoiceSend, WarnImage and InputField, each resolved by its
        /// own getter using the full path.
        /// </summary>
        public GameObject Bg1
        {
            get
            {
                if (null == mBg1)
                {
                    mBg1 = transform.Find("InteractivityLive/barragePanel/Bg1").gameObject;
                }
                return mBg1;
            }
        }

        public GameObject Bg1WarnImage
        {
            get
            {
                if (null == mBg1WarnImage)
                {
                    mBg1WarnImage = transform.Find("InteractivityLive/barragePanel/Bg1/WarnImage").gameObject;
                }
                return mBg1WarnImage;
            }
        }

        /// <summary>
        /// Unlike the GameObject getters, this one tolerates a missing InputField child: it checks
        /// the Find result before use and returns null instead of throwing, leaving the field null
        /// so later reads look again. The local named transform shadows the inherited property,
        /// which is why the lookup goes through this.transform.
        /// </summary>
        public InputFieldThreeD Bg1InputField
        {
            get
            {
                if (null == mBg1InputField)
                {
                    Transform transform = this.transform.Find("InteractivityLive/barragePanel/Bg1/InputField");
                    if (null != transform)
                    {
                        mBg1InputField = transform.gameObject.GetComponent<InputFieldThreeD>();
                    }
                }
                return mBg1InputField;
            }
        }


        /// <summary>
        /// Bg2 is the parent of the ten shortcut objects, but ShortMsgObjects resolves them by its
        /// own paths, not through this property.
        /// </summary>
        public GameObject Bg2
        {
            get
            {
                if (null == mBg2)
                {
                    mBg2 = transform.Find("InteractivityLive/barragePanel/Bg2").gameObject;
                }
                return mBg2;
            }
        }

        /// <summary>
        /// The button and its Text child are cached separately; reading the text does not resolve
        /// the button.
        /// </summary>
        public GameObject BarrageVoiceBtn
        {
            get
            {
                if (null == mBarrageVoiceBtn)
                {
                    mBarrageVoiceBtn = transform.Find("InteractivityLive/barragePanel/barrageVoiceBtn").gameObject;
                }
                return mBarrageVoiceBtn;
            }
        }
        public GameObject BarrageVoiceBtnText
        {
            get
            {
                if (null == mBarrageVoiceBtnText)
                {
                    mBarrageVoiceBtnText = transform.Find("InteractivityLive/barragePanel/barrageVoiceBtn/Text").gameObject;
                }
                return mBarrageVoiceBtnText;
            }
        }
        public GameObject BarrageVoiceEmptied
        {
            get
            {
                if (null == mBarrageVoiceEmptied)
                {
                    mBarrageVoiceEmptied = transform.Find("InteractivityLive/barragePanel/barrageVoiceEmptied").gameObject;
                }
                return mBarrageVoiceEmptied;
            }
        }

        /// <summary>
        /// CloseText below is the Text child of this Close object under barragePanel.
        /// </summary>
        public GameObject Close
        {
            get
            {
                if (null == mClose)
                {
                    mClose = transform.Find("InteractivityLive/barragePanel/Close").gameObject;
                }
                return mClose;
            }
        }

        public GameObject CloseText
        {
            get
            {
                if (null == mCloseText)
                {
                    mCloseText = transform.Find("InteractivityLive/barragePanel/Close/Text").gameObject;
                }
                return mCloseText;
            }
        }

        /// <summary>
        /// Resolves the barragePanel container itself; the other barrage getters reach inside it by
        /// full path rather than through this cached object.
        /// </summary>
        public GameObject BarragePanel
        {
            get
            {
                if (null == mBarragePanel)
                {
                    mBarragePanel = transform.Find("InteractivityLive/barragePanel").gameObject;
                }
                return mBarragePanel;
            }
        }
        /// <summary>
        /// barrageSwitch is a sibling of barragePanel under InteractivityLive, so deactivating
        /// barragePanel leaves it active.
        /// </summary>
        public GameObject BarrageSwitch
        {
            get
            {
                if (null == mBarrageSwitch)
                {
                    mBarrageSwitch = transform.Find("InteractivityLive/barrageSwitch").gameObject;
                }
                return mBarrageSwitch;
            }
        }

        /// <summary>
        /// Returns the UFO root itself, whose children include UfoXianshiqi and the UFO focus
        /// collider.
        /// </summary>
        public GameObject UFOMesh
        {
            get
            {
                if (null == mUFOMesh)
                {
                    mUFOMesh = transform.Find("UFO").gameObject;
                }
                return mUFOMesh;
            }
        }

        /// <summary>
        /// Reads the component through the UFOMesh property, so it forces that lookup first and
        /// shares its failure: if UFO is missing, this throws before GetComponent runs.
        /// </summary>
        public MenuButtonNoMouseEvent MeshResponse
        {
            get
            {
                if (null == mMeshResponse)
                {
                    mMeshResponse = UFOMesh.GetComponent<MenuButtonNoMouseEvent>();
                }
                return mMeshResponse;
            }
        }

        /// <summary>
        /// Every path above that starts with InteractivityLive points inside this same child.
        /// </summary>
        public GameObject InteractivityLive
        {
            get
            {
                if (null == mInteractivityLive)
                {
                    mInteractivityLive = transform.Find("InteractivityLive").gameObject;
                }
                return mInteractivityLive;
            }
        }

        /// <summary>
        /// Same pattern as MeshResponse, built on InteractivityLive; a null from GetComponent means
        /// the lookup repeats on later reads.
        /// </summary>
        public MenuButtonNoMouseEvent BarrageResponse
        {
            get
            {
                if (null == mBarrageResponse)
                {
                    mBarrageResponse = InteractivityLive.GetComponent<MenuButtonNoMouseEvent>();
                }
                return mBarrageResponse;
            }
        }

        /// <summary>
        /// Unity calls this when the component or its GameObject is destroyed; it sets the listed
        /// cached fields to null so the view stops holding them.
        /// </summary>
        void OnDestroy()
        {
            // Nulling the list drops only this view's reference to it; the GameObjects inside are
            // not destroyed here.
            mShortMsgObjects = null;
            mUfoXianshiqi = null;
            mUfoPromptBgUp = null;
            mUfoPromptBgUpText1 = null;
            mUfoPromptBgUpText2 = null;
            mUfoPromptBgUpText3 = null;
            mAnthologyListLoading = null;
            mVoiceRecognition = null;
            mNumberBg = null;
            mNumberBgText = null;
            mSquareBgThreesides2 = null;
            mSquareBgThreesides2Text = null;
            mSquareBgThreesides1 = null;
            mSquareBgThreesides1Text = null;
            mBarrageVoiceSend = null;
            mBg1 = null;
            mBg1WarnImage = null;
            mBg1InputField = null;
            mBg2 = null;
            mBarrageVoiceBtn = null;
            mBarrageVoiceBtnText = null;
            mBarrageVoiceEmptied = null;
            mClose = null;
            mCloseText = null;
            mBarragePanel = null;
            mBarrageSwitch = null;
            mUFOMesh = null;
            mMeshResponse = null;
            mInteractivityLive = null;
            mBarrageResponse = null;
        }
    }
}
