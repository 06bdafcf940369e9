/*
 * Caps the layout sizes that OverFlowText reports, so min, preferred and flexible widths never
 * exceed GetMaxWidth and heights never exceed GetMaxHeight.
 */
using UnityEngine.UI;
using UnityEngine;

namespace UnityEngine.UI
{
	public class OverFlowLimitText : OverFlowText
	{
		public override float flexibleWidth {
			get { return Mathf.Min(GetMaxWidth, base.flexibleWidth); }
		}

		public override float minHeight
		{
			get {
				return Mathf.Min(GetMaxHeight,base.minHeight);
			}
		}

		public override float preferredHeight
		{
			get {
				return Mathf.Min(GetMaxHeight,base.preferredHeight);

			}
		}

		public override float flexibleHeight
		{
			get {
				return Mathf.Min(GetMaxHeight,base.flexibleHeight);

			}
		}

		public override float minWidth
		{
			get {
				return Mathf.Min(GetMaxWidth,base.minWidth);

			}
		}

		public override float preferredWidth
		{
			get {
				return Mathf.Min(GetMaxWidth,base.preferredWidth);

			}
		}

		/// <summary>
		/// Both default to 0, which keeps every reported size at 0 or below until they are
		/// assigned.
		/// </summary>
		public float GetMaxHeight;
		public float GetMaxWidth;
	}
}
