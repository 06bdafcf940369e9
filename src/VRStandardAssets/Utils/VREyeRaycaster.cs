/*
 * Casts a ray every frame from the RayEmit emitter and collects the VRInteractiveItem components
 * it hits, in distance order. Changes in that set become Over and Out calls, reticle placement,
 * and hit or no-hit events. The collected list is kept in mInteractibleList and double-buffered
 * with a second list, so no list is allocated per frame. VRInput events subscribed in OnEnable are
 * forwarded to that list from nearest to farthest, stopping after an item that blocks the ray.
 * Awake registers the instance with ScriptManager, where SelectionRadial reads its EnableInput
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;
using ValleTra;
using System.Collections;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
	public class VREyeRaycaster : MonoBehaviour
	{
		/// <summary>
		/// Distance comparer for non-generic sorts; each RaycastHit arrives as an object, so the
		/// values are boxed.
		/// </summary>
		public class RaycastHitComparer : IComparer
		{
			public RaycastHitComparer ()
			{
				
			}

			int IComparer.Compare (System.Object x, System.Object y)
			{
				RaycastHit hit = (RaycastHit)x;
				RaycastHit hit2 = (RaycastHit)y;
				return hit.distance.CompareTo (hit2.distance);

			}
		}

		public class RaycastHitArraySortNonGC
		{
			public RaycastHitArraySortNonGC ()
			{
			}

			/// <summary>
			/// Plain colliders without a VRInteractiveItem count as level 0 and are never promoted.
			/// </summary>
			public static int GetHitLevel (RaycastHit r)
			{
				VRInteractiveItem item = r.collider.GetComponent<VRInteractiveItem> ();
				if (item == null) {
					return 0;
				}
				return item.HitLevel;
			}

			public static int Compare (RaycastHit a, RaycastHit b)
			{
				return a.distance.CompareTo (b.distance);
			}

			/// <summary>
			/// Bubble sort by distance over the first size entries only, done in place without
			/// allocation. Afterwards the first hit with HitLevel above 0 is
			/// swapped to the front, so a raised item wins over nearer plain hits; the displaced
			/// hit is moved to its old slot, so the rest may lose distance order.
			/// </summary>
			public static void Sort (RaycastHit[] array, int size)
			{
				if (array == null) {
					return;
				}
				// While a pass has made no swap yet, begin is set to one before the current index,
				// so the next pass starts there instead of at 0. A size of 0 gives end -1, and
				// both loops are skipped.
				int begin = 0;
				int end = size - 1;

				bool isExchange = true; 
				while (isExchange) {
					isExchange = false;
					for (int i = begin; i < end; i++) {
						if (Compare (array [i], array [i + 1]) > 0) {
							RaycastHit temp = array [i];
							array [i] = array [i + 1];
							array [i + 1] = temp;
							isExchange = true;

						} else {
							if (!isExchange) {
								begin = (i == 0) ? 0 : i - 1;
							}
						}

					}
				}

				// For distances 3, 1 and 2 where only the 2 m hit has a level above 0, sorting
				// gives 1, 2, 3 and this swap gives 2, 1, 3.
				for (int i = 0; i <= end; i++) {
					if (GetHitLevel (array [i]) > 0) {
						RaycastHit temp = array [i];
						array [i] = array [0];
						array [0] = temp;
						break;
					}
				}
			}
		}
		 
		private AbstractCameraView mCameraView;
		private Transform m_Camera;                     // The camera of the VREyeRaycaster.
		private LayerMask m_ExclusionLayers;            // Layers to exclude from the raycast.
		private Reticle m_Reticle;                      // The reticle, if applicable.
		private VRInput m_VrInput;                      // The source of VR input.
		public  bool m_ShowDebugRay;                     // Optionally show the debug ray.
		private float m_DebugRayLength = 5f;            // Debug ray length.
		private float m_DebugRayDuration = 1f;          // How long the Debug ray will remain visible.
		private float m_RayLength = 500f;               // How far into the scene the ray is cast.
		private Vector3 mOrigin = new Vector3 (0f, 0f, 0f);

		public float maxRayCastDistance = 1000f;

		/// <summary>
		/// Hit chosen by EyeRaycast as the reticle target, reset to null on each cast; it is also
		/// null when the chosen collider has no VRInteractiveItem.
		/// </summary>
		public VRInteractiveItem mMinDistanceInteractible;	//Used for storing raycast information
		private RaycastHit mMinDistanceHit;

		public event System.Action<List<VRInteractiveItem>> OnValidHitHappen;
		public event System.Action OnNoValidHitHappen;

		/// <summary>
		/// Live list, replaced by the other buffer after every cast.
		/// </summary>
		public List<VRInteractiveItem> CurInteractibleList
		{
			get { return mInteractibleList; }
		}

		public int CurrentInteractibleCount
		{
			get { return mInteractibleList.Count; }
		}

		private void Awake()
		{
			// Registering here lets SelectionRadial read this raycaster's EnableInput through
			// ScriptManager.
			ScriptManager.GetInstance ().MainCameraVrEyeRaycaster = this;
			mCameraView = ScriptManager.GetInstance().CameraController.CameraView;
			m_Camera = mCameraView.MainCameraTf;
			m_ExclusionLayers = (1 << 2);
			m_Reticle = mCameraView.MainCamera.GetComponent<Reticle>();
			m_VrInput = mCameraView.MainCamera.GetComponent<VRInput> ();
		}

		private void OnEnable()
		{
			// m_VrInput is already cached, because Unity runs Awake before OnEnable on the same
			// component.
			m_VrInput.OnClick += HandleClick;
			m_VrInput.OnDoubleClick += HandleDoubleClick;
			m_VrInput.OnUp += HandleUp;
			m_VrInput.OnDown += HandleDown;
			m_VrInput.OnSwipe += HandleSwipe;
			m_VrInput.OnJoyStickContinue += HandleJoyStickContinue;
			m_VrInput.OnMove += HandleTouchMove;
			m_VrInput.OnLongClickEnd += HandleLongClickEnd;
			m_VrInput.OnLongClickStart += HandleLongClickStart;
			m_VrInput.OnUpRaw += HandleUpRaw;
			m_VrInput.OnDownRaw += HandleDownRaw;
		}

		private void OnDisable()
		{
			m_VrInput.OnClick -= HandleClick;
			m_VrInput.OnDoubleClick -= HandleDoubleClick;
			m_VrInput.OnUp -= HandleUp;
			m_VrInput.OnDown -= HandleDown;
			m_VrInput.OnSwipe -= HandleSwipe;
			m_VrInput.OnJoyStickContinue -= HandleJoyStickContinue;
			m_VrInput.OnLongClickEnd -= HandleLongClickEnd;
			m_VrInput.OnLongClickStart -= HandleLongClickStart;
			m_VrInput.OnUpRaw -= HandleUpRaw;
			m_VrInput.OnDownRaw -= HandleDownRaw;
			m_VrInput.OnMove -= HandleTouchMove;
		}

		private bool mEnableInput = true;
		public bool EnableInput
		{
			set
			{
				mEnableInput = value;
			}

			get
			{
				return mEnableInput;
			}
		}



		private void Update()
		{
			// With input disabled no cast runs, so the interactive list and Over state stay as
			// they were and only the reticle is reset.
			if (mEnableInput)
			{
				EyeRaycast();
			}
			else
			{
				m_Reticle.SetPosition();
			}
		}

		private int m_IgnoreRayCastLayer = -1;
		private int m_UnVisibleLayer = -1;
		//check still intersection
		private List<VRInteractiveItem> mInteractibleList = new List<VRInteractiveItem>();
		private List<VRInteractiveItem> mTempNewInteractibleList = new List<VRInteractiveItem>();

		private RaycastHitComparer mRaycastHitComparer = new RaycastHitComparer();

		//for no tracking cast
		private RaycastHit[] mTempAllHits = new RaycastHit[256];

		// This method shoots rays out into the scene and toggles various VR input events.
		private void EyeRaycast()
		{
			// NameToLayer returns -1 for an unknown layer, so a missing layer is looked up again
			// every frame.
			if (m_IgnoreRayCastLayer == -1) {
				m_IgnoreRayCastLayer 	= LayerMask.NameToLayer ("IgnoreRayCast");
			}
			if (m_UnVisibleLayer == -1) {
				m_UnVisibleLayer     	= LayerMask.NameToLayer ("UnVisibleLayer");
			}
			Transform rayEmiiter = RayEmit.GetInstance ().GetRayEmitter ();
			if (m_ShowDebugRay || PlatformManager.CheckIfHTCVive()) {
				Debug.DrawRay (rayEmiiter.position, rayEmiiter.forward * m_DebugRayLength, Color.blue, m_DebugRayDuration);
			}

			// If the Raycast has not hit anything and we have a currently selected gameobject
			// then call the Out function of it's IPointerClickHandler(if it has one) and set 
			// the currently selected gameobject to null.
			Ray ray = new Ray (rayEmiiter.position, rayEmiiter.forward);

			// Raycast once without filtering to check whether there are any objects in the pointer's path
			mMinDistanceInteractible = null;
			//new list
			mTempNewInteractibleList.Clear ();
			//layer mask
			int layerMask = m_IgnoreRayCastLayer;  
			// Builds an exclusion mask: with the two layers at, say, 2 and 8, the result is ~(4 |
			// 256). If the IgnoreRayCast layer is missing, the mask stays -1, meaning every layer,
			// and UnVisibleLayer is not excluded either.
			if (layerMask != -1) {
				layerMask = 1 << layerMask;
				if (m_UnVisibleLayer != -1) {
					layerMask |= 1 << m_UnVisibleLayer;
				}
				layerMask = ~layerMask; 
			}
			int hitCntWithoutFilter = Physics.RaycastNonAlloc (ray, mTempAllHits, maxRayCastDistance, layerMask);
			// A count equal to the buffer length may mean hits were dropped, so the buffer doubles
			// (256, 512, ...) and the cast repeats until there is spare room.
			while (hitCntWithoutFilter >= mTempAllHits.Length) {
				mTempAllHits = new RaycastHit[mTempAllHits.Length * 2];
				hitCntWithoutFilter = Physics.RaycastNonAlloc (ray, mTempAllHits, maxRayCastDistance, layerMask);
			}
			RaycastHitArraySortNonGC.Sort (mTempAllHits, hitCntWithoutFilter);

			//本身和其合法孩子
			float nearestDistance = m_RayLength;

			// After sorting, index 0 is normally the nearest hit. Items are gathered in order and
			// plain colliders are passed over; collection stops after a raised-level item or an
			// item with BlockRay, which is itself included.
			for (int p = 0; p < hitCntWithoutFilter; p++)
			{
				RaycastHit hit = mTempAllHits[p];
				VRInteractiveItem curITem = hit.collider.GetComponent<VRInteractiveItem> ();
				if (hit.distance < nearestDistance)
				{
					nearestDistance = hit.distance;		//更新最近距离
					mMinDistanceInteractible = curITem;		//更新最近碰撞体， 仅供参考
					mMinDistanceHit = hit;					//保存ray hit信息
				}

				if (curITem != null)
				{
					curITem.CurrentHit = hit.point;
					curITem.OverMoving(hit.textureCoord, hit.textureCoord2);
					mTempNewInteractibleList.Add(curITem);

					// Sort has moved any raised item to index 0, so this branch fires on the first
					// iteration, leaving that item alone in the list as the reticle target.
					if (curITem.HitLevel > 0)
					{
						nearestDistance = hit.distance;		//更新最近距离
						mMinDistanceInteractible = curITem;		//更新最近碰撞体， 仅供参考
						mMinDistanceHit = hit;					//保存ray hit信息

						break;
					}

					if (curITem.BlockRay)
					{
						break;
					}
				}
			}

			//心跳事件
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				VRInteractiveItem item = mInteractibleList[i];
				if (item != null && !mTempNewInteractibleList.Contains(item))
				{
					item.Out();
				}

				if (item.BlockRay)
				{
					break;
				}
			}


			// Over goes only to items that are new this frame; items still hit keep their state
			// and get only the OverMoving call above.
			for (int i = 0; i < mTempNewInteractibleList.Count; i++)
			{
				VRInteractiveItem item = mTempNewInteractibleList[i];
				if (item != null && !mInteractibleList.Contains(item))
				{
					item.Over();
				}

				if (item.BlockRay)
				{
					break;
				}
			}

			// Zero hits fires OnNoValidHitHappen. Hits that contain no interactive item fire
			// neither event but still move the reticle.
			if (hitCntWithoutFilter == 0)
			{
				m_Reticle.SetPosition();
				if (OnNoValidHitHappen != null)
				{
					OnNoValidHitHappen();
				}
			}
			else
			{
				
				if (m_Reticle) {
					m_Reticle.SetPosition (mMinDistanceHit);
				}
				if (OnValidHitHappen != null && mTempNewInteractibleList.Count != 0) {
					OnValidHitHappen(mTempNewInteractibleList);
				}
			}

			// Swapping buffers makes this frame's list current. The old list is cleared at the
			// start of the next cast, so a subscriber holding the list from OnValidHitHappen sees
			// it cleared and refilled two casts later.
			List<VRInteractiveItem> temp = mInteractibleList;
			mInteractibleList = mTempNewInteractibleList;
			mTempNewInteractibleList = temp;
		}
			
		/// <summary>
		/// Runs the same filtered cast as EyeRaycast but only places the reticle: no items are
		/// collected, no Over or Out is sent and no event fires.
		/// </summary>
		private void EyeRaycastNonEvent()
		{
			if (m_IgnoreRayCastLayer == -1) {
				m_IgnoreRayCastLayer 	= LayerMask.NameToLayer ("IgnoreRayCast");
			}
			if (m_UnVisibleLayer == -1) {
				m_UnVisibleLayer     	= LayerMask.NameToLayer ("UnVisibleLayer");
			}
			Transform rayEmiiter = RayEmit.GetInstance ().GetRayEmitter ();
			if (m_ShowDebugRay || PlatformManager.CheckIfHTCVive()) {
				Debug.DrawRay (rayEmiiter.position, rayEmiiter.forward * m_DebugRayLength, Color.blue, m_DebugRayDuration);
			}

			Ray ray = new Ray (rayEmiiter.position, rayEmiiter.forward);

			//layer mask
			int layerMask = m_IgnoreRayCastLayer;  
			if (layerMask != -1) {
				layerMask = 1 << layerMask;
				if (m_UnVisibleLayer != -1) {
					layerMask |= 1 << m_UnVisibleLayer;
				}
				layerMask = ~layerMask; 
			}
			int hitCntWithoutFilter = Physics.RaycastNonAlloc (ray, mTempAllHits, maxRayCastDistance, layerMask);
			while (hitCntWithoutFilter >= mTempAllHits.Length) {
				mTempAllHits = new RaycastHit[mTempAllHits.Length * 2];
				hitCntWithoutFilter = Physics.RaycastNonAlloc (ray, mTempAllHits, maxRayCastDistance, layerMask);
			}
			RaycastHitArraySortNonGC.Sort (mTempAllHits, hitCntWithoutFilter);

			float nearestDistance = m_RayLength;

			RaycastHit rayHit = new RaycastHit ();

			//本身和其合法孩子
			for (int p = 0; p < hitCntWithoutFilter; p++)
			{
				// This loop does not stop early, so a promoted hit at index 0 is overtaken by any
				// nearer hit later in the array. The reticle therefore goes to the nearest hit
				// within 500 units, or to a default RaycastHit if none is that close.
				RaycastHit hit = mTempAllHits[p];
				if (hit.distance < nearestDistance)
				{
					nearestDistance = hit.distance;		//更新最近距离
					rayHit = hit;					//保存ray hit信息
				}

			}


			if (hitCntWithoutFilter == 0)
			{
				m_Reticle.SetPosition();

			}
			else
			{
				if (m_Reticle) {
					m_Reticle.SetPosition (rayHit);
				}
			}


		}

		/// <summary>
		/// Up, Down and their raw variants are forwarded whatever EnableInput says, nearest item
		/// first, up to and including the first item with BlockRay.
		/// </summary>
		private void HandleUp()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].Up();
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}

		private void HandleDown()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].Down();
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}

		private void HandleUpRaw()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].UpRaw();
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}

		private void HandleDownRaw()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].DownRaw();
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Only items whose Click returns true can cancel the gaze radial or stop propagation, so a
		/// blocking item that returns false lets the click reach items behind it. The global
		/// message carries the first listed item, or null when nothing is listed.
		/// </summary>
		private void HandleClick()
		{
			if (!EnableInput)
				return;
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				if(mInteractibleList[i].Click())
				{
					if(ScriptManager.GetInstance().AbstractPlatformVRInput.EnableReticleInteract)
						ScriptManager.GetInstance().CameraSelectionRadial.DoneBecauseOfClickScreen();
					if (mInteractibleList[i].BlockRay)
					{
						break;
					}
				}
			}
			VRServiceManager.GetMessageService().SendMessage (MessageServiceKeys.OnGlobalClicked, mInteractibleList.Count > 0 ? mInteractibleList[0] : null);
		}

		/// <summary>
		/// Stops at the first item that handles the double click, regardless of BlockRay.
		/// </summary>
		private void HandleDoubleClick()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				if(mInteractibleList[i].DoubleClick())
				{
					break;
				}
			}
		}




		private void HandleSwipe(VRInput.SwipeDirection swipeDirection)
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].Swipe(swipeDirection);
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
			// The global swipe message is sent even when no item is under the ray.
			VRServiceManager.GetMessageService ().SendMessage (MessageServiceKeys.OnGlobalSwipe, swipeDirection);
		}

		private void HandleJoyStickContinue(VRInput.SwipeDirection swipeDir){
			// Continuous joystick events reach items only when the input backend reports gesture
			// support.
			if(VRInputBase<UniformVRInput>.Inst.GuestureSupport()){
				for (int i = 0; i < mInteractibleList.Count; i++)
				{
					mInteractibleList[i].JoyStickContinue(swipeDir);
					if (mInteractibleList[i].BlockRay)
					{
						break;
					}
				}
			}
		}

		private VRInput.MovePhase mMovePhase;

		private void HandleTouchMove(VRInput.MovePhase mp, Vector2 delta)
		{
			mMovePhase = mp;
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				// Null entries are skipped here, unlike in the other forwarders.
				if (mInteractibleList[i] == null)
				{
					continue;
				}
				mInteractibleList[i].TouchPadMove(mp, delta);
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}

		private void HandleLongClickStart()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].LongClickStart();
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}

		private void HandleLongClickEnd()
		{
			for (int i = 0; i < mInteractibleList.Count; i++)
			{
				mInteractibleList[i].LongClickEnd();
				if (mInteractibleList[i].BlockRay)
				{
					break;
				}
			}
		}
			
	}
}
