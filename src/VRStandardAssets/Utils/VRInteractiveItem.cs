/*
 * Relays gaze and controller input to per-object events on a scene object. A caller reports the
 * pointer state through Over, OverMoving and Out, and input actions through Click, Swipe, Down, Up
 * and the like. Each method raises the matching event only if it has subscribers. Most of these
 * methods first check InValidArea, so while the item is linked to a VRRelyInteractiveArea they do
 * nothing when the gaze is outside that area; Out, UpRaw and DownRaw skip this check. Click,
 * Swipe, JoyStickContinue and TouchPadMove also notify one static observer, shared by all items,
 * before their own subscribers. The AddXActionUnique helpers subscribe a handler only if it is not
 * already in that event's invocation list.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using System;
using System.Collections.Generic;

namespace VRStandardAssets.Utils
{
    /// <summary>
    /// Only one of these can sit on a GameObject, so GetComponent&lt;VRInteractiveItem&gt; on a
    /// target, as the rely area does, finds a single item.
    /// </summary>
    [DisallowMultipleComponent]
    public class VRInteractiveItem : MonoBehaviour
    {
		/// <summary>
		/// Kind of action passed to the static observer. Swipe is reported for both swipes and
		/// joystick-continue input, and no method of this class passes Over.
		/// </summary>
		public enum InteractEvent
		{
			Click,
			Swipe,
			Over,
			TouchPadMove,
		}

        public event Action OnOver;                         // Called when the gaze moves over this object
        public event Action OnOut;                          // Called when the gaze leaves this object
        public event Action OnClick;                        // Called click on this object
        public event Action OnDoubleClick;                  // Called double click on this object
        public event Action OnLongClickStart;               // Called long click on this object
        public event Action OnLongClickEnd;               
        public event Action OnUp;                           // Called when the click button / trigger is released on this object.
        public event Action OnDown;                         // Called when the click button / trigger is pressed on this object.
        public event Action<VRInput.SwipeDirection> OnSwipe;// Called when swipe on this object.
        public event Action<VRInput.MovePhase,Vector2> OnTouchPadMove;// Called when the touch pad moves on this object.
        public event Action<VRInput.SwipeDirection> OnJoyStickContinue;// Called Joystick press on this object.

        public event Action OnDownRaw;                      // Called when the click button / trigger is pressed on this object and not rely on valid area state.
        public event Action OnUpRaw;                        // Called when the click button / trigger is released on this object and not rely on valid area state./

        /// <summary>
        /// Raised by OverMoving on each call after entry, with the two texture coordinates as
        /// given.
        /// </summary>
        public event Action<Vector2, Vector2> OnOverMoving;
        /// <summary>
        /// Raised once on entry, with the CurrentHit value the caller stored before calling Over.
        /// </summary>
        public event Action<Vector3> OnOverEvent;
        /// <summary>
        /// Raised with CurrentHit on each OverMoving call after entry, alongside OnOverMoving.
        /// </summary>
        public event Action<Vector3> OnRayCasting;
        
        public bool InValidArea
        {
            get
            {
                // With no linked area every event passes; with one, events other than the Raw
                // ones pass only while the gaze is inside that area.
                return m_relyArea == null ? true : m_relyArea.InArea;
            }
        }

        /// <summary>
        /// Links this item to an area that gates its events, and registers the item with that area.
        /// The area must not be null because it is dereferenced at once. Calling this again
        /// replaces the link without removing the item from the previous area.
        /// </summary>
        public void SetRelyArea(VRRelyInteractiveArea area)
        {
            m_relyArea = area;
            m_relyArea.AddListenItem(this);
        }

        /// <summary>
        /// True from an Over that passed the area gate until the next Out.
        /// </summary>
        public bool IsOver
        {
            get
            {
                return m_IsOver;
            }
        }

		/// <summary>
		/// Click or swipe on the vr interactive item
		/// </summary>
		public static void SubscribeClickEvent(System.Action<VRInteractiveItem, InteractEvent> action)
		{
			// The list holds at most one observer, so a new subscription replaces the old one.
			// Because the list is static, that one observer hears events from every item.
			if (mList.Count > 0)
				mList.Clear ();
			
			mList.Add (action);
		}

		public static void UnsubscribeClickEvent()
		{
			// Removes the observer for every item, whichever action was subscribed.
			mList.Clear ();
		}


        // There are multiple states for this item depending on if the pointer is over it or if the click button is pressed.

        public void Over()
        {            
            // Outside the area the item neither raises OnOver nor marks itself over. A later
            // OverMoving inside the area will therefore still raise the entry events.
            if (!InValidArea)
                return;

            // Entry events fire only on the change from not over to over, so repeated Over calls
            // while already over raise nothing.
            if (!m_IsOver)
            {
                if (OnOver != null)
                {
                    OnOver();
                }

                if (OnOverEvent != null)
                {
                    // CurrentHit is whatever the caller last stored; it is not updated here.
                    OnOverEvent(CurrentHit);
                }
            }
            
            m_IsOver = true;
        }

        public void OverMoving(Vector2 textureCoord, Vector2 textureCoord2)
        {
            // Leaving the area while over counts as leaving the item, so Out runs once. Later
            // calls outside the area do nothing, because m_IsOver is then false.
            if (InValidArea == false)
            {
                if (m_IsOver == true)
                    Out();
                return;
            }
            else
            {
                if (!m_IsOver)
                {
                    // The first move inside the area acts as entry. Movement events start only
                    // from the next call, so this call's coordinates are not reported.
                    Over();
                }
                else
                {

                    if (OnOverMoving != null)
                    {
                        OnOverMoving(textureCoord, textureCoord2);
                    }

                    if(OnRayCasting != null)
                    {
                        OnRayCasting(CurrentHit);
                    }
                }
            }
        }

        /// <summary>
        /// Not gated by the area and not checked against m_IsOver, so OnOut fires on every call,
        /// even for an item that was never over.
        /// </summary>
        public void Out()
        {
            m_IsOver = false;
            if (OnOut != null)
            {
                OnOut();
            }
        }

        public void OnStart()
        {
        }

        /// <summary>
        /// Returns true only when the click passed the area gate and OnClick had subscribers. Only
        /// in that case is the static observer notified, and it runs before OnClick.
        /// </summary>
        public bool Click()
        {
            if (!InValidArea)
                return false;

            if (OnClick != null)
            {
                if (mList.Count > 0 && mList[0] != null)
                    mList[0](this, InteractEvent.Click);

                OnClick();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same rule as Click, but does not notify the static observer.
        /// </summary>
        public bool DoubleClick()
        {
            if (!InValidArea)
                return false;

            if (OnDoubleClick != null)
            {
                OnDoubleClick();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Up and Down are both gated by the area. A press inside the area followed by a release
        /// after the gaze leaves it reports Down but no Up, while UpRaw still fires.
        /// </summary>
        public void Up()
        {
            if (!InValidArea)
                return;
            if (OnUp != null)
            {
                OnUp();
            }
        }


        public void Down()
        {
            if (!InValidArea)
                return;

            if (OnDown != null)
            {
                OnDown();
            }
        }

        public void UpRaw()
        {
            // Unlike Up and Down, the Raw variants are not gated by InValidArea.
            if (OnUpRaw != null)
            {
                OnUpRaw();
            }
        }
        
        public void DownRaw()
        {
            if (OnDownRaw != null)
            {
                OnDownRaw();
            }
        }

        /// <summary>
        /// A NONE direction is ignored. The observer is told only when OnSwipe has subscribers, and
        /// it runs before them.
        /// </summary>
        public void Swipe(VRInput.SwipeDirection swipeDirection)
        {
            if (!InValidArea)
                return;

            if (OnSwipe != null && swipeDirection != VRInput.SwipeDirection.NONE)
            {
                if (mList.Count > 0 && mList[0] != null)
                    mList[0](this, InteractEvent.Swipe);
                OnSwipe(swipeDirection);   
            }
        }

        /// <summary>
        /// Reported to the observer as InteractEvent.Swipe, because there is no separate kind for
        /// joystick input.
        /// </summary>
        public void JoyStickContinue(VRInput.SwipeDirection swipeDirection)
        {
            if (!InValidArea)
                return;

            if (OnJoyStickContinue != null && swipeDirection != VRInput.SwipeDirection.NONE)
            {
                if (mList.Count > 0 && mList[0] != null)
                    mList[0](this, InteractEvent.Swipe);
                OnJoyStickContinue(swipeDirection);
            }
        }
        /// <summary>
        /// Every phase, including NONE, is passed through; unlike Swipe, the value is not filtered.
        /// </summary>
        public void TouchPadMove(VRInput.MovePhase mp, Vector2 delta)
        {
            if (!InValidArea)
                return;

            if (OnTouchPadMove != null )
            {
                if (mList.Count > 0 && mList[0] != null)
                    mList[0](this, InteractEvent.TouchPadMove);
                OnTouchPadMove(mp, delta);
            }
        }
 

        /// <summary>
        /// 操控者按下轨迹球环形部分不放开持续一段时间
        /// </summary>
        public void LongClickStart()
        {
            if (!InValidArea)
                return;
            if (OnLongClickStart != null)
            {
                OnLongClickStart();
            }
        }

        /// <summary>
        /// 操控者放开轨迹球环形部分
        /// </summary>
        public void LongClickEnd()
        {
            if (!InValidArea)
                return;
            if (OnLongClickEnd != null)
            {
                OnLongClickEnd();
            }
        }
        /// <summary>
        /// 在创建点击事件时保证点击操作的动作唯一性（如：首页Panel和热词Panel）
        /// </summary>
        /// <param name="clickAction"></param>
        /// <returns></returns>
        public bool AddClickActionUnique(Action clickAction)
        {
            // Returns false for null or for a handler that is already subscribed. Array.IndexOf
            // uses delegate equality, so the same method on the same target counts as a duplicate
            // even when it is a new delegate instance.
            if (clickAction == null)
                return false;

            if (OnClick != null)
            {
                Delegate[] delegates = OnClick.GetInvocationList();
                int index = Array.IndexOf<Delegate>(delegates, clickAction);
                if (index >= 0)
                {
                    // A duplicate is logged as a warning with this object's name and the handler's
                    // method name; nothing is thrown.
                    ValleTra.DordatorLog.LogWarning("UNITY", string.Format("Ignore repetitive action:[{0}]-[{1}]", this.name, clickAction.Method.Name));
                    return false;
                }
            }
            OnClick += clickAction;
            return true;
        }

        /// <summary>
        /// Same null and duplicate check as AddClickActionUnique, applied to OnOver.
        /// </summary>
        public bool AddOverActionUnique(Action overAction)
        {
            if (overAction == null)
                return false;

            if (OnOver != null)
            {
                Delegate[] delegates = OnOver.GetInvocationList();
                int index = Array.IndexOf<Delegate>(delegates, overAction);
                if (index >= 0)
                {
                    ValleTra.DordatorLog.LogWarning("UNITY", string.Format("Ignore repetitive action:[{0}]-[{1}]", this.name, overAction.Method.Name));
                    return false;
                }
            }
            OnOver += overAction;
            return true;
        }

        /// <summary>
        /// Same null and duplicate check as AddClickActionUnique, applied to OnOut.
        /// </summary>
        public bool AddOutActionUnique(Action outAction)
        {
            if (outAction == null)
                return false;

            if (OnOut != null)
            {
                Delegate[] delegates = OnOut.GetInvocationList();
                int index = Array.IndexOf<Delegate>(delegates, outAction);
                if (index >= 0)
                {
                    ValleTra.DordatorLog.LogWarning("UNITY", string.Format("Ignore repetitive action:[{0}]-[{1}]", this.name, outAction.Method.Name));
                    return false;
                }
            }
            OnOut += outAction;
            return true;
        }

        /// <summary>
        /// Same null and duplicate check as AddClickActionUnique, applied to OnLongClickStart.
        /// </summary>
        public bool AddLongClickStartActionUnique(Action longClickStartAction)
        {
            if (longClickStartAction == null)
                return false;

            if (OnLongClickStart != null)
            {
                Delegate[] delegates = OnLongClickStart.GetInvocationList();
                int index = Array.IndexOf<Delegate>(delegates, longClickStartAction);
                if (index >= 0)
                {
                    ValleTra.DordatorLog.LogWarning("UNITY", string.Format("Ignore repetitive action:[{0}]-[{1}]", this.name, longClickStartAction.Method.Name));
                    return false;
                }
            }
            OnLongClickStart += longClickStartAction;
            return true;
        }

        /// <summary>
        /// Same null and duplicate check as AddClickActionUnique, applied to OnLongClickEnd.
        /// </summary>
        public bool AddLongClickEndActionUnique(Action longClickEndAction)
        {
            if (longClickEndAction == null)
                return false;

            if (OnLongClickEnd != null)
            {
                Delegate[] delegates = OnLongClickEnd.GetInvocationList();
                int index = Array.IndexOf<Delegate>(delegates, longClickEndAction);
                if (index >= 0)
                {
                    ValleTra.DordatorLog.LogWarning("UNITY", string.Format("Ignore repetitive action:[{0}]-[{1}]", this.name, longClickEndAction.Method.Name));
                    return false;
                }
            }
            OnLongClickEnd += longClickEndAction;
            return true;
        }

        /// <summary>
        /// VRRelyInteractiveArea sets this to false on the item it listens to.
        /// </summary>
        [SerializeField]
        public bool BlockRay;

        [SerializeField]
        public int HitLevel;

        /// <summary>
        /// Over sets this, and Out clears it, including the Out that OverMoving calls when the gaze
        /// leaves the area. It is protected, so subclasses can read or change it.
        /// </summary>
        protected bool m_IsOver;


        /// <summary>
        /// Null means no gating. Use SetRelyArea to link an area, because setting this field
        /// directly skips registering the item with the area.
        /// </summary>
        public VRRelyInteractiveArea m_relyArea = null;
		/// <summary>
		/// Static, so every item shares it. SubscribeClickEvent keeps it to one entry, and only
		/// index 0 is ever invoked.
		/// </summary>
		public static List<Action <VRInteractiveItem, InteractEvent>> mList= new List<Action<VRInteractiveItem, InteractEvent>>();

        /// <summary>
        /// Hit point supplied by the raycasting caller; it is passed unchanged to OnOverEvent and
        /// OnRayCasting.
        /// </summary>
        public Vector3 CurrentHit = Vector3.zero;
    }
}
