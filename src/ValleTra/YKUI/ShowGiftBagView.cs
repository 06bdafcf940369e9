/*
 * Gives other code cached, typed access to the gift-bag panel's child objects, found by hierarchy
 * path below the object this component sits on. Apart from MyTransform, each property fills a
 * private field from a Transform.Find lookup on its first read and returns that stored value on
 * later reads. The first region returns raw Transform handles for the whole panel tree. The second
 * region resolves shorter paths and returns a GameObject, RawImage and Text components taken from
 * them. Nothing here changes the hierarchy or holds other state, so callers read these properties
 * and act on the returned objects themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Declares no serialized fields and no Unity message methods. Its only state is the lazy cache
    /// fields, so the component needs no setup beyond the expected child names existing below it
    /// when a property is first read.
    /// </summary>
    public class ShowGiftBagView : MonoBehaviour
    {
        #region 对象缓存
        /// <summary>
        /// Backing field for the component's own transform. Every lookup below starts from this
        /// Transform, so each path string is relative to this object and not to the scene root.
        /// </summary>
        private Transform myTransform;
        /// <summary>
        /// Wraps the inherited transform property so that the dozens of getters below share one
        /// stored reference instead of each going through the property.
        /// </summary>
        public Transform MyTransform
        {
            get
            {
                // Unity overloads == for engine objects, so a destroyed object also compares equal
                // to null and would be fetched again here. The first read stores transform and
                // later reads return the field directly.
                if (myTransform == null) { myTransform = transform; }
                return myTransform;
            }
        }
        /// <summary>
        /// Cache for the root of the tab, background and scroll-bar textures. Like every field in
        /// this region it starts null and is filled only by its own getter.
        /// </summary>
        private Transform showGiftBag_showGiftTextures;
        public Transform ShowGiftBag_showGiftTextures
        {
            get
            {
                // Transform.Find returns null when no child matches. That null is written back
                // into the field, so a missing child is searched for again on every read rather
                // than being remembered as a miss.
                if (showGiftBag_showGiftTextures == null) { showGiftBag_showGiftTextures = MyTransform.Find("showGiftTextures"); }
                return showGiftBag_showGiftTextures;
            }
        }
        /// <summary>
        /// The two background children get separate fields. Reading ShowGiftBag_showGiftTextures
        /// first is not needed, because each getter repeats the full path from MyTransform.
        /// </summary>
        private Transform showGiftBag_showGiftTextures_showGiftBg1;
        public Transform ShowGiftBag_showGiftTextures_showGiftBg1
        {
            get
            {
                // A slash-separated path walks one child name per segment. Renaming a level such
                // as showGiftTextures breaks every property whose path passes through it, not only
                // the property named after that level.
                if (showGiftBag_showGiftTextures_showGiftBg1 == null) { showGiftBag_showGiftTextures_showGiftBg1 = MyTransform.Find("showGiftTextures/showGiftBg1"); }
                return showGiftBag_showGiftTextures_showGiftBg1;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftBg2;
        public Transform ShowGiftBag_showGiftTextures_showGiftBg2
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftBg2 == null) { showGiftBag_showGiftTextures_showGiftBg2 = MyTransform.Find("showGiftTextures/showGiftBg2"); }
                return showGiftBag_showGiftTextures_showGiftBg2;
            }
        }
        /// <summary>
        /// The tab textures come in Normal and Selected pairs with matching middle names (Routine,
        /// Exclusive, Luxury, Knapsack). Each of the eight has its own field and lookup, so caching
        /// one variant does not fill its partner.
        /// </summary>
        private Transform showGiftBag_showGiftTextures_showGiftTabRoutineNormal;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabRoutineNormal
        {
            get
            {
                // Transform.Find also matches inactive children. A Normal texture can therefore be
                // fetched while it is hidden and its Selected partner is shown, or the other way
                // round.
                if (showGiftBag_showGiftTextures_showGiftTabRoutineNormal == null) { showGiftBag_showGiftTextures_showGiftTabRoutineNormal = MyTransform.Find("showGiftTextures/showGiftTabRoutineNormal"); }
                return showGiftBag_showGiftTextures_showGiftTabRoutineNormal;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftTabExclusiveNormal;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabExclusiveNormal
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabExclusiveNormal == null) { showGiftBag_showGiftTextures_showGiftTabExclusiveNormal = MyTransform.Find("showGiftTextures/showGiftTabExclusiveNormal"); }
                return showGiftBag_showGiftTextures_showGiftTabExclusiveNormal;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftTabLuxuryNormal;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabLuxuryNormal
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabLuxuryNormal == null) { showGiftBag_showGiftTextures_showGiftTabLuxuryNormal = MyTransform.Find("showGiftTextures/showGiftTabLuxuryNormal"); }
                return showGiftBag_showGiftTextures_showGiftTabLuxuryNormal;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftTabKnapsackNormal;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabKnapsackNormal
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabKnapsackNormal == null) { showGiftBag_showGiftTextures_showGiftTabKnapsackNormal = MyTransform.Find("showGiftTextures/showGiftTabKnapsackNormal"); }
                return showGiftBag_showGiftTextures_showGiftTabKnapsackNormal;
            }
        }
        /// <summary>
        /// The Selected variants sit under the same parent as the Normal ones and differ only by
        /// suffix. A new tab needs a matching pair of field, property and path string in the same
        /// form.
        /// </summary>
        private Transform showGiftBag_showGiftTextures_showGiftTabRoutineSelected;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabRoutineSelected
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabRoutineSelected == null) { showGiftBag_showGiftTextures_showGiftTabRoutineSelected = MyTransform.Find("showGiftTextures/showGiftTabRoutineSelected"); }
                return showGiftBag_showGiftTextures_showGiftTabRoutineSelected;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftTabExclusiveSelected;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabExclusiveSelected
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabExclusiveSelected == null) { showGiftBag_showGiftTextures_showGiftTabExclusiveSelected = MyTransform.Find("showGiftTextures/showGiftTabExclusiveSelected"); }
                return showGiftBag_showGiftTextures_showGiftTabExclusiveSelected;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftTabLuxurySelected;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabLuxurySelected
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabLuxurySelected == null) { showGiftBag_showGiftTextures_showGiftTabLuxurySelected = MyTransform.Find("showGiftTextures/showGiftTabLuxurySelected"); }
                return showGiftBag_showGiftTextures_showGiftTabLuxurySelected;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftTabKnapsackSelected;
        public Transform ShowGiftBag_showGiftTextures_showGiftTabKnapsackSelected
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftTabKnapsackSelected == null) { showGiftBag_showGiftTextures_showGiftTabKnapsackSelected = MyTransform.Find("showGiftTextures/showGiftTabKnapsackSelected"); }
                return showGiftBag_showGiftTextures_showGiftTabKnapsackSelected;
            }
        }
        /// <summary>
        /// This scroll-bar child and the next one are different children with different names. The
        /// path string has to match the child's name in the hierarchy exactly for the lookup to
        /// succeed.
        /// </summary>
        private Transform showGiftBag_showGiftTextures_showGiftlauncherScrollBar;
        public Transform ShowGiftBag_showGiftTextures_showGiftlauncherScrollBar
        {
            get
            {
                // Same lazy pattern: one search on first read, then the field is returned while it
                // stays non-null.
                if (showGiftBag_showGiftTextures_showGiftlauncherScrollBar == null) { showGiftBag_showGiftTextures_showGiftlauncherScrollBar = MyTransform.Find("showGiftTextures/showGiftlauncherScrollBar"); }
                return showGiftBag_showGiftTextures_showGiftlauncherScrollBar;
            }
        }
        private Transform showGiftBag_showGiftTextures_showGiftlScrollBar;
        public Transform ShowGiftBag_showGiftTextures_showGiftlScrollBar
        {
            get
            {
                if (showGiftBag_showGiftTextures_showGiftlScrollBar == null) { showGiftBag_showGiftTextures_showGiftlScrollBar = MyTransform.Find("showGiftTextures/showGiftlScrollBar"); }
                return showGiftBag_showGiftTextures_showGiftlScrollBar;
            }
        }
        /// <summary>
        /// Root of the close-prompt textures. Its background and icon below are reached through
        /// their own full paths, not through this property.
        /// </summary>
        private Transform showGiftBag_showGiftPromptCloseTextures;
        public Transform ShowGiftBag_showGiftPromptCloseTextures
        {
            get
            {
                if (showGiftBag_showGiftPromptCloseTextures == null) { showGiftBag_showGiftPromptCloseTextures = MyTransform.Find("showGiftPromptCloseTextures"); }
                return showGiftBag_showGiftPromptCloseTextures;
            }
        }
        /// <summary>
        /// The background and the icon of the close prompt each keep their own cache. Both depend
        /// on the showGiftPromptCloseTextures level keeping its name.
        /// </summary>
        private Transform showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseBg;
        public Transform ShowGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseBg
        {
            get
            {
                if (showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseBg == null) { showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseBg = MyTransform.Find("showGiftPromptCloseTextures/showGiftPromptCloseBg"); }
                return showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseBg;
            }
        }
        private Transform showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseIcon;
        public Transform ShowGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseIcon
        {
            get
            {
                if (showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseIcon == null) { showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseIcon = MyTransform.Find("showGiftPromptCloseTextures/showGiftPromptCloseIcon"); }
                return showGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseIcon;
            }
        }
        /// <summary>
        /// Root for the money display, the recharge and give buttons, the give toast, two
        /// number-list buttons and NumberListPanel. The properties that follow are grouped under
        /// this prefix.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures;
        public Transform ShowGiftBag_showGiftBtnTextures
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures == null) { showGiftBag_showGiftBtnTextures = MyTransform.Find("showGiftBtnTextures"); }
                return showGiftBag_showGiftBtnTextures;
            }
        }
        /// <summary>
        /// UserMoney is an intermediate level. The money value and its icon below are found through
        /// it.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_UserMoney;
        public Transform ShowGiftBag_showGiftBtnTextures_UserMoney
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_UserMoney == null) { showGiftBag_showGiftBtnTextures_UserMoney = MyTransform.Find("showGiftBtnTextures/UserMoney"); }
                return showGiftBag_showGiftBtnTextures_UserMoney;
            }
        }
        /// <summary>
        /// A three-segment path: showGiftBtnTextures, then UserMoney, then showGiftBtnMoney. A
        /// failure at any segment yields null and leaves this field empty.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoney;
        public Transform ShowGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoney
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoney == null) { showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoney = MyTransform.Find("showGiftBtnTextures/UserMoney/showGiftBtnMoney"); }
                return showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoney;
            }
        }
        private Transform showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoneyIcon;
        public Transform ShowGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoneyIcon
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoneyIcon == null) { showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoneyIcon = MyTransform.Find("showGiftBtnTextures/UserMoney/showGiftBtnMoneyIcon"); }
                return showGiftBag_showGiftBtnTextures_UserMoney_showGiftBtnMoneyIcon;
            }
        }
        /// <summary>
        /// The recharge and give buttons are cached as bare Transforms. Getting a Button or another
        /// component from them is left to the caller.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_showGiftBtnRecharge;
        public Transform ShowGiftBag_showGiftBtnTextures_showGiftBtnRecharge
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_showGiftBtnRecharge == null) { showGiftBag_showGiftBtnTextures_showGiftBtnRecharge = MyTransform.Find("showGiftBtnTextures/showGiftBtnRecharge"); }
                return showGiftBag_showGiftBtnTextures_showGiftBtnRecharge;
            }
        }
        /// <summary>
        /// The give button and the give toast below are siblings under showGiftBtnTextures, each
        /// with its own cache entry.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_showGiftBtnGive;
        public Transform ShowGiftBag_showGiftBtnTextures_showGiftBtnGive
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_showGiftBtnGive == null) { showGiftBag_showGiftBtnTextures_showGiftBtnGive = MyTransform.Find("showGiftBtnTextures/showGiftBtnGive"); }
                return showGiftBag_showGiftBtnTextures_showGiftBtnGive;
            }
        }
        /// <summary>
        /// The toast Transform is returned whether or not the toast object is currently active,
        /// since Find also reaches inactive children.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_showGiftBtnGiveToast;
        public Transform ShowGiftBag_showGiftBtnTextures_showGiftBtnGiveToast
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_showGiftBtnGiveToast == null) { showGiftBag_showGiftBtnTextures_showGiftBtnGiveToast = MyTransform.Find("showGiftBtnTextures/showGiftBtnGiveToast"); }
                return showGiftBag_showGiftBtnTextures_showGiftBtnGiveToast;
            }
        }
        /// <summary>
        /// The 1 and 2 suffixes are part of the child names, not indexes. No array or loop covers
        /// these buttons, so each has its own hard-coded property.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn1;
        public Transform ShowGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn1
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn1 == null) { showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn1 = MyTransform.Find("showGiftBtnTextures/showGiftBtnListNumberBtn1"); }
                return showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn1;
            }
        }
        private Transform showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn2;
        public Transform ShowGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn2
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn2 == null) { showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn2 = MyTransform.Find("showGiftBtnTextures/showGiftBtnListNumberBtn2"); }
                return showGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn2;
            }
        }
        /// <summary>
        /// NumberListPanel groups the list background, its focussed version and three effect
        /// layers. Each of those five is looked up by a full path through this panel.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_NumberListPanel;
        public Transform ShowGiftBag_showGiftBtnTextures_NumberListPanel
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_NumberListPanel == null) { showGiftBag_showGiftBtnTextures_NumberListPanel = MyTransform.Find("showGiftBtnTextures/NumberListPanel"); }
                return showGiftBag_showGiftBtnTextures_NumberListPanel;
            }
        }
        /// <summary>
        /// The plain and Focussed backgrounds are separate children. Callers that switch between
        /// them work on the two returned Transforms directly.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBg;
        public Transform ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBg
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBg == null) { showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBg = MyTransform.Find("showGiftBtnTextures/NumberListPanel/showGiftBtnListNumberBg"); }
                return showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBg;
            }
        }
        private Transform showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed;
        public Transform ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed == null) { showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed = MyTransform.Find("showGiftBtnTextures/NumberListPanel/showGiftBtnListNumberBgFocussed"); }
                return showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed;
            }
        }
        /// <summary>
        /// The three effect children differ only by their numeric suffix, and each keeps its own
        /// field. Adding a fourth would need a new field, property and path in the same form.
        /// </summary>
        private Transform showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect1;
        public Transform ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect1
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect1 == null) { showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect1 = MyTransform.Find("showGiftBtnTextures/NumberListPanel/showGiftBtnListNumberBgEffect1"); }
                return showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect1;
            }
        }
        private Transform showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect2;
        public Transform ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect2
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect2 == null) { showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect2 = MyTransform.Find("showGiftBtnTextures/NumberListPanel/showGiftBtnListNumberBgEffect2"); }
                return showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect2;
            }
        }
        private Transform showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect3;
        public Transform ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect3
        {
            get
            {
                if (showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect3 == null) { showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect3 = MyTransform.Find("showGiftBtnTextures/NumberListPanel/showGiftBtnListNumberBgEffect3"); }
                return showGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgEffect3;
            }
        }
        /// <summary>
        /// UnderText is a root separate from showGiftBtnTextures. The text labels therefore live
        /// under a different parent than the button children with matching names, such as
        /// showGiftBtnGive and UnderText/showGiftBtnGiveText.
        /// </summary>
        private Transform showGiftBag_UnderText;
        public Transform ShowGiftBag_UnderText
        {
            get
            {
                if (showGiftBag_UnderText == null) { showGiftBag_UnderText = MyTransform.Find("UnderText"); }
                return showGiftBag_UnderText;
            }
        }
        /// <summary>
        /// The money label is looked up through UnderText, not UserMoney. Moving it between those
        /// parents requires changing this path.
        /// </summary>
        private Transform showGiftBag_UnderText_showGiftBtnMoneyText;
        public Transform ShowGiftBag_UnderText_showGiftBtnMoneyText
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnMoneyText == null) { showGiftBag_UnderText_showGiftBtnMoneyText = MyTransform.Find("UnderText/showGiftBtnMoneyText"); }
                return showGiftBag_UnderText_showGiftBtnMoneyText;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnRechargeText;
        public Transform ShowGiftBag_UnderText_showGiftBtnRechargeText
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnRechargeText == null) { showGiftBag_UnderText_showGiftBtnRechargeText = MyTransform.Find("UnderText/showGiftBtnRechargeText"); }
                return showGiftBag_UnderText_showGiftBtnRechargeText;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnGiveText;
        public Transform ShowGiftBag_UnderText_showGiftBtnGiveText
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnGiveText == null) { showGiftBag_UnderText_showGiftBtnGiveText = MyTransform.Find("UnderText/showGiftBtnGiveText"); }
                return showGiftBag_UnderText_showGiftBtnGiveText;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnGiveToastText;
        public Transform ShowGiftBag_UnderText_showGiftBtnGiveToastText
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnGiveToastText == null) { showGiftBag_UnderText_showGiftBtnGiveToastText = MyTransform.Find("UnderText/showGiftBtnGiveToastText"); }
                return showGiftBag_UnderText_showGiftBtnGiveToastText;
            }
        }
        /// <summary>
        /// The list-number text and the list-text group are siblings under UnderText. The six
        /// numbered labels below hang off the second one.
        /// </summary>
        private Transform showGiftBag_UnderText_showGiftBtnListNumberText;
        public Transform ShowGiftBag_UnderText_showGiftBtnListNumberText
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListNumberText == null) { showGiftBag_UnderText_showGiftBtnListNumberText = MyTransform.Find("UnderText/showGiftBtnListNumberText"); }
                return showGiftBag_UnderText_showGiftBtnListNumberText;
            }
        }
        /// <summary>
        /// Parent of the six ListNumberBgText children. Each of those properties still searches
        /// from MyTransform with the whole three-segment path.
        /// </summary>
        private Transform showGiftBag_UnderText_showGiftBtnListText;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText == null) { showGiftBag_UnderText_showGiftBtnListText = MyTransform.Find("UnderText/showGiftBtnListText"); }
                return showGiftBag_UnderText_showGiftBtnListText;
            }
        }
        /// <summary>
        /// The six labels under showGiftBtnListText are told apart only by the number at the end of
        /// their names. That number is part of the path string and is never parsed or used as a
        /// value by this class.
        /// </summary>
        private Transform showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1314;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1314
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1314 == null) { showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1314 = MyTransform.Find("UnderText/showGiftBtnListText/showGiftBtnListNumberBgText1314"); }
                return showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1314;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText520;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText520
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText520 == null) { showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText520 = MyTransform.Find("UnderText/showGiftBtnListText/showGiftBtnListNumberBgText520"); }
                return showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText520;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText188;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText188
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText188 == null) { showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText188 = MyTransform.Find("UnderText/showGiftBtnListText/showGiftBtnListNumberBgText188"); }
                return showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText188;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText66;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText66
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText66 == null) { showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText66 = MyTransform.Find("UnderText/showGiftBtnListText/showGiftBtnListNumberBgText66"); }
                return showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText66;
            }
        }
        private Transform showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText10;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText10
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText10 == null) { showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText10 = MyTransform.Find("UnderText/showGiftBtnListText/showGiftBtnListNumberBgText10"); }
                return showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText10;
            }
        }
        /// <summary>
        /// Last of the six numbered labels. Like the others, a missing child leaves the field null
        /// and the search runs again on the next read.
        /// </summary>
        private Transform showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1;
        public Transform ShowGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1
        {
            get
            {
                if (showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1 == null) { showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1 = MyTransform.Find("UnderText/showGiftBtnListText/showGiftBtnListNumberBgText1"); }
                return showGiftBag_UnderText_showGiftBtnListText_showGiftBtnListNumberBgText1;
            }
        }
        /// <summary>
        /// Root of the scrollable gift area. Its Content, FreeRoot and Collider children are cached
        /// by their own full paths.
        /// </summary>
        private Transform showGiftBag_GiftScrollView;
        public Transform ShowGiftBag_GiftScrollView
        {
            get
            {
                if (showGiftBag_GiftScrollView == null) { showGiftBag_GiftScrollView = MyTransform.Find("GiftScrollView"); }
                return showGiftBag_GiftScrollView;
            }
        }
        /// <summary>
        /// Content is the scroll container's child that holds GiftItem. The paths of every property
        /// in the GiftItem group pass through it.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content;
        public Transform ShowGiftBag_GiftScrollView_Content
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content == null) { showGiftBag_GiftScrollView_Content = MyTransform.Find("GiftScrollView/Content"); }
                return showGiftBag_GiftScrollView_Content;
            }
        }
        /// <summary>
        /// Find yields one Transform per call, so these properties reach a single GiftItem at the
        /// fixed path and no other item in Content.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem == null) { showGiftBag_GiftScrollView_Content_GiftItem = MyTransform.Find("GiftScrollView/Content/GiftItem"); }
                return showGiftBag_GiftScrollView_Content_GiftItem;
            }
        }
        /// <summary>
        /// The focussed backgrounds with the suffixes Gift1, Noble1 and Star1 are three separate
        /// children of GiftItem, each cached on its own.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedGift1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedGift1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedGift1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedGift1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgFocussedGift1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedGift1;
            }
        }
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedNoble1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedNoble1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedNoble1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedNoble1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgFocussedNoble1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedNoble1;
            }
        }
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedStar1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedStar1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedStar1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedStar1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgFocussedStar1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgFocussedStar1;
            }
        }
        /// <summary>
        /// The showGiftBgNum group here is reached through GiftScrollView/Content/GiftItem. The
        /// links region looks up a child of the same name directly under MyTransform, which is a
        /// different path.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgNum"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum;
            }
        }
        /// <summary>
        /// The money background and money icon are siblings under showGiftBgNum. The icon's path
        /// also appears in shortened form in IcoRawImage.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyBg1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyBg1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyBg1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyBg1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgNum/showGiftBgNameMoneyBg1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyBg1;
            }
        }
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgNum/showGiftBgNameMoneyIcon1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon1;
            }
        }
        /// <summary>
        /// showGiftBgText groups the name and number labels. The two properties after it reach them
        /// through a five-segment path.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgNum/showGiftBgText"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText;
            }
        }
        /// <summary>
        /// Cached as a Transform only. NameText in the links region fetches the Text component from
        /// a shorter path ending in the same child name.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNameText1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1;
            }
        }
        /// <summary>
        /// Same as the name label above: only the Transform is kept here, while NumText returns the
        /// Text component.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1;
        public Transform ShowGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1
        {
            get
            {
                if (showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1 == null) { showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1 = MyTransform.Find("GiftScrollView/Content/GiftItem/showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNumberText1"); }
                return showGiftBag_GiftScrollView_Content_GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1;
            }
        }
        /// <summary>
        /// FreeRoot is a direct child of GiftScrollView, next to Content. It is returned without
        /// any component lookup.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_FreeRoot;
        public Transform ShowGiftBag_GiftScrollView_FreeRoot
        {
            get
            {
                if (showGiftBag_GiftScrollView_FreeRoot == null) { showGiftBag_GiftScrollView_FreeRoot = MyTransform.Find("GiftScrollView/FreeRoot"); }
                return showGiftBag_GiftScrollView_FreeRoot;
            }
        }
        /// <summary>
        /// Collider is another direct child of the scroll view. Only its Transform is cached, and
        /// no collider component is fetched here.
        /// </summary>
        private Transform showGiftBag_GiftScrollView_Collider;
        public Transform ShowGiftBag_GiftScrollView_Collider
        {
            get
            {
                if (showGiftBag_GiftScrollView_Collider == null) { showGiftBag_GiftScrollView_Collider = MyTransform.Find("GiftScrollView/Collider"); }
                return showGiftBag_GiftScrollView_Collider;
            }
        }
        /// <summary>
        /// GiftEffect sits directly under this object. EffectRawImage reads it through this
        /// property, so the two share this cached lookup.
        /// </summary>
        private Transform showGiftBag_GiftEffect;
        public Transform ShowGiftBag_GiftEffect
        {
            get
            {
                if (showGiftBag_GiftEffect == null) { showGiftBag_GiftEffect = MyTransform.Find("GiftEffect"); }
                return showGiftBag_GiftEffect;
            }
        }
        #endregion

        #region 对象链接
        /// <summary>
        /// Backing field for the showGiftBgNum GameObject. Unlike the first region, these getters
        /// use the lookup result at once through .gameObject or GetComponent, so a missing path
        /// throws NullReferenceException on first read instead of returning null.
        /// </summary>
        private GameObject showGiftBgNum;
        public GameObject ShowGiftBgNum
        {
            get
            {
                // The path has one segment, so it resolves only when showGiftBgNum is a direct
                // child of the object carrying this component.
                if (showGiftBgNum == null) { showGiftBgNum = MyTransform.Find("showGiftBgNum").gameObject; }
                return showGiftBgNum;
            }
        }
        /// <summary>
        /// Backing field for the icon's RawImage, found through the shortened showGiftBgNum path.
        /// </summary>
        private RawImage icoRawImage;
        public RawImage IcoRawImage
        {
            get
            {
                // GetComponent<RawImage> returns null when the child exists but has no RawImage.
                // The field then stays null and both the search and the component lookup run again
                // on the next read.
                if (icoRawImage == null) { icoRawImage = MyTransform.Find("showGiftBgNum/showGiftBgNameMoneyIcon1").GetComponent<RawImage>(); }
                return icoRawImage;
            }
        }
        /// <summary>
        /// Backing field for the gift-name Text component.
        /// </summary>
        private Text nameText;
        public Text NameText
        {
            get
            {
                // A three-segment path relative to this object. It needs
                // showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNameText1 directly below
                // MyTransform.
                if (nameText == null) { nameText = MyTransform.Find("showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNameText1").GetComponent<Text>(); }
                return nameText;
            }
        }
        /// <summary>
        /// Backing field for the number Text component. It is kept apart from the name label so
        /// that each Text is fetched only once.
        /// </summary>
        private Text numText;
        public Text NumText
        {
            get
            {
                // Fails in the same way as NameText: a missing child throws, and a child without a
                // Text component leaves the cache empty.
                if (numText == null) { numText = MyTransform.Find("showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNumberText1").GetComponent<Text>(); }
                return numText;
            }
        }
        /// <summary>
        /// Backing field for the RawImage on GiftEffect.
        /// </summary>
        private RawImage effectRawImage;
        public RawImage EffectRawImage
        {
            get
            {
                // Reading this property also fills the ShowGiftBag_GiftEffect cache. If GiftEffect
                // is absent, GetComponent is called on a null reference and throws instead of
                // returning null.
                if (effectRawImage == null) { effectRawImage = ShowGiftBag_GiftEffect.GetComponent<RawImage>(); }
                return effectRawImage;
            }
        }
        #endregion
    }
}
