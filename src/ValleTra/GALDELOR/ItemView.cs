/*
 * Lazily looks up and caches child Transforms of the object this component sits on, each found by
 * a fixed hierarchy path. Every property goes through MyTransform, looks its child up on first
 * read, and then returns the stored reference. Nothing needs to be called in any order, but each
 * lookup assumes the named children exist under this object.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using DG.Tweening;

namespace ValleTra.GALDELOR
{
    public class ItemView : MonoBehaviour
    {
        #region Auto Generate
        /// <summary>
        /// Caches the component's own transform so the other properties reuse one reference instead
        /// of reading the transform property each time.
        /// </summary>
        private Transform myTransform;
        public Transform MyTransform
        {
            get
            {
                // This uses Unity's overloaded equality, so a destroyed Transform also counts as
                // null and the lookup runs again.
                if (myTransform == null)
                {
                    myTransform = transform;
                }

                return myTransform;
            }
        }
	
        private Transform item_showTaskTexture;
        public Transform Item_showTaskTexture
        {
            get
            {
                if (item_showTaskTexture == null)
                {
                    // Find with a bare name searches only direct children. If no child matches, it
                    // returns null and the field stays null, so every later read searches again
                    // rather than caching the miss.
                    item_showTaskTexture = MyTransform.Find("showTaskTexture");
                }

                return item_showTaskTexture;
            }
        }

        private Transform item_showTaskTexture_showTaskBeautyliveTaskListChangeBgNormal1;
        public Transform Item_showTaskTexture_showTaskBeautyliveTaskListChangeBgNormal1
        {
            get
            {
                if (item_showTaskTexture_showTaskBeautyliveTaskListChangeBgNormal1 == null)
                {
                    // The path is resolved from MyTransform, not from Item_showTaskTexture's
                    // cached result. Renaming the showTaskTexture parent means editing this path
                    // and the sibling paths below as well.
                    item_showTaskTexture_showTaskBeautyliveTaskListChangeBgNormal1 = MyTransform.Find("showTaskTexture/showTaskBeautyliveTaskListChangeBgNormal1");
                }

                return item_showTaskTexture_showTaskBeautyliveTaskListChangeBgNormal1;
            }
        }

        private Transform item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1;
        public Transform Item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1
        {
            get
            {
                if (item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1 == null)
                {
                    // A slash-separated path walks one level per segment; any missing segment
                    // yields null.
                    item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1 = MyTransform.Find("showTaskTexture/showTaskBeautyliveTaskListChangeBtnDisabled1");
                }

                return item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1;
            }
        }

        private Transform item_showTaskTexture_showTaskBeautyliveTaskListChangeIcon1;
        public Transform Item_showTaskTexture_showTaskBeautyliveTaskListChangeIcon1
        {
            get
            {
                if (item_showTaskTexture_showTaskBeautyliveTaskListChangeIcon1 == null)
                {
                    // Same lazy pattern as its siblings under showTaskTexture.
                    item_showTaskTexture_showTaskBeautyliveTaskListChangeIcon1 = MyTransform.Find("showTaskTexture/showTaskBeautyliveTaskListChangeIcon1");
                }

                return item_showTaskTexture_showTaskBeautyliveTaskListChangeIcon1;
            }
        }

        private Transform item_showTaskText;
        public Transform Item_showTaskText
        {
            get
            {
                if (item_showTaskText == null)
                {
                    // This is the second top-level group, a sibling of showTaskTexture under this
                    // object.
                    item_showTaskText = MyTransform.Find("showTaskText");
                }

                return item_showTaskText;
            }
        }

        private Transform item_showTaskText_showTaskBeautyliveTaskListText1;
        public Transform Item_showTaskText_showTaskBeautyliveTaskListText1
        {
            get
            {
                if (item_showTaskText_showTaskBeautyliveTaskListText1 == null)
                {
                    // Like the texture children, this is looked up from the root with the full
                    // path rather than through Item_showTaskText.
                    item_showTaskText_showTaskBeautyliveTaskListText1 = MyTransform.Find("showTaskText/showTaskBeautyliveTaskListText1");
                }

                return item_showTaskText_showTaskBeautyliveTaskListText1;
            }
        }

        private Transform item_showTaskText_showTaskBeautyliveTaskListText2;
        public Transform Item_showTaskText_showTaskBeautyliveTaskListText2
        {
            get
            {
                if (item_showTaskText_showTaskBeautyliveTaskListText2 == null)
                {
                    // Text1 and Text2 are separate lookups; each caches only its own result.
                    item_showTaskText_showTaskBeautyliveTaskListText2 = MyTransform.Find("showTaskText/showTaskBeautyliveTaskListText2");
                }

                return item_showTaskText_showTaskBeautyliveTaskListText2;
            }
        }

		#endregion
    }
}
