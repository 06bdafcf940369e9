/*
 * Attaches a MonoBehaviour to the GameObject given to Initialize and turns Unity's per-frame
 * Update, pause, resume and quit messages into four event channels, each with its own dispatcher
 * indexed by the EventType constants. Callers register an Action<object> with a parameter: a
 * non-repeated parameter is delivered once on the channel's next dispatch and then dropped, while
 * a repeated one is delivered on every dispatch until the action is unregistered. Registration is
 * locked, and dispatch snapshots pending calls before running them. StartCoroutine uses a one-shot
 * Update registration so the component starts the coroutine during the next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra
{
	internal class GameObjectService : VRService
	{
		/// <summary>
		/// The values double as indexes into mEventDispacher, so Count must equal the number of
		/// constants.
		/// </summary>
		public class EventType
		{
			public const int Update = 0;

			public const int AppPause = 1;

			public const int AppResume = 2;

			public const int AppQuit = 3;

			public static int Count()
			{
				return 4;
			}

			public static bool IsValid(int eventType)
			{
				return eventType >= 0 && eventType < GameObjectService.EventType.Count();
			}
		}

		/// <summary>
		/// Only forwards Unity messages to the delegates the service assigns in Initialize; an
		/// unset delegate is skipped.
		/// </summary>
		private class GameObj : MonoBehaviour
		{
			public Action OnUpdate;

			public Action OnAppPause;

			public Action OnAppResume;

			public Action OnAppQuit;

			private void Start()
			{
			}

			private void Update()
			{
				// Runs every frame before the Update channel is dispatched.
				FrameTime.StartFrame(60);
				if (this.OnUpdate != null)
				{
					this.OnUpdate();
				}
			}

			/// <summary>
			/// Unity passes true on pause and false on resume, so one message feeds two channels.
			/// </summary>
			private void OnApplicationPause(bool isPause)
			{
				if (isPause)
				{
					if (this.OnAppPause != null)
					{
						this.OnAppPause();
					}
				}
				else if (this.OnAppResume != null)
				{
					this.OnAppResume();
				}
			}

			private void OnApplicationQuit()
			{
				if (this.OnAppQuit != null)
				{
					this.OnAppQuit();
				}
			}
		}

		/// <summary>
		/// One per channel; holds an entry per distinct action, each with the parameters still to
		/// deliver.
		/// </summary>
		private class EventDispacher
		{
			private class EventParams
			{
				public object param;

				public bool isRepeated;

				public EventParams(object param, bool isRepeated)
				{
					this.param = param;
					this.isRepeated = isRepeated;
				}
			}

			private class EventItem
			{
				public Action<object> Action
				{
					get;
					set;
				}

				public List<GameObjectService.EventDispacher.EventParams> EventParams
				{
					get;
					private set;
				}

				public EventItem(Action<object> action)
				{
					this.Action = action;
					this.EventParams = new List<GameObjectService.EventDispacher.EventParams>();
				}

				/// <summary>
				/// Params compare by reference, so two separately boxed equal ints count as
				/// different and both get added.
				/// </summary>
				public bool ContainEventParam(object param, bool isRepeat)
				{
					int count = this.EventParams.Count;
					for (int i = 0; i < count; i++)
					{
						GameObjectService.EventDispacher.EventParams eventParams = this.EventParams[i];
						if (eventParams.param == param && eventParams.isRepeated == isRepeat)
						{
							return true;
						}
					}
					return false;
				}

				public void AddEventParam(GameObjectService.EventDispacher.EventParams eventParams)
				{
					this.EventParams.Add(eventParams);
				}

				public void RemoveNotRepeatParam()
				{
					this.EventParams.RemoveAll((GameObjectService.EventDispacher.EventParams param) => !param.isRepeated);
				}
			}

			/// <summary>
			/// Guarded by mLockEventList; mTempActionList is reused and cleared on each dispatch.
			/// </summary>
			private List<GameObjectService.EventDispacher.EventItem> mEventList = new List<GameObjectService.EventDispacher.EventItem>();

			private object mLockEventList = new object();

			private List<KeyValuePair<Action<object>, GameObjectService.EventDispacher.EventParams>> mTempActionList = new List<KeyValuePair<Action<object>, GameObjectService.EventDispacher.EventParams>>();

			/// <summary>
			/// Registering an existing action adds the new parameter to its entry; a pair with the
			/// same parameter and repeat flag already present is ignored. Returns false only for a
			/// null action.
			/// </summary>
			public bool RegisterEventAction(Action<object> onEvent, object param, bool isRepeat)
			{
				bool result;
				if (onEvent != null)
				{
					lock (this.mLockEventList)
					{
						GameObjectService.EventDispacher.EventItem eventItem = this.mEventList.Find((GameObjectService.EventDispacher.EventItem item) => item.Action == onEvent);
						if (eventItem == null)
						{
							eventItem = new GameObjectService.EventDispacher.EventItem(onEvent);
							this.mEventList.Add(eventItem);
						}
						if (!eventItem.ContainEventParam(param, isRepeat))
						{
							eventItem.AddEventParam(new GameObjectService.EventDispacher.EventParams(param, isRepeat));
						}
					}
					result = true;
				}
				else
				{
					result = false;
				}
				return result;
			}

			/// <summary>
			/// Drops the action with all its pending and repeated parameters.
			/// </summary>
			public void UnregisterEventAction(Action<object> onEvent)
			{
				if (onEvent != null)
				{
					lock (this.mLockEventList)
					{
						this.mEventList.RemoveAll((GameObjectService.EventDispacher.EventItem item) => item.Action == onEvent);
					}
				}
			}

			/// <summary>
			/// Collects action and parameter pairs under the lock, prunes one-shot parameters and
			/// emptied entries, then calls the actions outside the lock, so a callback may register
			/// or unregister without changing the list being walked. Example: action A with
			/// one-shot p and repeated q runs A(p) and A(q) now, then only A(q) on later
			/// dispatches. Each call is caught separately, so one throwing action is logged and the
			/// rest still run.
			/// </summary>
			public void invokeAction()
			{
				// Quick empty check taken without the lock.
				if (this.mEventList.Count <= 0)
				{
					return;
				}
				this.mTempActionList.Clear();
				lock (this.mLockEventList)
				{
					for (int i = 0; i < this.mEventList.Count; i++)
					{
						GameObjectService.EventDispacher.EventItem eventItem = this.mEventList[i];
						foreach (GameObjectService.EventDispacher.EventParams current in eventItem.EventParams)
						{
							this.mTempActionList.Add(new KeyValuePair<Action<object>, GameObjectService.EventDispacher.EventParams>(eventItem.Action, current));
						}
						eventItem.RemoveNotRepeatParam();
					}
					this.mEventList.RemoveAll((GameObjectService.EventDispacher.EventItem item) => item.EventParams.Count == 0);
				}
				for (int j = 0; j < this.mTempActionList.Count; j++)
				{
					try
					{
						KeyValuePair<Action<object>, GameObjectService.EventDispacher.EventParams> keyValuePair = this.mTempActionList[j];
						keyValuePair.Key(keyValuePair.Value.param);
					}
					catch (Exception ex)
					{
						DordatorLog.LogError("UNITY", string.Concat(new object[]
						{
							"------>Unity Fatal Error : GameObjectService.invokeAction : ",
							ex,
							", ",
							ex.StackTrace
						}), false);
					}
				}
			}
		}

		/// <summary>
		/// Null before Initialize and after Uninitialize; coroutine calls do nothing while it is
		/// null.
		/// </summary>
		private GameObjectService.GameObj mGameObject;

		private GameObjectService.EventDispacher[] mEventDispacher;

		private bool mIsApplicationPaused;

		public bool IsApplicationPaused
		{
			get
			{
				return this.mIsApplicationPaused;
			}
		}

		private GameObjectService()
		{
			this.mEventDispacher = new GameObjectService.EventDispacher[GameObjectService.EventType.Count()];
			this.mEventDispacher[0] = new GameObjectService.EventDispacher();
			this.mEventDispacher[1] = new GameObjectService.EventDispacher();
			this.mEventDispacher[2] = new GameObjectService.EventDispacher();
			this.mEventDispacher[3] = new GameObjectService.EventDispacher();
		}

		public static GameObjectService Create()
		{
			return new GameObjectService();
		}

		/// <summary>
		/// Returns 0 after attaching the component to a GameObject parameter, 1 for anything else.
		/// </summary>
		public override int Initialize(object param)
		{
			DordatorLog.LogDebug("UNITY", "GameObjectService.Initialize");
			int result;
			if (param != null && param is GameObject)
			{
				this.mGameObject = ((GameObject)param).AddComponent<GameObjectService.GameObj>();
				this.mGameObject.OnUpdate = new Action(this.OnUpdate);
				this.mGameObject.OnAppResume = new Action(this.OnAppResume);
				this.mGameObject.OnAppPause = new Action(this.OnAppPause);
				this.mGameObject.OnAppQuit = new Action(this.OnAppQuit);
				this.mIsInitialized = true;
				result = 0;
			}
			else
			{
				this.mIsInitialized = false;
				result = 1;
			}
			return result;
		}

		public override int Uninitialize()
		{
			// Only the reference is dropped; the component and its delegates stay on the
			// GameObject.
			if (this.mGameObject != null)
			{
				this.mGameObject = null;
			}
			this.mIsInitialized = false;
			return 0;
		}

		public bool RegisterEventAction(int eventType, Action<object> onEvent, object param = null, bool isRepeated = false)
		{
			bool result;
			if (GameObjectService.EventType.IsValid(eventType))
			{
				result = this.mEventDispacher[eventType].RegisterEventAction(onEvent, param, isRepeated);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public void UnregisterEventAction(int eventType, Action<object> onEvent)
		{
			if (GameObjectService.EventType.IsValid(eventType))
			{
				this.mEventDispacher[eventType].UnregisterEventAction(onEvent);
			}
		}

		private void OnUpdate()
		{
			this.mEventDispacher[0].invokeAction();
		}

		private void OnAppResume()
		{
			// Set before dispatch so callbacks read the new state.
			this.mIsApplicationPaused = false;
			this.mEventDispacher[2].invokeAction();
		}

		private void OnAppPause()
		{
			// Set before dispatch so callbacks read the new state.
			this.mIsApplicationPaused = true;
			this.mEventDispacher[1].invokeAction();
		}

		private void OnAppQuit()
		{
			this.mEventDispacher[3].invokeAction();
		}

		/// <summary>
		/// The routine becomes the parameter of a one-shot Update registration; the same routine
		/// registered again before the next frame is ignored, so it starts once.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			DordatorLog.LogDebug("UNITY", "GameObjectService.StartCoroutine : " + routine);
			this.RegisterEventAction(GameObjectService.EventType.Update, new Action<object>(this.ActionStartCoroutine), routine, false);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (this.mGameObject == null)
			{
				return;
			}
			this.mGameObject.StopCoroutine(routine);
		}

		private void ActionStartCoroutine(object param)
		{
			if (this.mGameObject == null)
			{
				return;
			}
			this.mGameObject.StartCoroutine((IEnumerator)param);
		}

		/// <summary>
		/// Unity's overloaded null check also skips an already destroyed texture.
		/// </summary>
		public void ReleaseTexture(Texture texture)
		{
			if (texture != null)
			{
				UnityEngine.Object.Destroy(texture);
			}
		}
	}
}
