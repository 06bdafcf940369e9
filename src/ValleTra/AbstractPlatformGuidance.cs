/*
 * Drives on-screen controller guidance. InitGuideGOs asks the subclass for a guide parent and
 * keeps one PadRef per parent instance ID. The first time it sees a parent, it looks up named
 * children, records their Graphic components, hides everything and regroups the graphics under new
 * roots. After that, ShowModelAndGuide and the DoShow* methods toggle objects on the current
 * PadRef, mostly through SetGameObjectActive, which remembers each object's last applied state in
 * m_guidanceStatus and skips repeats. InitGuideGOs must succeed once before the toggles act, since
 * each returns early while no PadRef is current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
	public abstract class AbstractPlatformGuidance : MonoBehaviour,IPlatformGuidance
	{
		/// <summary>
		/// Holds the objects found under one guide hierarchy, plus a map from guide objects to the
		/// Graphic components recorded beneath them.
		/// </summary>
		public class PadRef
		{
			public UnityEngine.GameObject mPadModelRoot;
			public UnityEngine.GameObject mPadModelUIRoot;
			public UnityEngine.GameObject m_GuideParentGameObjectRoot;
			public UnityEngine.Transform m_GuideParentRoot;
			public UnityEngine.GameObject m_GuideGameObjectRoot;
			public UnityEngine.Transform mTrsStick;
			public UnityEngine.GameObject mGameObjectStick;

			public UnityEngine.GameObject mVideoPlayGuideUIRoot;
			public UnityEngine.GameObject mVideoPlayNormal;
			public UnityEngine.GameObject mVideoPlayScreenGuide;
			public UnityEngine.GameObject mVideoPlayForwardAndBackGuide;
			public UnityEngine.GameObject _upAndDownLine;
			public UnityEngine.GameObject mVideoPlayUnlockGuide;
			public UnityEngine.GameObject mVideoPlayQuitPlay;
			public UnityEngine.GameObject mVideoPlayInteractBackGuide;

			public UnityEngine.GameObject mGamePadRoot;
			public UnityEngine.GameObject mGamePadUpArrow;
			public UnityEngine.GameObject mGamePadDownArrow;
			public UnityEngine.GameObject mGamePadLeftArrow;
			public UnityEngine.GameObject mGamePadRightArrow;
			public UnityEngine.GameObject mGamePadClickArrow;

			public UnityEngine.GameObject mBarrageGuide;
			public UnityEngine.GameObject mFaceBarrageGuide;

			public UnityEngine.GameObject mLanlarioPageRoot;
			public UnityEngine.GameObject mLanlarioRightHide;
			public UnityEngine.GameObject mLanlaRioLeftShow;
			public UnityEngine.GameObject mLanlaRioVoice;
			public UnityEngine.GameObject mLanlaRioVoiceCancle;
			public UnityEngine.GameObject mLanlaRioSingleBackCancle;
			public UnityEngine.GameObject mLanlaRioGiftSend;
			public UnityEngine.GameObject mLanlaRioChange;

			public UnityEngine.GameObject mFaceBarrageContainer;
			public UnityEngine.GameObject mLanlarioGiftGivingContainer;



			public UnityEngine.GameObject mLobbyYKHomeRoot;
			public UnityEngine.GameObject mLobbyLeftRightScroll;
			public UnityEngine.GameObject mLobbyCommonBack;
			public UnityEngine.GameObject mLobbyCommonUpDownScroll;


			public UnityEngine.Transform m_2DGuideRoot;
			public Transform m_StickRoot;
			/// <summary>
			/// Keys are objects passed to AddListGraph, and each value lists the Graphics found
			/// under that key. The lists keep these references after ReassignRoot moves the
			/// graphics elsewhere, so SetVisible still reaches them by their old owner.
			/// </summary>
			public Dictionary<GameObject, List<Graphic>> m_dicListGraph = new Dictionary<UnityEngine.GameObject, List<Graphic>>();


			/// <summary>
			/// Created by ReassignRoot as children of m_2DGuideRoot; each call creates a fresh set
			/// of three.
			/// </summary>
			private Transform textRoot, imageRoot, hasMaterialRoot;

			/// <summary>
			/// Changes only the enabled flag of each Graphic recorded for obj, not obj's active
			/// state. A null obj or one never passed to AddListGraph is ignored.
			/// </summary>
			public void SetVisible(GameObject obj, bool enable)
			{
				if (obj == null)
				{
					return;
				}
				if (m_dicListGraph.ContainsKey(obj) )
				{
					foreach (var item in m_dicListGraph[obj])
					{
						item.enabled = enable;
					}
				}
			}


			/// <summary>
			/// Appends rather than replaces, so calling twice for the same root records its
			/// graphics twice. A null root is skipped, which lets callers pass FindChildTarget
			/// results directly.
			/// </summary>
			public void AddListGraph(GameObject root)
			{
				if (root == null) return;
				if (!m_dicListGraph.ContainsKey(root))
				{
					m_dicListGraph.Add(root, new List<Graphic>());
				}

				// Passing true includes inactive children, so graphics under guides that start
				// hidden are captured too.
				var arr = root.GetComponentsInChildren<Graphic>(true);

				m_dicListGraph[root].AddRange(arr);
			}

			/// <summary>
			/// Sorts every recorded Graphic into three new roots under m_2DGuideRoot: Text
			/// components go to textRoot, graphics using either handle material go to
			/// hasMaterialRoot, and all others go to imageRoot. Under a Canvas, later siblings draw
			/// over earlier ones, so text ends up above images, and images above the material
			/// group.
			/// </summary>
			public void ReassignRoot()
			{
				hasMaterialRoot = new GameObject("hasMaterialRoot").transform;
				hasMaterialRoot.transform.parent = m_2DGuideRoot;
				imageRoot = new GameObject("imageRoot").transform;
				imageRoot.transform.parent = m_2DGuideRoot;
				textRoot = new GameObject("textRoot").transform;
				textRoot.transform.parent = m_2DGuideRoot;

				foreach (var kv in m_dicListGraph)
				{
					foreach (var graphic in kv.Value)
					{
						Transform root = null;
						if (graphic is Text)
						{
							root = textRoot;
						}
						else
						{
							string name = graphic.material.name;
							if (name.Equals("handleUiMaterial0") || name.Equals("handleUiMaterial1"))
							{
								root = hasMaterialRoot;
							}
							else
							{
								root = imageRoot;
							}
						}
						// Passing true keeps the world position, rotation and scale, so each
						// graphic stays where it appeared. SetAsLastSibling keeps graphics within
						// a root in the order they were recorded.
						graphic.transform.SetParent(root, true);
						graphic.transform.SetAsLastSibling();
					}
				}
			}
		}


		/// <summary>
		/// Keyed by the guide parent Transform's instance ID. When InitGuideGOs meets a parent it
		/// has seen before, it reuses that parent's lookups instead of searching and renaming
		/// again.
		/// </summary>
		Dictionary<int, PadRef> mDicPadRef = new Dictionary<int, PadRef>();
		/// <summary>
		/// Every public toggle acts on this PadRef. It stays null until InitGuideGOs succeeds.
		/// </summary>
		private PadRef mCurPadRef;

		private bool mHasInit;

		#region IPlatformGuidance 接口实现 - 各个平台需要实现的函数
		/// <summary>
		/// Subclasses return false to keep the guide UI root and the pad UI hidden, whatever value
		/// ShowModelAndGuide receives.
		/// </summary>
		public virtual bool ShowPadModelUIRoot()
		{
			return true;
		}
		/// <summary>
		/// The default null makes ShowModelAndGuide skip activating the pad UI.
		/// </summary>
		public virtual GameObject GetPadModelUIRoot()
		{
			return null;
		}
		/// <summary>
		/// Inside InitGuideGOs this resolves to the new guide parent, so by default the stick is
		/// reparented to it.
		/// </summary>
		public virtual Transform GetStickParentRoot()
		{
			return mCurPadRef == null ? null : mCurPadRef.m_GuideParentRoot;
		}
		public virtual Transform GetStickRoot()
		{
			return mCurPadRef == null ? null : mCurPadRef.mTrsStick;
		}

		public abstract UnityEngine.GameObject GetPadModelRoot();

		public abstract UnityEngine.Transform GetGuideParentRoot();


		/// <summary>
		/// Fetched only while null, so the Canvas found for the first PadRef is reused for later
		/// parents. Its sortingOrder is set to 10 whenever a new PadRef is built.
		/// </summary>
		private Canvas _guidanceCanvas;

		#endregion

		public void RefreshGuideRoot()
		{
			InitGuideGOs();
		}

		void Awake()
		{
			InitGuidance();
		}
		/// <summary>
		/// Only sets mHasInit, and the guard makes the calls from Awake and InitGuideGOs
		/// repeatable.
		/// </summary>
		void InitGuidance()
		{
			if (mHasInit)
			{
				return;
			}
			mHasInit = true;
		}

		/// <summary>
		/// Prefix passed to every log call here; subclasses can override it.
		/// </summary>
		protected virtual string GetTag
		{
			get
			{
				return "AbstractPlatformGuidance->";
			}
		}

		public virtual Transform GetGuideTransform()
		{
			return mCurPadRef == null ? null : mCurPadRef.m_2DGuideRoot;
		}

		/// <summary>
		/// If GetGuideParentRoot is null, the method logs and returns, leaving mCurPadRef and
		/// m_guidanceStatus as they were. Otherwise it switches to the cached PadRef for that
		/// parent, or builds a new one. It then clears the cached visibility states so that the
		/// next toggles take effect.
		/// </summary>
		public virtual void InitGuideGOs()
		{
			DordatorLog.LogInfo(GetTag,"InitGuideGOs Called");
			InitGuidance();
			UnityEngine.Transform guideRoot = GetGuideParentRoot();
			if(guideRoot==null)
			{
				DordatorLog.LogError(GetTag,"InitGuideGOs Fatal Error GetGuideRoot() is NULL");
				return;
			}
			// Instance IDs are unique per object at runtime. Two different parents get separate
			// PadRefs, even when they have identical child layouts.
			var parentId = guideRoot.GetInstanceID ();
			if(mDicPadRef.ContainsKey(parentId))
			{
				DordatorLog.LogInfo(GetTag,"InitGuideGOs Has Init PadRef InstanceId="+parentId);
				mCurPadRef = mDicPadRef [parentId];
			}
			else
			{
				DordatorLog.LogInfo(GetTag,"InitGuideGOs Create New PadRef InstanceId="+parentId);
				PadRef padRef = new PadRef();
				mDicPadRef.Add(parentId,padRef);
				mCurPadRef = padRef;
				mCurPadRef.m_GuideParentRoot = guideRoot;
				mCurPadRef.m_GuideParentGameObjectRoot = guideRoot.gameObject;
				mCurPadRef.mPadModelRoot = GetPadModelRoot ();
				mCurPadRef.mPadModelUIRoot = GetPadModelUIRoot ();
				// The parent must contain QYControllerGuideUI with GuideRoot beneath it. Most
				// lookups below are relative to GuideRoot.
				mCurPadRef.m_GuideGameObjectRoot = mCurPadRef.m_GuideParentRoot.Find("QYControllerGuideUI").gameObject;

				mCurPadRef.m_2DGuideRoot = mCurPadRef.m_GuideParentRoot.Find("QYControllerGuideUI/GuideRoot");
				// 在初始化UI引导时，设置层级
				if (_guidanceCanvas == null)
                {
					_guidanceCanvas = mCurPadRef.m_GuideGameObjectRoot.GetComponent<Canvas>();
				}
				_guidanceCanvas.sortingOrder = 10;
                // 设置虚拟手柄引导模型
                if (mCurPadRef.m_2DGuideRoot != null)
                {
                    mCurPadRef.mGamePadRoot = FindChildTarget(mCurPadRef.m_2DGuideRoot, "handleKeyBigArrow");
                    mCurPadRef.mGamePadLeftArrow = FindChildTarget(mCurPadRef.m_2DGuideRoot, "handleKeyBigArrow/handleArrowBigLeft");
                    mCurPadRef.mGamePadRightArrow = FindChildTarget(mCurPadRef.m_2DGuideRoot, "handleKeyBigArrow/handleArrowBigRight");
                    mCurPadRef.mGamePadUpArrow = FindChildTarget(mCurPadRef.m_2DGuideRoot, "handleKeyBigArrow/handleArrowBigUp");
                    mCurPadRef.mGamePadDownArrow = FindChildTarget(mCurPadRef.m_2DGuideRoot, "handleKeyBigArrow/handleArrowBigDown");
                    mCurPadRef.mGamePadClickArrow = FindChildTarget(mCurPadRef.m_2DGuideRoot, "handleKeyBigArrow/ClickBg");
                }
                // 设置虚拟魔杖
				if (mCurPadRef.mTrsStick == null)
				{
					// A new PadRef has a null mTrsStick, so this lookup runs each time a PadRef is
					// built.
					mCurPadRef.mTrsStick = mCurPadRef.m_GuideParentRoot.Find("QYControllerGuideUI/LANLARIOMagicStick");
					if (mCurPadRef.mTrsStick != null)
					{
						mCurPadRef.mGameObjectStick = mCurPadRef.mTrsStick.gameObject;
					}
					// With the base GetStickParentRoot this is the guide parent itself, so the
					// stick moves out of QYControllerGuideUI and sits beside it. The true argument
					// keeps its world pose.
					Transform stickParentRoot = GetStickParentRoot();
					if (stickParentRoot != null && mCurPadRef.mTrsStick != null)
					{
						mCurPadRef.mTrsStick.SetParent(stickParentRoot, true);
					}
                }

                //视频播放页面的手柄引导
                mCurPadRef.mVideoPlayGuideUIRoot = mCurPadRef.m_2DGuideRoot.Find("UIPlayGuide").gameObject;
                if (mCurPadRef.mVideoPlayGuideUIRoot != null)
                {
                    Transform transform = mCurPadRef.mVideoPlayGuideUIRoot.transform;
                    mCurPadRef.mVideoPlayUnlockGuide = FindChildTarget(transform, "quitLock");
					mCurPadRef.AddListGraph(mCurPadRef.mVideoPlayUnlockGuide);

                    mCurPadRef.mVideoPlayNormal = FindChildTarget(transform, "normal");
                    if (mCurPadRef.mVideoPlayNormal != null)
                    {
                        mCurPadRef.mVideoPlayScreenGuide = FindChildTarget(mCurPadRef.mVideoPlayNormal.transform, "screen");
						mCurPadRef.AddListGraph(mCurPadRef.mVideoPlayScreenGuide);

                        
                        mCurPadRef.mVideoPlayForwardAndBackGuide = FindChildTarget(mCurPadRef.mVideoPlayNormal.transform, "playback");
						mCurPadRef.AddListGraph(mCurPadRef.mVideoPlayForwardAndBackGuide);

                        
                        // The line sits inside the screen guide, so AddListGraph on the screen
                        // guide has already recorded its graphics.
                        mCurPadRef._upAndDownLine = FindChildTarget(mCurPadRef.mVideoPlayScreenGuide.transform, "upanddownhandleLine");
						mCurPadRef.AddListGraph(mCurPadRef._upAndDownLine);
						if (mCurPadRef._upAndDownLine != null)
						{
							var lineGraphs = mCurPadRef.m_dicListGraph[mCurPadRef._upAndDownLine];
							// Removes the line's graphics from the screen guide's list so that
							// SetVisible on the screen guide leaves the line alone; the line is
							// driven through its own key. Example: screen graphics A, B and line
							// graphic L become A, B.
							mCurPadRef.m_dicListGraph[mCurPadRef.mVideoPlayScreenGuide].RemoveAll(g => lineGraphs.Contains(g));
						}

                        mCurPadRef.mVideoPlayQuitPlay = FindChildTarget(mCurPadRef.mVideoPlayNormal.transform, "quitplay");
						mCurPadRef.AddListGraph(mCurPadRef.mVideoPlayQuitPlay);

                        mCurPadRef.mVideoPlayInteractBackGuide = FindChildTarget(mCurPadRef.mVideoPlayNormal.transform, "returnPlay");
						mCurPadRef.AddListGraph(mCurPadRef.mVideoPlayInteractBackGuide);

                    }
                }

                //气嘻秀界面的手柄引导
                mCurPadRef.mLanlarioPageRoot = mCurPadRef.m_2DGuideRoot.Find("UIshowGuide").gameObject;
                {
                    Transform qixiushowTransform = mCurPadRef.mLanlarioPageRoot.transform;
                    // These page items are looked up but not passed to AddListGraph, so
                    // SetGameObjectActive only changes their active state.
                    mCurPadRef.mLanlaRioLeftShow = FindChildTarget(qixiushowTransform, "handleTextBgLeft");
                    mCurPadRef.mLanlarioRightHide = FindChildTarget(qixiushowTransform, "handleTextBgright");
                    mCurPadRef.mLanlaRioGiftSend = FindChildTarget(qixiushowTransform, "handleTextBgExpression");
                    mCurPadRef.mLanlaRioVoice = FindChildTarget(qixiushowTransform, "handleTextBgVoice");
                    mCurPadRef.mLanlaRioVoiceCancle = FindChildTarget(qixiushowTransform, "handleTextBgVoiceBack");
                    mCurPadRef.mLanlaRioSingleBackCancle = FindChildTarget(qixiushowTransform, "handleTextBgBack");

                    mCurPadRef.mLanlaRioChange = FindChildTarget(qixiushowTransform, "handleTextBgUp");

					// Found directly under GuideRoot, not under the page root.
					mCurPadRef.mLanlarioGiftGivingContainer = mCurPadRef.m_2DGuideRoot.Find("LANLARIOContainer").gameObject;



                    // 放在首页上的手柄引导
                    mCurPadRef.mLobbyYKHomeRoot = FindChildTarget(mCurPadRef.m_2DGuideRoot, "UIIndexGuideYK");
                    if (mCurPadRef.mLobbyYKHomeRoot != null)
                    {
                        var transform = mCurPadRef.mLobbyYKHomeRoot.transform;
                        mCurPadRef.mLobbyCommonBack = FindChildTarget(transform, "quitplay");
						mCurPadRef.AddListGraph(mCurPadRef.mLobbyCommonBack);

                        // Both lobby scroll hints live under playback and are told apart by the
                        // suffixes 0 and 1.
                        mCurPadRef.mLobbyCommonUpDownScroll = FindChildTarget(transform, "playback/handleTextBg0");
                        mCurPadRef.AddListGraph(mCurPadRef.mLobbyCommonUpDownScroll);


                        mCurPadRef.mLobbyLeftRightScroll = FindChildTarget(transform, "playback/handleTextBg1");
                        mCurPadRef.AddListGraph(mCurPadRef.mLobbyLeftRightScroll);

					}
                }

                // All four guide groups start hidden, and the DoShow* methods reveal them later.
                mCurPadRef.mVideoPlayGuideUIRoot.SetActive(false);
                mCurPadRef.mLobbyYKHomeRoot.SetActive(false);
                mCurPadRef.mLanlarioPageRoot.SetActive(false);
				mCurPadRef.mLanlarioGiftGivingContainer.SetActive(false);

                // Runs after every Find above, because those lookups use the unprefixed names.
                // Example: quitplay becomes home_quitplay under the lobby root and play_quitplay
                // under the video root. It runs once per PadRef, so prefixes do not stack.
                RenameChild(mCurPadRef.mLobbyYKHomeRoot.transform, "home_");
                RenameChild(mCurPadRef.mVideoPlayGuideUIRoot.transform, "play_");
				// Disables every recorded Graphic, so guide pieces stay invisible when their
				// objects become active until SetGameObjectActive enables them.
				foreach (var hint in mCurPadRef.m_dicListGraph.Keys)
				{
					mCurPadRef.SetVisible(hint, false);
				}
				// Runs last because it moves graphics out of the hierarchy that the lookups and
				// renames above depend on.
				mCurPadRef.ReassignRoot();
            }
			//设置一次层级之后清空状态，保证下次能及时显示出来
			m_guidanceStatus.Clear();
			// Reset so that the next ShowModelAndGuide assignment applies even when it equals
			// mStatus.
			mEnterGuide = false;
		}
		/// <summary>
		/// Renames depth first: each child gets the prefix, then its own children do. A null root
		/// does nothing.
		/// </summary>
		private void RenameChild(UnityEngine.Transform root, string prefix)
		{
			if (root == null)
			{
				return;
			}
			int count = root.childCount;
			for (int i = 0; i < count; i++)
			{
				var it = root.GetChild(i);
				it.name = prefix + it.name;
				RenameChild(it, prefix);
			}
		}
		/// <summary>
		/// Accepts slash-separated paths relative to trs. Returns null when trs or the path is
		/// missing, so callers can chain without checks.
		/// </summary>
		private GameObject FindChildTarget(Transform trs, string path)
		{
			if (trs == null)
			{
				return null;
			}
			var target = trs.Find(path);
			return target == null ? null : target.gameObject;
		}
		#region IPlatformGuidance 接口实现 - 共同
		/// <summary>
		/// Last value assigned to ShowModelAndGuide, returned by its getter.
		/// </summary>
		bool mStatus;

		bool mEnterGuide;

		/// <summary>
		/// The first assignment after each InitGuideGOs always applies, because mEnterGuide is false until then, even when
		/// the value equals the default false. After that, only a changed value does anything. The
		/// parent and pad model are forced active before the helper is given the requested state.
		/// </summary>
		public bool ShowModelAndGuide
		{
			get
			{
				return mStatus;
			}
			set
			{
				if (mCurPadRef == null)
				{
					DordatorLog.LogError(GetTag,"ShowModelAndGuide CurPadRef is Null");
					return;
				}
				if (mStatus != value || !mEnterGuide)
				{
					mEnterGuide = true;
					mStatus = value;
					if (!mCurPadRef.m_GuideParentGameObjectRoot.activeSelf)
					{
						mCurPadRef.m_GuideParentGameObjectRoot.SetActive(true);
					}
					// 显示虚拟手柄
                    if (!mCurPadRef.mPadModelRoot.activeSelf)
					{
                        mCurPadRef.mPadModelRoot.SetActive (true);
					}
					// 显示虚拟手柄的UI
					if (mCurPadRef.mPadModelUIRoot != null && !mCurPadRef.mPadModelUIRoot.activeSelf)
					{
						mCurPadRef.mPadModelUIRoot.SetActive(true);
					}
					// When this returns false, both UI roots are turned off even for true, while
					// the pad model below still follows mStatus.
					if (ShowPadModelUIRoot())
					{
						YKViewHelper.SetActiveUseChangeLayer(mCurPadRef.m_GuideGameObjectRoot, mStatus);
						YKViewHelper.SetActiveUseChangeLayer(mCurPadRef.mPadModelUIRoot, mStatus);
					}
					else
					{
						YKViewHelper.SetActiveUseChangeLayer(mCurPadRef.m_GuideGameObjectRoot, false);
						YKViewHelper.SetActiveUseChangeLayer(mCurPadRef.mPadModelUIRoot, false);
					}
                    YKViewHelper.SetActiveUseChangeLayer (mCurPadRef.mPadModelRoot, mStatus);
				}
			}
		}
		/// <summary>
		/// Forces the stick active first, then lets the helper apply show. Does nothing when no
		/// stick was found.
		/// </summary>
		public void ShowMagicStick(bool show)
		{
			if (mCurPadRef == null)
			{
				return;
			}
			// 显示魔杖
			if (mCurPadRef.mGameObjectStick != null)
			{
				if (!mCurPadRef.mGameObjectStick.activeSelf)
				{
					mCurPadRef.mGameObjectStick.SetActive(true);
				}
				YKViewHelper.SetActiveUseChangeLayer(mCurPadRef.mGameObjectStick, show);
			}
		}
        /// <summary>
        /// Hiding the lobby root also hides its three hints, so that showing the root later starts
        /// with none of them on.
        /// </summary>
        public void DoShowIndexGuide(bool show)
		{
			if (mCurPadRef == null)
			{
				return;
			}
            SetGameObjectActive(mCurPadRef.mLobbyYKHomeRoot,show);
            if (!show)
            {
                SetGameObjectActive(mCurPadRef.mLobbyCommonBack,false);
                SetGameObjectActive(mCurPadRef.mLobbyCommonUpDownScroll,false);
                SetGameObjectActive(mCurPadRef.mLobbyLeftRightScroll,false);
            }
		}


		/// <summary>
		/// Last state applied per object: -1 unknown, 0 hidden, 1 shown. Keys are GameObjects, so
		/// entries from different PadRefs share this one map until InitGuideGOs clears it.
		/// </summary>
		Dictionary<UnityEngine.GameObject, int> m_guidanceStatus = new Dictionary<UnityEngine.GameObject, int>();
		public void DoShowVideoPlayGuideRoot(bool show)
        {
			if (mCurPadRef == null)
			{
				return;
			}
            SetGameObjectActive(mCurPadRef.mVideoPlayGuideUIRoot, show);
			if (!show)
			{
                // Passing false for every flag hides all five video hints and recomputes the line.
                DoShowVideoPlayGamePadGuide(false,false,false,false,false,false);
			}
		}
        public void DoShowGamePad(bool showRoot)
        {
            if (mCurPadRef == null)
            {
                return;
            }
            SetGameObjectActive(mCurPadRef.mGamePadRoot, showRoot);
        }
        public void DoShowGamePadArrow(bool left, bool right, bool up, bool down, bool click)
        {
            if (mCurPadRef == null)
            {
                return;
            }
            SetGameObjectActive(mCurPadRef.mGamePadLeftArrow, left);
            SetGameObjectActive(mCurPadRef.mGamePadRightArrow, right);
            SetGameObjectActive(mCurPadRef.mGamePadUpArrow, up);
            SetGameObjectActive(mCurPadRef.mGamePadDownArrow, down);
            SetGameObjectActive(mCurPadRef.mGamePadClickArrow, click);
        }
        /// <summary>
        /// The line ends up shown only when the screen hint is active and neither the forward/back
        /// hint nor the lobby up-down hint is. Example: showScreen true, showPlayForwardBack false,
        /// lobby up-down off gives line on.
        /// </summary>
        public void DoShowVideoPlayGamePadGuide(bool show,
												bool showUnlock = false,bool showQuitPlay = false,
												bool showScreen = false, bool showPlayForwardBack = false,bool showInteract = false)
		{
			if (mCurPadRef == null)
			{
				return;
			}

			SetGameObjectActive(mCurPadRef.mVideoPlayUnlockGuide, showUnlock);
			SetGameObjectActive(mCurPadRef.mVideoPlayScreenGuide, showScreen);
			SetGameObjectActive(mCurPadRef.mVideoPlayQuitPlay,showQuitPlay);
			SetGameObjectActive(mCurPadRef.mVideoPlayForwardAndBackGuide, showPlayForwardBack);
			SetGameObjectActive(mCurPadRef.mVideoPlayInteractBackGuide,showInteract);
            // Reads activeSelf after the sets above, so it sees this call's new states. The same
            // rule is repeated in the lobby and gift methods, so changing any input refreshes the
            // line.
            SetGameObjectActive(mCurPadRef._upAndDownLine, !mCurPadRef.mVideoPlayForwardAndBackGuide.activeSelf
                                && !mCurPadRef.mLobbyCommonUpDownScroll.activeSelf
                                && mCurPadRef.mVideoPlayScreenGuide.activeSelf);
			
		}

		public void DoLobbyShowBackAndScroll(bool back, bool updown, bool leftScroll)
		{
			if (mCurPadRef == null)
			{
				return;
			}
			SetGameObjectActive(mCurPadRef.mLobbyCommonBack,back);
			SetGameObjectActive(mCurPadRef.mLobbyCommonUpDownScroll,updown);
            // Placed after the up-down set, so the condition sees the new lobby state.
            SetGameObjectActive(mCurPadRef._upAndDownLine, !mCurPadRef.mVideoPlayForwardAndBackGuide.activeSelf
                                && !mCurPadRef.mLobbyCommonUpDownScroll.activeSelf
                                && mCurPadRef.mVideoPlayScreenGuide.activeSelf);
            SetGameObjectActive(mCurPadRef.mLobbyLeftRightScroll,leftScroll);


		}

		/// <summary>
		/// Example: the first call with true finds status -1, activates the object, enables its
		/// recorded graphics and stores 1. A second call with true is skipped, and a call with
		/// false applies and stores 0.
		/// </summary>
		private void SetGameObjectActive(UnityEngine.GameObject trs, bool active)
		{
			if (trs == null)
			{
				return;
			}
			int idx = active ? 1 : 0;
			///判断之前是否有设置
			if (!m_guidanceStatus.ContainsKey(trs))
			{
				m_guidanceStatus[trs] = -1;
			}
			
			int status = m_guidanceStatus[trs];
			if (idx != status)
			{
				// trs is already a GameObject, so this activates trs itself.
				trs.gameObject.SetActive(active);
				mCurPadRef.SetVisible(trs,active);
				m_guidanceStatus[trs] = idx;
			}
		}
		public void DoShowLanlaRioGiftGivingGuide(bool show)
		{
			if (mCurPadRef == null)
			{
				return;
			}
			SetGameObjectActive (mCurPadRef.mLanlarioPageRoot, show);
		}
		public void DoShowLanlaRioGiftContents(bool leftShow, 
											bool rightHide, 
											bool changeRole, 
											bool voice,
											bool sendGift,
											bool sendStar,
											bool showSingleBack,
											bool voiceCancle)
		{
			if (mCurPadRef == null)
			{
				return;
			}
			SetGameObjectActive (mCurPadRef.mLanlaRioLeftShow, leftShow);
			SetGameObjectActive (mCurPadRef.mLanlarioRightHide, rightHide);
			SetGameObjectActive(mCurPadRef.mLanlaRioGiftSend, sendGift);
            SetGameObjectActive (mCurPadRef.mLanlaRioVoice, voice);
            SetGameObjectActive (mCurPadRef.mLanlaRioChange, changeRole);
			SetGameObjectActive(mCurPadRef.mLanlaRioSingleBackCancle, showSingleBack);
			SetGameObjectActive (mCurPadRef.mLanlaRioVoiceCancle, voiceCancle);
            SetGameObjectActive(mCurPadRef._upAndDownLine, !mCurPadRef.mVideoPlayForwardAndBackGuide.activeSelf
                                && !mCurPadRef.mLobbyCommonUpDownScroll.activeSelf
                                && mCurPadRef.mVideoPlayScreenGuide.activeSelf);
		}

		/// <summary>
		/// Returns the container found when the PadRef was built, or null before InitGuideGOs
		/// succeeds.
		/// </summary>
		public GameObject GetLanlarioGiftGivingContainer()
		{
			if (mCurPadRef == null)
				return null;
			return mCurPadRef.mLanlarioGiftGivingContainer;
		}
		#endregion
	}
}
