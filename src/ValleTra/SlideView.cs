/*
 * Drives a two-panel paging view for VR input. A swipe or button call checks the page count from
 * GetCount, moves CurIndex, and starts a timed slide in which the shown panel fades out and the
 * other panel fades in. Update advances the slide each frame and, when it ends, swaps which of
 * panels 0 and 1 is current. Callers fill page content through OnPreScrollCB before the incoming
 * panel shows, and through OnScrollCB once it settles. Input arrives through a VR interactive item
 * and collider added in Awake, and is acted on only while IsEnabled is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ValleTra
{
	public class SlideView : MonoBehaviour
	{
		public delegate uint GetAmountsCallback();
		/// <summary>
		/// Supplies the total page count; when unassigned GetTotalCount yields 0, so no forward
		/// move is allowed.
		/// </summary>
		public GetAmountsCallback GetCount;
		public GetAmountsCallback GetCountLoaded;
		public interface SlidePanel
		{
			void SetAlpha(float alpha);
			void SetPos(Vector3 pos);
			void SetVisible(bool show);
			void SetColliderEnable(bool enable);
			void PlayAnimation(bool is_Playing);

			RectTransform getRectTransform { get; }
		}

		[SerializeField]
		[Range(0, 1.0f)]
		public float MoveFactor;
		[SerializeField]
		[Range(0, 1.0f)]
		public float FadeOutAlpha;

		[SerializeField]
		public float FadeOutTime = 0.5f;
		[SerializeField]
		public float SecondPageShowTime = 0.1f;
		[SerializeField]
		public SlideDirection SupportDir = SlideDirection.Both;
		//在编辑器暴露curindex只为查看结果
		[SerializeField]
		uint mCurIndex;
		public uint CurIndex { get { return mCurIndex; } set { mCurIndex = value; } }
		bool mIsAnimating;
		/// <summary>
		/// Must be true before OnButtonClick or MoveByButtonQuick act; it starts false.
		/// </summary>
		bool mIsEnabled;
		bool mIsFocused;

		public delegate void OnScrollDelegate(SlidePanel slidePanel, uint pageIndex);
		public OnScrollDelegate OnScrollCB;
		public OnScrollDelegate OnPreScrollCB;
		public delegate void OnSwiperDelegate(VRStandardAssets.Utils.VRInput.SwipeDirection direction);
		public OnSwiperDelegate _onSwiper;
		public delegate void OnTouchPadMoveDelegate(VRStandardAssets.Utils.VRInput.MovePhase phase, Vector2 pos);
		public OnTouchPadMoveDelegate _onTouchPadMove;

		public bool IsEnabled
		{
			get
			{
				return mIsEnabled;
			}
			set
			{
				if (mIsEnabled == value) return;

				mIsEnabled = value;
			}
		}

		public bool IsFocused
		{
			get
			{
				return mIsFocused;
			}
			set
			{
				// Focus changes are ignored while the view is disabled.
				if (mIsFocused == value || IsEnabled == false) return;

				mIsFocused = value;
			}
		}

		Vector3 mMoveDir;
		double mMovePercent;
		[SerializeField]
		int mCurrentActiveIndex;
		[SerializeField]
		int mNextActiveIndex;
		private List<SlidePanel> mItems = new List<SlidePanel>();
		private struct SlidePanelStatus
		{
			public SlidePanelStatus(Vector3 pos, bool visible)
			{
				initPos = pos;
				this.visible = visible;
			}
			public Vector3 initPos;
			public bool visible;
		}
		/// <summary>
		/// Parallel to mItems: the rest position and start visibility captured in Awake, used to
		/// restore panels.
		/// </summary>
		private List<SlidePanelStatus> mItemsStat = new List<SlidePanelStatus>();
		private VRStandardAssets.Utils.VRInteractiveItem _interactiveItem;
		/// <summary>
		/// Seconds since the last slide started; starting at 1 lets the first swipe pass after one
		/// frame.
		/// </summary>
		private float mSwipeTimer = 1f;

		/// <summary>
		/// Returns the first panel in child order whose GameObject is active, or null.
		/// </summary>
		public SlidePanel GetShowItem()
		{
			for (int i = 0; i < mItems.Count; i++)
			{
				if (mItems[i].getRectTransform.gameObject.activeSelf)
				{
					return mItems[i];
				}
			}

			return null;
		}
		void Awake()
		{
			// Panels are gathered only once, and the interactive item and collider are added only
			// on that pass.
			if (mItems.Count == 0)
			{
				SlidePanel[] panels = gameObject.GetComponentsInChildren<SlidePanel>();

				if (panels.Length != 0)
				{
					for (int i = 0; i < panels.Length; i++)
					{
						SlidePanel item = panels[i];

						if (item != null)
						{
							mItems.Add(item);

							RectTransform rectTra = item.getRectTransform;
							// The 2D anchored position becomes initPos with z = 0; only the first
							// panel found starts visible.
							Vector2 pos = rectTra == null ? Vector2.zero : rectTra.anchoredPosition;

							mItemsStat.Add(new SlidePanelStatus(pos, i == 0));

						}
						else
						{
							DordatorLog.LogWarning("UNITY", "SliderController.Awake:Could not find SlidePanel");
						}
					}
				}
				AddInterActionItem();
			}
		}

		void AddInterActionItem()
		{
			_interactiveItem = gameObject.AddComponent<VRStandardAssets.Utils.VRInteractiveItem>();
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			// Fixed bounds with zero depth give a flat hit area over the view.
			collider.center = new Vector3(0f, 18.8f, -30f);
			collider.size = new Vector3(548f, 350f, 0f);
			_interactiveItem.OnOver += OnOver;
			_interactiveItem.OnOut += OnOut;
			_interactiveItem.OnSwipe += OnSwipe;
			_interactiveItem.OnTouchPadMove += OnTouchPadMove;
		}
		void Update()
		{
			if (mIsAnimating)
			{
				// On reaching 1 no frame is drawn at 1; FinishAnimation snaps the panels to rest
				// instead.
				mMovePercent = mMovePercent + Time.deltaTime / FadeOutTime;
				if (mMovePercent >= 1.0)
				{
					mMovePercent = 0.0;
					mIsAnimating = false;
					FinishAnimation();
				}
				else
				{
					OnAnimation();
				}
			}
			// Runs every frame, sliding or not, so it can gate OnSwipe.
			mSwipeTimer += Time.deltaTime;
		}

		/// <summary>
		/// 重置两个页面
		/// </summary>
		public void Reset()
		{
			// Restores the first-page layout and stops any slide without firing callbacks.
			mCurrentActiveIndex = 0;
			CurIndex = 0;
			mNextActiveIndex = 0;
			mMovePercent = 0;
			int index = 0;
			mIsAnimating = false;
			foreach (var slide in mItems)
			{
				slide.SetPos(mItemsStat[index].initPos);
				slide.PlayAnimation(false);
				slide.SetVisible(mItemsStat[index].visible);
				index++;
			}
		}

		void OnOver()
		{
			IsFocused = true;
		}

		void OnOut()
		{
			IsFocused = false;
		}
		void OnSwipe(VRStandardAssets.Utils.VRInput.SwipeDirection direction)
		{
			if (!ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput)
			{
				return;
			}

			// Swipes are dropped during a slide and for one second after one starts.
			if (mIsAnimating == false && mSwipeTimer > 1f)
			{
				OnButtonClick(direction);
			}
		}

		public bool OnButtonClick(VRStandardAssets.Utils.VRInput.SwipeDirection direction)
		{
			if (!IsEnabled || mIsAnimating)
			{
				return false;
			}

			// Listeners hear each accepted request, even one MoveByButton then refuses.
			if (_onSwiper != null)
			{
				_onSwiper(direction);
			}

			return MoveByButton(direction);
		}

		public void MoveByButtonQuick(VRStandardAssets.Utils.VRInput.SwipeDirection direction)
		{
			if (!IsEnabled || mIsAnimating)
			{
				return;
			}

			MoveByButton(direction);
		}

		bool MoveByButton(VRStandardAssets.Utils.VRInput.SwipeDirection direction)
		{
			// UP and RIGHT ask for the next page, DOWN and LEFT for the previous. With 5 pages and
			// CurIndex 3, UP passes (5 > 4) and CurIndex becomes 4, while a further UP fails (5 >
			// 5). The CurIndex != 0 check keeps the unsigned decrement from wrapping.
			if (HasNextLine(direction == VRStandardAssets.Utils.VRInput.SwipeDirection.UP || direction == VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT))
			{
				switch (direction)
				{
					case VRStandardAssets.Utils.VRInput.SwipeDirection.DOWN:
						// The axis check comes after the page check but before CurIndex changes,
						// so a blocked axis leaves the index untouched.
						if (SupportDir == SlideDirection.Horizon)
						{
							return false;
						}
						mMoveDir = Vector3.down * MoveFactor;
						CurIndex--;
						break;
					case VRStandardAssets.Utils.VRInput.SwipeDirection.UP:
						if (SupportDir == SlideDirection.Horizon)
						{
							return false;
						}
						mMoveDir = Vector3.up * MoveFactor;
						CurIndex++;
						break;
					case VRStandardAssets.Utils.VRInput.SwipeDirection.LEFT:
						if (SupportDir == SlideDirection.Vertical)
						{
							return false;
						}
						// LEFT moves the panels right and RIGHT moves them left.
						mMoveDir = Vector3.right * MoveFactor;
						CurIndex--;
						break;
					case VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT:
						if (SupportDir == SlideDirection.Vertical)
						{
							return false;
						}
						mMoveDir = Vector3.left * MoveFactor;
						CurIndex++;
						break;
					default:
						break;
				}

				StartAnimation();

				return true;
			}
			else
			{
				// At either end only vertical mode gives feedback: the current panel shakes for
				// 0.5 s by 6 units along the swipe.
				if (SupportDir == SlideDirection.Vertical)
				{
					if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.DOWN)
					{
						mItems[mCurrentActiveIndex].getRectTransform.DOShakePosition(0.5f, Vector3.down * 6f, 10, 90, false, true);
					}
					else if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.UP)
						mItems[mCurrentActiveIndex].getRectTransform.DOShakePosition(0.5f, Vector3.up * 6f, 10, 90f, false, true);

					return false;
				}
				else
				{
					return false;
				}
			}
		}

		private void StartAnimation()
		{
			mIsAnimating = true;
			mSwipeTimer = 0f;
			// Picks the other panel as the incoming one, which needs at least two panels.
			mNextActiveIndex = mNextActiveIndex == 0 ? 1 : 0;
			// Lets the listener fill the incoming panel for the new CurIndex before it becomes
			// visible.
			OnPreScroll(mItems[mNextActiveIndex], CurIndex);
			AudioManager.Instance().PlayOnScroll();
			foreach (var slide in mItems)
			{
				// Colliders stay off for the whole slide; FinishAnimation turns on only the new
				// current panel's collider.
				slide.SetColliderEnable(false);
				slide.SetVisible(true);
				slide.PlayAnimation(true);
			}
		}

		public bool SwipeToPage(int index)
		{
			if (index < 1)
			{
				DordatorLog.LogError("UNITY", "SlideView.SwipeToPage======index < 1 :" + index, false);
				return false;
			}

			if (HasSpecificallyLine(index) && mItems.Count > mNextActiveIndex)
			{

				// index is 1-based: 3 sets CurIndex to 2 and needs at least 3 pages.
				CurIndex = (uint)(index - 1);
				// With no slide running this is the shown panel, so both callbacks refill it in
				// place.
				OnPreScroll(mItems[mNextActiveIndex], CurIndex);
				OnScroll(mItems[mNextActiveIndex], CurIndex);
			}
			return false;
		}

		private void OnAnimation()
		{
			PlayAnimation((float)mMovePercent);
		}

		private void FinishAnimation()
		{
			foreach (var slide in mItems)
			{
				slide.PlayAnimation(false);
			}
			// The outgoing panel is hidden and returned to rest, ready to come in on the next
			// slide.
			mItems[mCurrentActiveIndex].SetVisible(false);
			mItems[mCurrentActiveIndex].SetColliderEnable(false);
			mItems[mCurrentActiveIndex].SetPos(mItemsStat[mCurrentActiveIndex].initPos);

			mCurrentActiveIndex = mCurrentActiveIndex == 0 ? 1 : 0;
			mItems[mCurrentActiveIndex].SetColliderEnable(true);
			mItems[mCurrentActiveIndex].SetPos(mItemsStat[mCurrentActiveIndex].initPos);

			OnScroll(mItems[mCurrentActiveIndex], CurIndex);
		}

		private void PlayAnimation(float percent)
		{
			for (int i = 0; i < mItems.Count; i++)
			{
				SlidePanel item = mItems[i];

				if (i == mCurrentActiveIndex)
				{
					// Outgoing panel: with FadeOutAlpha 0.2 at percent 0.5, alpha is 1 - 0.5 * 0.8
					// = 0.6, and it sits half of mMoveDir past initPos.
					item.SetAlpha(1 - percent * (1 - FadeOutAlpha)); item.SetPos(mMoveDir * percent + mItemsStat[i].initPos);
				}
				else
				{
					// Incoming panel starts one mMoveDir behind initPos and arrives at it; at
					// percent 0.5 with FadeOutAlpha 0.2 its alpha is 0.4.
					item.SetAlpha(percent * (1 - FadeOutAlpha)); item.SetPos(-mMoveDir * (1 - percent) + mItemsStat[i].initPos);
				}
			}
		}

		private void OnScroll(SlidePanel panel, uint startIndex)
		{
			// Nothing is called when the panel or callback is null.
			if (panel != null && OnScrollCB != null)
			{
				OnScrollCB(panel, startIndex);
			}
		}

		private void OnPreScroll(SlidePanel panel, uint startIndex)
		{
			if (panel != null && OnPreScrollCB != null)
			{
				OnPreScrollCB(panel, startIndex);
			}
		}
		private uint GetTotalCount()
		{
			if (GetCount == null)
			{
				return 0;
			}
			return GetCount();
		}

		public bool HasNextLine(bool next)
		{
			if (next)
			{
				return (GetTotalCount() > CurIndex + 1);
			}
			else
			{
				return CurIndex != 0;
			}
		}
		bool HasSpecificallyLine(int index)
		{
			// index is 1-based here, so it compares directly with the page count.
			return GetTotalCount() >= index;
		}

		void OnTouchPadMove(VRStandardAssets.Utils.VRInput.MovePhase phase, Vector2 pos)
		{
			// Touch-pad movement is forwarded even while the view is disabled.
			if (_onTouchPadMove != null)
			{
				_onTouchPadMove(phase, pos);
			}

		}
	}
}
