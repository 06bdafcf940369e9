/*
 * Plays a fade-to-black cut scene for panorama video through a small state machine: an idle state,
 * a fade-in of a material's alpha, an optional timed loading animation, and a fade-out back to
 * idle. Awake builds the states, four integer parameters and the transitions between them, then
 * starts the machine in the idle state, and Update advances it every frame. Integer events from
 * EventMgr set the parameters that the transition conditions test, so the order of StartCutScene,
 * OnStarted and Quit events decides which path runs. Every state reads the same FSMCutSceneData
 * instance, which is passed to BuildFSM and cast back from FSMData.
 */
using UnityEngine;
using ValleTra.FSM;

namespace ValleTra
{
	public class YKPanoramaCutScene : MonoBehaviour 
	{
		/// <summary>
		/// Values arrive as ints from the event and are cast to this enum; Quit is -1, so
		/// StartCutScene is 0, StartBuffer 1 and OnStarted 2.
		/// </summary>
		public enum BlackCatPanoramaTriggerType
		{
			Quit = -1,
			StartCutScene,
			StartBuffer,
			OnStarted,
		}


		/// <summary>
		/// Set in Awake, so it refers to the instance that woke last and is null before any
		/// instance has woken.
		/// </summary>
		private static YKPanoramaCutScene mIns;
		public static YKPanoramaCutScene Ins
		{
			get{ return mIns; }

		}
		private FadeInState mFadeInState;
		private FadeOutState mFadeOutState;
		private FadeAnimationState mFadeAnimation;
		private FadeNullState mNullState;
		private FadeAnyState mAnyState;
		[System.Serializable]
		public class FSMCutSceneData
		{
			public float fadeintime = 0.2f;
			public float fadeouttime = 0.2f;
			public float loadinganitime = 1f;
			public GameObject mAnimationTarget;
			public MeshRenderer mTargetMaterailMeshRender;
			public GameObject mRoot;
			public string paramswitchname = "int_switch";
			public string paramneedloadingname = "int_need_loading";
			public string paramloadingdonename = "int_loading_done";
			public string paramtoreset = "int_tri_reset";
		}

		[SerializeField]
		public FSMCutSceneData MFsmCutSceneData;

		/// <summary>
		/// True while the black root object is active: FadeIn and FadeOut activate it on entry, and
		/// Awake and the idle state deactivate it, so the loading animation counts as showing too.
		/// </summary>
		public bool IsShowingCutSceneBlack()
		{
			return MFsmCutSceneData.mRoot.activeSelf;
		}

		/// <summary>
		/// Idle and entry state. Entering it sets switch, need-loading and loading-done to 0 and
		/// hides both objects, so the next cut scene needs StartCutScene to set switch to 1 again;
		/// the reset parameter is left alone, and IsStateOver is always false.
		/// </summary>
		public class FadeNullState : FSMBaseState
		{
			public FadeNullState(QIYIFSM fsm)
				: base(fsm, "FadeNullState", fsm.GenerateStateId())
			{
			}

			protected override void OnEnterState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeNullState Enter");
				FSMCutSceneData datacutscene = (FSMCutSceneData)this.mFsm.FSMData;
				mFsm.SetInt(datacutscene.paramswitchname, 0);
				mFsm.SetInt(datacutscene.paramneedloadingname, 0);
				mFsm.SetInt(datacutscene.paramloadingdonename, 0);
				datacutscene.mAnimationTarget.SetActiveBetter(false);
				datacutscene.mRoot.SetActiveBetter(false);
			}

			public override void OnExitState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeNullState Exit");
			}

