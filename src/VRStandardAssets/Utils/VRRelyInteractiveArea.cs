/*
 * Tracks whether the gaze is inside an area by listening to the Over and Out events of a
 * VRInteractiveItem on a target object. Items linked to this area read InArea to decide whether
 * their own events fire. SetAreaColliderInit must run before InArea can become true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VRStandardAssets.Utils
{
    public class VRRelyInteractiveArea : MonoBehaviour
    {
        /// <summary>
        /// Starts false, so linked items stay gated until the watched item first reports Over.
        /// </summary>
        bool m_bInArea = false;
        bool m_addedEvent = false;

        public bool InArea
        {
            get
            {
                return m_bInArea;
            }
        }

        /// <summary>
        /// Subscribes only once; after OnDisable clears the flag, calling this again subscribes
        /// anew.
        /// </summary>
        public void SetAreaColliderInit(GameObject target)
        {
            m_listenItems.Clear();
            m_interactiveItem = target.GetComponent<VRInteractiveItem>();
            if(m_interactiveItem != null && m_addedEvent == false)
            {
                m_interactiveItem.OnOver += OnAreaOver;
                m_interactiveItem.OnOut += OnAreaOut;
                m_interactiveItem.BlockRay = false;
                m_addedEvent = true;
            }
        }

        /// <summary>
        /// Unsubscribing leaves m_bInArea at its last value.
        /// </summary>
        void OnDisable()
        {
            if (m_addedEvent && m_interactiveItem != null)
            {
                m_interactiveItem.OnOver -= OnAreaOver;
                m_interactiveItem.OnOut -= OnAreaOut;
                m_addedEvent = false;
            }
        }

        public void AddListenItem(VRInteractiveItem item)
        {
            if(m_listenItems.Contains(item) == false)
            {
                m_listenItems.Add(item);
            }
        }

        void OnAreaOver()
        {
            m_bInArea = true;   
        }

        void OnAreaOut()
        {
            m_bInArea = false;
        }

        public Collider m_collider;
        public VRInteractiveItem m_interactiveItem;

        List<VRInteractiveItem> m_listenItems = new List<VRInteractiveItem>();
    }
}
