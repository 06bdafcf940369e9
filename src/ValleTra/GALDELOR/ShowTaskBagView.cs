/*
 * Gives typed, lazily cached access to named descendants of the GameObject this component sits on.
 * Awake stores the component's own Transform in myTransform. Each getter then finds its child by
 * calling Find on that Transform with a fixed slash-separated path, and saves the result in a
 * private field that only that getter reads and writes. A getter searches again whenever its field
 * compares equal to null, so a lookup that found nothing is retried on every access rather than
 * remembered. The getters depend on Awake having run first, because before that myTransform holds
 * whatever was assigned to it, which may be nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.GALDELOR
{
	/// <summary>
	/// Holds no behaviour beyond lookups: it neither creates, moves nor changes any object, so
	/// callers make any change through the Transforms returned here. Each public property name is
	/// the prefix ShowTaskBag_ followed by the lookup path, with every slash turned into an
	/// underscore. For example, the path showTaskScroll/Scrollbar/SlidingArea/Handle becomes
	/// ShowTaskBag_showTaskScroll_Scrollbar_SlidingArea_Handle, so the hierarchy path can be read
	/// back from the property name alone.
	/// </summary>
	public class ShowTaskBagView : MonoBehaviour
	{
		/// <summary>
		/// Root for every lookup below. It is public, so it can be set from outside or in the
		/// Inspector, but Awake replaces any such value with this component's own Transform. A
		/// getter called before Awake searches from that earlier value and fails if it is unset.
		/// That can happen, for example, when another component's Awake runs first, since Unity
		/// does not guarantee Awake order between components.
		/// </summary>
		public Transform myTransform;

		/// <summary>
		/// Backing caches for the properties, one per path. They are private and have no
		/// SerializeField attribute, so Unity does not save them with the scene or prefab; each
		/// starts out null on load and is filled on the first successful lookup by its own
		/// property. Nothing in this class clears them, so after a child is reparented or renamed,
		/// the cache keeps pointing at the object found first, as long as that object is not
		/// destroyed.
		/// </summary>
		private Transform showTaskBag_showTaskBagTextures;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBg0;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBg1;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskSelected;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftSelected;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsLing;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsbeautyliveTaskDiamonds;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar1;

		private Transform showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar2;

		private Transform showTaskBag_showTaskScroll;

		private Transform showTaskBag_showTaskScroll_FreeRoot;

		private Transform showTaskBag_showTaskScroll_Collider;

		private Transform showTaskBag_showTaskScroll_content;

		private Transform showTaskBag_showTaskScroll_Scrollbar;

		private Transform showTaskBag_showTaskScroll_Scrollbar_SlidingArea;

		private Transform showTaskBag_showTaskScroll_Scrollbar_SlidingArea_Handle;

		private Transform showTaskBag_showTaskBagText;

		private Transform showTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal2;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal3;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgFocused;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnDisabled2;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnNormal;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnFocused;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon2;

		private Transform showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon3;

		private Transform showTaskBag_showTaskBeautyliveTaskListText;

		private Transform showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText3;

		private Transform showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText4;

		private Transform showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText5;

		private Transform showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText6;

		private Transform showTaskBag_showTaskBagGuideTextures;

		private Transform showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg1;

		private Transform showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg2;

		private Transform showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg3;

		private Transform showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg4;

		private Transform showTaskBag_showTaskBagCloseTextures;

		private Transform showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseBg;

		private Transform showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseIcon;

		private Transform showTaskBag_showTaskBagGuideText;

		private Transform showTaskBag_showTaskBagGuideText_showTaskBagGuideText1;

		private Transform showTaskBag_showTaskBagGuideText_showTaskBagGuideText2;

		private Transform showTaskBag_showTaskBagGuideText_showTaskBagGuideText3;

		private Transform showTaskBag_showTaskBagGuideText_showTaskBagGuideText4;

		/// <summary>
		/// Top-level group: a Find name with no slash only looks at direct children of myTransform,
		/// not deeper descendants, so this object must sit immediately under the root.
		/// Transform.Find also returns inactive children, so a hidden group is still found.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures
		{
			get
			{
				// Transform is a UnityEngine.Object, so Unity's overloaded equality applies
				// here. With it, a cached Transform whose GameObject has been
				// destroyed counts as null, and the lookup runs again instead of returning the
				// dead reference. A plain reference check would keep handing back the destroyed
				// object.
				if (showTaskBag_showTaskBagTextures == null)
				{
					showTaskBag_showTaskBagTextures = myTransform.Find("showTaskBagTextures");
				}
				return showTaskBag_showTaskBagTextures;
			}
		}

		/// <summary>
		/// Child paths are searched from myTransform with the full path rather than through the
		/// parent property's cached Transform. Each property therefore works on its own and never
		/// fills the parent's cache. The cost is that renaming showTaskBagTextures in the hierarchy
		/// means editing this path string and every other one that starts with that segment.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBg0
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBg0 == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBg0 = myTransform.Find("showTaskBagTextures/showTaskBagBg0");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBg0;
			}
		}

		/// <summary>
		/// Differs from the previous property only in the last segment. If two siblings under
		/// showTaskBagTextures shared one name, Find would return just one of them, and the other
		/// could not be reached through these properties.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBg1
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBg1 == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBg1 = myTransform.Find("showTaskBagTextures/showTaskBagBg1");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBg1;
			}
		}

		/// <summary>
		/// When the path does not match, Find returns null and the field stays null, so the search
		/// runs again on the next read. A misspelled or missing segment therefore costs a hierarchy
		/// walk on every access, and callers get null each time rather than an exception here.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal = myTransform.Find("showTaskBagTextures/showTaskBagBeautyliveTaskNormal");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskNormal;
			}
		}

		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal = myTransform.Find("showTaskBagTextures/showTaskBagBeautyliveGiftNormal");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftNormal;
			}
		}

		/// <summary>
		/// The Normal and Selected objects are separate children with separate caches, and nothing
		/// in this class relates one to the other or tracks which is in use.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskSelected
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskSelected == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskSelected = myTransform.Find("showTaskBagTextures/showTaskBagBeautyliveTaskSelected");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskSelected;
			}
		}

		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftSelected
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftSelected == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftSelected = myTransform.Find("showTaskBagTextures/showTaskBagBeautyliveGiftSelected");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBeautyliveGiftSelected;
			}
		}

		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsLing
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsLing == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsLing = myTransform.Find("showTaskBagTextures/showTaskBagBeautyliveTaskDiamondsLing");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsLing;
			}
		}

		/// <summary>
		/// The segment after the slash is a single name with no slash inside it. This looks for one
		/// direct child of showTaskBagTextures whose name is the whole repeated string, not for a
		/// nested object two levels down.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsbeautyliveTaskDiamonds
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsbeautyliveTaskDiamonds == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsbeautyliveTaskDiamonds = myTransform.Find("showTaskBagTextures/showTaskBagBeautyliveTaskDiamondsbeautyliveTaskDiamonds");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagBeautyliveTaskDiamondsbeautyliveTaskDiamonds;
			}
		}

		/// <summary>
		/// Segment names must match the hierarchy exactly as written, including the digit suffix.
		/// This path ends in 1 and the next ends in 2, and each resolves to its own child.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar1
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar1 == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar1 = myTransform.Find("showTaskBagTextures/showTaskBagLauncherScrollBar1");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar1;
			}
		}

		public Transform ShowTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar2
		{
			get
			{
				if (showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar2 == null)
				{
					showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar2 = myTransform.Find("showTaskBagTextures/showTaskBagLauncherScrollBar2");
				}
				return showTaskBag_showTaskBagTextures_showTaskBagLauncherScrollBar2;
			}
		}

		/// <summary>
		/// Second top-level group, found directly under myTransform; the properties that follow
		/// reach into it with paths of two to four segments.
		/// </summary>
		public Transform ShowTaskBag_showTaskScroll
		{
			get
			{
				if (showTaskBag_showTaskScroll == null)
				{
					showTaskBag_showTaskScroll = myTransform.Find("showTaskScroll");
				}
				return showTaskBag_showTaskScroll;
			}
		}

		/// <summary>
		/// Segments such as FreeRoot, Collider and content are used exactly as spelled here, mixed
		/// case included, so the object names in the hierarchy have to match them.
		/// </summary>
		public Transform ShowTaskBag_showTaskScroll_FreeRoot
		{
			get
			{
				if (showTaskBag_showTaskScroll_FreeRoot == null)
				{
					showTaskBag_showTaskScroll_FreeRoot = myTransform.Find("showTaskScroll/FreeRoot");
				}
				return showTaskBag_showTaskScroll_FreeRoot;
			}
		}

		public Transform ShowTaskBag_showTaskScroll_Collider
		{
			get
			{
				if (showTaskBag_showTaskScroll_Collider == null)
				{
					showTaskBag_showTaskScroll_Collider = myTransform.Find("showTaskScroll/Collider");
				}
				return showTaskBag_showTaskScroll_Collider;
			}
		}

		/// <summary>
		/// Looking up content does not depend on the showTaskScroll cache having been filled,
		/// because the full path is walked from myTransform on the first read.
		/// </summary>
		public Transform ShowTaskBag_showTaskScroll_content
		{
			get
			{
				if (showTaskBag_showTaskScroll_content == null)
				{
					showTaskBag_showTaskScroll_content = myTransform.Find("showTaskScroll/content");
				}
				return showTaskBag_showTaskScroll_content;
			}
		}

		public Transform ShowTaskBag_showTaskScroll_Scrollbar
		{
			get
			{
				if (showTaskBag_showTaskScroll_Scrollbar == null)
				{
					showTaskBag_showTaskScroll_Scrollbar = myTransform.Find("showTaskScroll/Scrollbar");
				}
				return showTaskBag_showTaskScroll_Scrollbar;
			}
		}

		/// <summary>
		/// Three-segment path: Find descends showTaskScroll, then Scrollbar, then SlidingArea. If
		/// any level is missing, it returns null rather than the deepest object it did reach.
		/// </summary>
		public Transform ShowTaskBag_showTaskScroll_Scrollbar_SlidingArea
		{
			get
			{
				if (showTaskBag_showTaskScroll_Scrollbar_SlidingArea == null)
				{
					showTaskBag_showTaskScroll_Scrollbar_SlidingArea = myTransform.Find("showTaskScroll/Scrollbar/SlidingArea");
				}
				return showTaskBag_showTaskScroll_Scrollbar_SlidingArea;
			}
		}

		/// <summary>
		/// Deepest lookup in the class, four levels down; its property name is the worked example
		/// of the naming pattern given on the class.
		/// </summary>
		public Transform ShowTaskBag_showTaskScroll_Scrollbar_SlidingArea_Handle
		{
			get
			{
				if (showTaskBag_showTaskScroll_Scrollbar_SlidingArea_Handle == null)
				{
					showTaskBag_showTaskScroll_Scrollbar_SlidingArea_Handle = myTransform.Find("showTaskScroll/Scrollbar/SlidingArea/Handle");
				}
				return showTaskBag_showTaskScroll_Scrollbar_SlidingArea_Handle;
			}
		}

		/// <summary>
		/// Returns only the Transform. Reaching any component on this object, such as a UI text, is
		/// left to the caller through GetComponent or similar on the returned value.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagText
		{
			get
			{
				if (showTaskBag_showTaskBagText == null)
				{
					showTaskBag_showTaskBagText = myTransform.Find("showTaskBagText");
				}
				return showTaskBag_showTaskBagText;
			}
		}

		/// <summary>
		/// Sits under showTaskBagText rather than showTaskBagTextures. The two parent names differ
		/// by one letter, so a path copied between these groups can easily point at the wrong
		/// parent, and would then just yield null.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText
		{
			get
			{
				if (showTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText == null)
				{
					showTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText = myTransform.Find("showTaskBagText/showTaskBagBeautyliveTaskDiamondsText");
				}
				return showTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText;
			}
		}

		/// <summary>
		/// Opens another top-level group. Like the others, it is cached separately from its
		/// children, so reading a child never fills this field and reading this never fills theirs.
		/// </summary>
		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures = myTransform.Find("showTaskBeautyliveTaskListTextures");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures;
			}
		}

		/// <summary>
		/// The numeric suffixes on these names (2 and 3 here, 3 to 6 further down) are part of the
		/// object names and are matched literally; nothing in this class computes them as indexes.
		/// </summary>
		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal2
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal2 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal2 = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeBgNormal2");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal2;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal3
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal3 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal3 = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeBgNormal3");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgNormal3;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgFocused
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgFocused == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgFocused = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeBgFocused");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBgFocused;
			}
		}

		/// <summary>
		/// The Disabled, Normal and Focused button objects are each looked up and cached
		/// independently; this class keeps no record of which one is current.
		/// </summary>
		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnDisabled2
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnDisabled2 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnDisabled2 = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeBtnDisabled2");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnDisabled2;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnNormal
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnNormal == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnNormal = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeBtnNormal");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnNormal;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnFocused
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnFocused == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnFocused = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeBtnFocused");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeBtnFocused;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon2
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon2 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon2 = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeIcon2");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon2;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon3
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon3 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon3 = myTransform.Find("showTaskBeautyliveTaskListTextures/showTaskBeautyliveTaskListChangeIcon3");
				}
				return showTaskBag_showTaskBeautyliveTaskListTextures_showTaskBeautyliveTaskListChangeIcon3;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListText
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListText == null)
				{
					showTaskBag_showTaskBeautyliveTaskListText = myTransform.Find("showTaskBeautyliveTaskListText");
				}
				return showTaskBag_showTaskBeautyliveTaskListText;
			}
		}

		/// <summary>
		/// Read-only like every property here. There is no setter, so the cache can only be filled
		/// by the lookup itself and cannot be pointed at another object from outside.
		/// </summary>
		public Transform ShowTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText3
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText3 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText3 = myTransform.Find("showTaskBeautyliveTaskListText/showTaskBeautyliveTaskListText3");
				}
				return showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText3;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText4
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText4 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText4 = myTransform.Find("showTaskBeautyliveTaskListText/showTaskBeautyliveTaskListText4");
				}
				return showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText4;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText5
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText5 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText5 = myTransform.Find("showTaskBeautyliveTaskListText/showTaskBeautyliveTaskListText5");
				}
				return showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText5;
			}
		}

		public Transform ShowTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText6
		{
			get
			{
				if (showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText6 == null)
				{
					showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText6 = myTransform.Find("showTaskBeautyliveTaskListText/showTaskBeautyliveTaskListText6");
				}
				return showTaskBag_showTaskBeautyliveTaskListText_showTaskBeautyliveTaskListText6;
			}
		}

		/// <summary>
		/// Fourth top-level group, again a direct child of myTransform, found even while inactive.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagGuideTextures
		{
			get
			{
				if (showTaskBag_showTaskBagGuideTextures == null)
				{
					showTaskBag_showTaskBagGuideTextures = myTransform.Find("showTaskBagGuideTextures");
				}
				return showTaskBag_showTaskBagGuideTextures;
			}
		}

		/// <summary>
		/// The four guide backgrounds differ only in the final digit of their path. Adding a fifth
		/// means adding a private field and a getter with the same null check and path form.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg1
		{
			get
			{
				if (showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg1 == null)
				{
					showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg1 = myTransform.Find("showTaskBagGuideTextures/showTaskBagGuideBg1");
				}
				return showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg1;
			}
		}

		public Transform ShowTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg2
		{
			get
			{
				if (showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg2 == null)
				{
					showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg2 = myTransform.Find("showTaskBagGuideTextures/showTaskBagGuideBg2");
				}
				return showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg2;
			}
		}

		public Transform ShowTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg3
		{
			get
			{
				if (showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg3 == null)
				{
					showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg3 = myTransform.Find("showTaskBagGuideTextures/showTaskBagGuideBg3");
				}
				return showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg3;
			}
		}

		public Transform ShowTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg4
		{
			get
			{
				if (showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg4 == null)
				{
					showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg4 = myTransform.Find("showTaskBagGuideTextures/showTaskBagGuideBg4");
				}
				return showTaskBag_showTaskBagGuideTextures_showTaskBagGuideBg4;
			}
		}

		public Transform ShowTaskBag_showTaskBagCloseTextures
		{
			get
			{
				if (showTaskBag_showTaskBagCloseTextures == null)
				{
					showTaskBag_showTaskBagCloseTextures = myTransform.Find("showTaskBagCloseTextures");
				}
				return showTaskBag_showTaskBagCloseTextures;
			}
		}

		/// <summary>
		/// The children here have names beginning showGiftPrompt although they sit under
		/// showTaskBagCloseTextures. The path uses those names as they stand and the property name
		/// copies them, so the parent group has to be read from the middle segment, not from the
		/// child names.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagCloseTextures_showGiftPromptCloseBg
		{
			get
			{
				if (showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseBg == null)
				{
					showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseBg = myTransform.Find("showTaskBagCloseTextures/showGiftPromptCloseBg");
				}
				return showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseBg;
			}
		}

		public Transform ShowTaskBag_showTaskBagCloseTextures_showGiftPromptCloseIcon
		{
			get
			{
				if (showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseIcon == null)
				{
					showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseIcon = myTransform.Find("showTaskBagCloseTextures/showGiftPromptCloseIcon");
				}
				return showTaskBag_showTaskBagCloseTextures_showGiftPromptCloseIcon;
			}
		}

		/// <summary>
		/// Last top-level group; its children below follow the same two-segment path form as the
		/// other groups.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagGuideText
		{
			get
			{
				if (showTaskBag_showTaskBagGuideText == null)
				{
					showTaskBag_showTaskBagGuideText = myTransform.Find("showTaskBagGuideText");
				}
				return showTaskBag_showTaskBagGuideText;
			}
		}

		/// <summary>
		/// Text1 to Text4 under showTaskBagGuideText are separate lookups from Bg1 to Bg4 under
		/// showTaskBagGuideTextures; matching digits in their names create no link between them in
		/// this class.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagGuideText_showTaskBagGuideText1
		{
			get
			{
				if (showTaskBag_showTaskBagGuideText_showTaskBagGuideText1 == null)
				{
					showTaskBag_showTaskBagGuideText_showTaskBagGuideText1 = myTransform.Find("showTaskBagGuideText/showTaskBagGuideText1");
				}
				return showTaskBag_showTaskBagGuideText_showTaskBagGuideText1;
			}
		}

		public Transform ShowTaskBag_showTaskBagGuideText_showTaskBagGuideText2
		{
			get
			{
				if (showTaskBag_showTaskBagGuideText_showTaskBagGuideText2 == null)
				{
					showTaskBag_showTaskBagGuideText_showTaskBagGuideText2 = myTransform.Find("showTaskBagGuideText/showTaskBagGuideText2");
				}
				return showTaskBag_showTaskBagGuideText_showTaskBagGuideText2;
			}
		}

		public Transform ShowTaskBag_showTaskBagGuideText_showTaskBagGuideText3
		{
			get
			{
				if (showTaskBag_showTaskBagGuideText_showTaskBagGuideText3 == null)
				{
					showTaskBag_showTaskBagGuideText_showTaskBagGuideText3 = myTransform.Find("showTaskBagGuideText/showTaskBagGuideText3");
				}
				return showTaskBag_showTaskBagGuideText_showTaskBagGuideText3;
			}
		}

		/// <summary>
		/// As with every getter, the first read performs the search, and later reads return the
		/// stored field until the cached object is destroyed or the component is reloaded.
		/// </summary>
		public Transform ShowTaskBag_showTaskBagGuideText_showTaskBagGuideText4
		{
			get
			{
				if (showTaskBag_showTaskBagGuideText_showTaskBagGuideText4 == null)
				{
					showTaskBag_showTaskBagGuideText_showTaskBagGuideText4 = myTransform.Find("showTaskBagGuideText/showTaskBagGuideText4");
				}
				return showTaskBag_showTaskBagGuideText_showTaskBagGuideText4;
			}
		}

		/// <summary>
		/// Unity calls Awake once per component instance, when its GameObject first becomes active.
		/// A component on an object that starts inactive has not run it yet, so getters used before
		/// activation see the earlier value of myTransform.
		/// </summary>
		private void Awake()
		{
			// base.transform is this component's own Transform, so every path in the class is
			// relative to this object; storing it in a field lets each lookup read the field
			// instead of the transform property.
			myTransform = base.transform;
		}
	}
}