			public override bool IsStateOver()
			{
				return false;
			}
		}

		/// <summary>
		/// Raises the alpha of the shared material from 0 to 1 over fadeintime.
		/// </summary>
		public class FadeInState : FSMBaseState
		{
			private float _alpahStart = 0f;
			private float _alphaEnd = 1f;
			private float _fadeintotaltime;
			private float _addtime;
			private Material _material;
			private Color _color;

			public FadeInState(QIYIFSM fsm)
				: base(fsm, "FadeInState", fsm.GenerateStateId())
			{

			}

			protected override void OnEnterState()
			{
				var datacutscene = (FSMCutSceneData)mFsm.FSMData;
				datacutscene.mRoot.SetActiveBetter(true);
				// sharedMaterial is the material asset shared across renderers, so the alpha
				// change shows on every renderer that uses it; FadeOut later writes to the same
				// material.
				_material = datacutscene.mTargetMaterailMeshRender.sharedMaterial;
				_addtime = 0;
				_fadeintotaltime = datacutscene.fadeintime;
				// Keeps the material's RGB and changes only alpha, so each fade-in starts fully
				// transparent whatever alpha the previous fade-out left.
				_color = _material.color;
				_color.a = _alpahStart;
				_material.color = _color;
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeInState Enter");
			}

			public override void OnExitState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeInState Exit");
			}

			public override bool IsStateOver()
			{
				// Strictly greater: with fadeintime 0.5 and frames of 0.25, after two frames
				// _addtime equals 0.5 and the state is not over, and the third frame (0.75) ends
				// it.
				return _addtime > _fadeintotaltime;
			}

			public override void OnUpdateState(float ftime)
			{
				_addtime += ftime;
				// Progress ratio: with fadeintime 0.5 and one frame of 0.25 it is 0.5, giving
				// alpha 0.5. The clamp allows up to 1.1, but Mathf.Lerp clamps its t to 0..1, so
				// alpha stops at 1; a fadeintime of 0 makes the ratio infinite, which still ends
				// at full alpha.
				var _vecacc = _addtime / _fadeintotaltime;
				_vecacc = Mathf.Clamp(_vecacc, 0, 1.1f);
				var alpha = Mathf.Lerp(_alpahStart, _alphaEnd, _vecacc);
				_color.a = alpha;
				_material.color = _color;
			}
		}

		/// <summary>
		/// Mirror of FadeInState: lowers the same shared material's alpha from 1 to 0 with the same
		/// strict end test and clamping; _fadeintotaltime here holds fadeouttime.
		/// </summary>
		public class FadeOutState : FSMBaseState
		{
			Material _material;
			private float _alpahStart = 1f;
			private float _alphaEnd = 0f;
			private float _fadeintotaltime;
			private float _addtime;
			private Color _color;
			public FadeOutState(QIYIFSM fsm)
				: base(fsm, "FadeOutState", fsm.GenerateStateId())
			{

			}

			protected override void OnEnterState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeOutState Enter");
				var datacutscene = (FSMCutSceneData)mFsm.FSMData;
				// On entry the root is forced active and alpha forced to 1, whether the machine
				// came from FadeIn or from the loading animation.
				datacutscene.mRoot.SetActiveBetter(true);
				_material = datacutscene.mTargetMaterailMeshRender.sharedMaterial;
				_fadeintotaltime = datacutscene.fadeouttime;
				_addtime = 0;
				_color = _material.color;
				_color.a = _alpahStart;
				_material.color = _color;
			}

			public override void OnExitState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeOutState Exit");
			}

			public override bool IsStateOver()
			{
				return _addtime > _fadeintotaltime;
			}

			public override void OnUpdateState(float ftime)
			{
				_addtime += ftime;
				var _vecacc = _addtime / _fadeintotaltime;
				_vecacc = Mathf.Clamp(_vecacc, 0, 1.1f);
				var alpha = Mathf.Lerp(_alpahStart, _alphaEnd, _vecacc);
				_color.a = alpha;
				_material.color = _color;
			}
		}

		/// <summary>
		/// Shows the loading animation object while a countdown of loadinganitime runs. With 1 and
		/// frames of 0.25, four updates bring it to 0 and IsStateOver turns true; a loadinganitime
		/// of 0 or less is over at once. Exit hides the object again.
		/// </summary>
		public class FadeAnimationState : FSMBaseState
		{
			private float _totaltime;
			public FadeAnimationState(QIYIFSM fsm)
				: base(fsm, "FadeAnimationState", fsm.GenerateStateId())
			{
			}

			public override bool IsStateOver()
			{
				if (_totaltime <= 0)
				{
					return true;
				}
				return false;
			}

			protected override void OnEnterState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeAnimationState Enter");
				var datacutscene = (FSMCutSceneData)mFsm.FSMData;
				_totaltime = datacutscene.loadinganitime;
				datacutscene.mAnimationTarget.SetActiveBetter(true);
			}

			public override void OnExitState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeAnimationState Exit");
				var datacutscene = (FSMCutSceneData)mFsm.FSMData;
				datacutscene.mAnimationTarget.SetActiveBetter(false);
			}

			public override void OnUpdateState(float ftime)
			{
				_totaltime -= ftime;
			}
		}

		/// <summary>
		/// Any-state used for the reset path. Its exit writes the reset parameter back to 0, so
		/// after the jump to idle the flag stays 0 until the next Quit sets it again.
		/// </summary>
		public class FadeAnyState : FSMBaseState
		{
			public FadeAnyState(QIYIFSM fsm)
				: base(fsm, "FadeAnyState", fsm.GenerateStateId())
			{

			}

			public override bool IsStateOver()
			{
				return false;
			}

			protected override void OnEnterState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeAnyState Enter");
			}

			public override void OnExitState()
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM,"FadeAnyState Exit");
				var datacutscene = (FSMCutSceneData)mFsm.FSMData;
				mFsm.SetInt(datacutscene.paramtoreset, 0);
			}
		}

		public QIYIFSM mFsm;
		/// <summary>
		/// Unity calls Awake before OnEnable, so the machine exists before the event handler can be
		/// subscribed and called. Both objects start hidden.
		/// </summary>
		private void Awake()
		{
			mIns = this;
			MFsmCutSceneData.mRoot.SetActiveBetter(false);
			MFsmCutSceneData.mAnimationTarget.SetActiveBetter(false);
			mFsm = new QIYIFSM("PanoramaCutSceneFSM", 1000);
			mNullState = new FadeNullState(mFsm);
			mFadeInState = new FadeInState(mFsm);
			mFadeAnimation = new FadeAnimationState(mFsm);
			mFadeOutState = new FadeOutState(mFsm);
			mAnyState = new FadeAnyState(mFsm);

			mFsm.AddState(mFadeInState);
			mFsm.AddState(mFadeOutState);
			mFsm.AddState(mFadeAnimation);
			mFsm.AddState(mNullState);
			mFsm.AddState(mAnyState);


			// All four parameters start at 0, the same values the idle state's entry writes.
			var paramswitch = new FSMParam(MFsmCutSceneData.paramswitchname);
			paramswitch.mParamType = FSMParamType.Int;
			paramswitch.SetInt(0);
			mFsm.AddFSMParam(paramswitch);
			var paramloading = new FSMParam(MFsmCutSceneData.paramneedloadingname);
			paramloading.SetInt(0);
			mFsm.AddFSMParam(paramloading);
			var paramloadingdone = new FSMParam(MFsmCutSceneData.paramloadingdonename);
			paramloadingdone.SetInt(0);
			mFsm.AddFSMParam(paramloadingdone);
			var paramtoreset = new FSMParam(MFsmCutSceneData.paramtoreset);
			paramtoreset.SetInt(0);
			mFsm.AddFSMParam(paramtoreset);
			//null到fadein
			var nulltofadein = new FSMBaseTransition(mFsm);
			nulltofadein.mFromStateId = mNullState.StateUniqueId;
			nulltofadein.mToStateId = mFadeInState.StateUniqueId;
			// The idle state's IsStateOver is always false, so this transition is set with no exit
			// time and depends only on switch being 1.
			nulltofadein.mHasExitTime = false;
			var conditionswitch = new FSMCondition();
			conditionswitch.mExrepssion = FSMExpression.Equal;
			conditionswitch.mIntValue = 1;
			conditionswitch.mParamName = MFsmCutSceneData.paramswitchname;
			nulltofadein.mConditions.Add(conditionswitch);
			mFsm.AddTransition(nulltofadein);
			//fadein到fadeout
			var fadeintofadeout = new FSMBaseTransition(mFsm);
			fadeintofadeout.mFromStateId = mFadeInState.StateUniqueId;
			fadeintofadeout.mToStateId = mFadeOutState.StateUniqueId;
			fadeintofadeout.mHasExitTime = true;
			var conditionloading = new FSMCondition();
			conditionloading.mExrepssion = FSMExpression.Equal;
			conditionloading.mIntValue = 0;
			conditionloading.mParamName = MFsmCutSceneData.paramneedloadingname;
			fadeintofadeout.mConditions.Add(conditionloading);
			mFsm.AddTransition(fadeintofadeout);

			var fadeintofanimation = new FSMBaseTransition(mFsm);
			fadeintofanimation.mFromStateId = mFadeInState.StateUniqueId;
			fadeintofanimation.mToStateId = mFadeAnimation.StateUniqueId;
			fadeintofanimation.mHasExitTime = true;
			var conditionloading1 = new FSMCondition();
			conditionloading1.mExrepssion = FSMExpression.Equal;
			conditionloading1.mIntValue = 1;
			conditionloading1.mParamName = MFsmCutSceneData.paramneedloadingname;
			fadeintofanimation.mConditions.Add(conditionloading1);
			mFsm.AddTransition(fadeintofanimation);

			// Leaves the animation only when loading-done is 1, which only OnStarted sets; exit
			// time ties this to the countdown as well.
			var animationtofadeout = new FSMBaseTransition(mFsm);
			animationtofadeout.mFromStateId = mFadeAnimation.StateUniqueId;
			animationtofadeout.mToStateId = mFadeOutState.StateUniqueId;
			animationtofadeout.mHasExitTime = true;
			var conditionloadingdone = new FSMCondition();
			conditionloadingdone.mExrepssion = FSMExpression.Equal;
			conditionloadingdone.mIntValue = 1;
			conditionloadingdone.mParamName = MFsmCutSceneData.paramloadingdonename;
			animationtofadeout.mConditions.Add(conditionloadingdone);
			mFsm.AddTransition(animationtofadeout);

			// No condition besides exit time: once the fade-out is over the machine goes back to
			// idle.
			var fadeouttonull = new FSMBaseTransition(mFsm);
			fadeouttonull.mFromStateId = mFadeOutState.StateUniqueId;
			fadeouttonull.mToStateId = mNullState.StateUniqueId;
			fadeouttonull.mHasExitTime = true;
			mFsm.AddTransition(fadeouttonull);

			// The any-state transition on reset equal to 1, with no exit time, is the route Quit
			// uses back to idle.
			mFsm.SetAnyState(mAnyState);
			mFsm.SetEnterState(mNullState);
			var anytonull = new FSMBaseTransition(mFsm);
			anytonull.mFromStateId = mAnyState.StateUniqueId;
			anytonull.mToStateId = mNullState.StateUniqueId;
			anytonull.mHasExitTime = false;
			var anytonullcondition = new FSMCondition();
			anytonullcondition.mExrepssion = FSMExpression.Equal;
			anytonullcondition.mIntValue = 1;
			anytonullcondition.mParamName = MFsmCutSceneData.paramtoreset;
			anytonull.mConditions.Add(anytonullcondition);
			mFsm.AddTransition(anytonull);

			// Runs after all states, parameters and transitions are added, and hands over the
			// shared data object that each state casts FSMData back to.
			mFsm.BuildFSM(MFsmCutSceneData);
			mFsm.StartFSM();
		}

		/// <summary>
		/// EventMgr's event is static, so the handler is added on enable and removed on disable;
		/// while the component is disabled, events do not reach it.
		/// </summary>
		void OnEnable()
		{
			EventMgr.OnVideoPanoramaFadeAnimationStateChanged += OnVideoPanoramaFadeAnimationStateChanged;
		}

		void OnDisable()
		{
			EventMgr.OnVideoPanoramaFadeAnimationStateChanged -= OnVideoPanoramaFadeAnimationStateChanged;
		}

		/// <summary>
		/// Unknown ints and StartBuffer fall to default and change nothing. StartCutScene sets
		/// switch to 1 to leave idle, clears any earlier loading-done, and sets need-loading to 1
		/// so FadeIn routes to the animation. OnStarted flips the two loading flags so that either
		/// FadeIn or the animation proceeds to FadeOut.
		/// </summary>
		void OnVideoPanoramaFadeAnimationStateChanged (int state)
		{
			var stateenum = (BlackCatPanoramaTriggerType)state;
			DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle,"OnVideoPanoramaFadeAnimationStateChanged() state=" + stateenum);
			switch (stateenum)
			{
			case YKPanoramaCutScene.BlackCatPanoramaTriggerType.Quit:
			{
				mFsm.SetInt(MFsmCutSceneData.paramtoreset, 1);
			}
				break;
			case YKPanoramaCutScene.BlackCatPanoramaTriggerType.OnStarted:
			{
				mFsm.SetInt(MFsmCutSceneData.paramneedloadingname, 0);
				mFsm.SetInt(MFsmCutSceneData.paramloadingdonename, 1);
			}
				break;
			case YKPanoramaCutScene.BlackCatPanoramaTriggerType.StartCutScene:
			{
				mFsm.SetInt(MFsmCutSceneData.paramswitchname, 1);
				mFsm.SetInt(MFsmCutSceneData.paramloadingdonename, 0);
				mFsm.SetInt(MFsmCutSceneData.paramneedloadingname, 1);
			}
				break;
			default:
				break;
			}

		}

		// Update is called once per frame
		void Update()
		{ 
			// All fades and the countdown advance only here, so while the component is disabled
			// the cut scene stays frozen in its current state.
			mFsm.OnUpdate(Time.deltaTime);
		}

	}
}
