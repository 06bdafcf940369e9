/*
 * Pool of list cells cloned from one prefab. GetItem reuses the oldest returned cell or
 * instantiates a new one, and tracks it in a dictionary keyed by its Transform. ReturnItem moves a
 * cell from that dictionary to the free list, deactivates it and parents it under m_freeRoot.
 * RefreshItemData and HideItem act only on cells currently handed out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using YKLoopScrollRectFrameWork;

namespace YKLoopScrollRectFrameWork
{
    public class YKLoopScrollPrefabSource : MonoBehaviour
    {
        public GameObject m_sourcePrefab;//只持有这一个对象作为行的原型，使用SetActive来控制状态    

        public GameObject m_freeRoot;

        /// <summary>
        /// Cells handed out and not yet returned, keyed by their own Transform.
        /// </summary>
        Dictionary<Transform, YKLoopBaseItem> m_dictItem=new Dictionary<Transform, YKLoopBaseItem>();
        /// <summary>
        /// Returned cells, reused first-in first-out by GetFree.
        /// </summary>
        List<YKLoopBaseItem> m_freeList = new List<YKLoopBaseItem>();


        public void RefreshItemData(System.Object data,int dataIndex, int dataCount,Transform rect)
        {
            // A transform not currently handed out is ignored without error.
            if (m_dictItem.ContainsKey(rect))
            {
                m_dictItem[rect].RefreshItemData(data,dataIndex,dataCount);
            }
        }


        public YKLoopBaseItem GetItem()
        {
           YKLoopBaseItem item= GetFree();
            if (item == null)
            {
                 GameObject go = (GameObject)GameObject.Instantiate(m_sourcePrefab);
                  // item is null when the prefab has no YKLoopBaseItem, and null is then returned.
                  // A reused cell keeps the inactive state ReturnItem gave it.
                  item = go.GetComponent<YKLoopBaseItem>();

          
            }
            if (item != null)
            {
                Transform trs = item.gameObject.GetComponent<Transform>();
                // Uses indexer assignment, so a transform that is already tracked is overwritten
                // rather than throwing.
                m_dictItem[trs] = item;
            }
            return item;
        }

        YKLoopBaseItem GetFree()
        {
            if (m_freeList.Count == 0)
            {
                return null;
            }

            YKLoopBaseItem ret = m_freeList[0];
            // Takes from the front, so the cell returned earliest is reused first.
            m_freeList.RemoveAt(0);
            return ret;
        }

        public void HideItem(Transform rect)
        {
            if (rect == null)
            {
                Debug.LogError("## return rect is null ##");
                return;
            }

            if (m_dictItem.ContainsKey(rect))
            {
                YKLoopBaseItem item = m_dictItem[rect];
                // Deactivates the cell but keeps it registered. It does not become reusable until
                // ReturnItem is called.
                item.gameObject.SetActive(false);
                
            }
            else
            {
                Debug.LogError("## Fatal Error ReturnItem() isn't in Dictionary name=" + rect.name);
            }

        }

        public void ReturnItem(Transform rect)
        {
            if (rect == null)
            {
                Debug.LogError("## return rect is null ##");
                return;
            }

            if (m_dictItem.ContainsKey(rect))
            {
                YKLoopBaseItem item = m_dictItem[rect];
                m_freeList.Add(item);
                 m_dictItem.Remove(rect);
                item.gameObject.SetActive(false);

                RectTransform itemRect = item.GetComponent<RectTransform>();
                // worldPositionStays false keeps the local position, rotation and scale values
                // under the new parent.
                itemRect.SetParent(m_freeRoot.transform,false);

            }
            else
            {
                Debug.LogError("## Fatal Error ReturnItem() isn't in Dictionary name=" + rect.name);
            }
        }
    }
 

}
