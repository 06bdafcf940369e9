/*
 * Pools list items and lays them out under a scroll view's content root. CreateItems grows or
 * shrinks the active list to a target count: it reuses parked items before instantiating the
 * prefab, and it deactivates removed items and parks them under a child node. After each resize,
 * every active item is renamed, reordered, wired to this manager and the scroll view, and
 * initialized. The scroll view is then reset, AfterLayout runs on the items, and one frame later
 * the items are split into m_splitStruct unless OnDestroyItemManager was called in the meantime.
 */
using ValleTra;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ValleTra {
    [System.Serializable]
    public class SplitStruct {
        public RectTransform m_root;
        public RectTransform m_commonlayer01;
        public RectTransform m_textlayer01;
        public RectTransform m_textlayer02;
    }

    public class YKItemManager: MonoBehaviour {
        protected RectTransform m_Trans;
        public GameObject m_prefab;//目标化的模板
        /// <summary>
        /// Items are taken from the front of this pool and added at the back, so the oldest parked
        /// item is reused first.
        /// </summary>
        public List<YKBaseItem> m_freeItems = new List<YKBaseItem>();
        /// <summary>
        /// Holds the active items in display order. It is null until the first CreateItems, and
        /// Update and SplitItems expect it to be set.
        /// </summary>
        public List<YKBaseItem> m_listItems;
        public YKControl_ScrollView m_scrollView;//滚动视图
        protected RectTransform m_freeItemParent;//用于存放闲置的item父节点
        [SerializeField]
        public SplitStruct m_splitStruct;
        /// <summary>
        /// Makes FindWidgets run its setup once, although both Awake and CreateItems call it.
        /// </summary>
        protected bool m_findWidgetOver=false;
        public virtual bool EnableSplitItem {
            get {
                return false;
            }
        }
        #region 缓存池机制
        /// <summary>
        /// Returns null when the pool is empty, which tells CreateItems to instantiate a new item.
        /// </summary>
        YKBaseItem GetFreeItem() {
            YKBaseItem item = null;
            if (m_freeItems.Count > 0) {
                item = m_freeItems[0];
                item.OnSetToUsedList();
                m_freeItems.RemoveAt(0);//具有链表性质
            }
            return item;
        }
        void PushToFree(YKBaseItem item) {
            if (item != null) {
                m_freeItems.Add(item);
                item.OnSetToFreeList(m_freeItemParent);
                item.EnableItem = false;
                // With worldPositionStays false, the item keeps its local layout values under the
                // free parent.
                item.transform.SetParent(m_freeItemParent,false);
                item.gameObject.SetActive(false);
            }
        }
        #endregion
        protected virtual void Awake() {
            FindWidgets();
        }
        protected virtual void FindWidgets() {
            if (m_findWidgetOver) {
                return;
            }
            m_Trans = GetComponent<RectTransform>();
            if (m_freeItemParent == null) {
                m_freeItemParent = (new GameObject("free-item-parent", typeof(RectTransform))).GetComponent<RectTransform>();
                m_freeItemParent.transform.SetParent(transform,false);
            }
            m_findWidgetOver = true;
            if (EnableSplitItem) {
            }
        }
        bool m_beenDestory;
        public bool BeenDestory {
            get {
                return m_beenDestory;
            }
        }
        public void OnDestroyItemManager() {
            // A pending _SplitItem checks this flag after its one-frame wait and skips splitting
            // when it is set; CreateItems clears it again.
            m_beenDestory = true;
            VRServiceManager.GetGameObjectService().StopCoroutine(_SplitItem());
            Debug.LogError("Coroutine OnDestory item manager name=" + name);
        }
        private void Update() {
            for (int i = 0; i < m_listItems.Count; i++) {
                var element = m_listItems[i];
                element.OnUpdate();
            }
        }
        //100毫秒内快速切换可能出现的报错
        //1.m_listItems.Count==0
        //2.Coroutine couldn't be started because the the game object 'menu-controller' is inactive!
        //临时措施在coroutine开始的时候判断object是否已经被销毁
        public virtual void SplitItems() {
            for (int i = 0; i < m_listItems.Count; i++) {
                m_listItems[i].SplitToTarget(m_splitStruct);
            }
        }
        public YKBaseItem GetItem(int index) {
            // Returns null for indexes at or past the count.
            if (index < m_listItems.Count) {
                return m_listItems[index];
            }
            return null;
        }
        public int CurrentItemCount {
            get {
                // This is zero before the list exists, so the first CreateItems adds targetCount
                // items.
                return null == m_listItems ? 0 : m_listItems.Count;
            }
        }
        //生成列表项
        //此部分和布局耦合
        public virtual void CreateItems<T>(int targetCount)where T:YKBaseItem {
            m_beenDestory = false;
            FindWidgets();
            if (m_prefab == null) {
                DordatorLog.LogError("UNITY", "### m_prefab is null ###");
                return;
            }
            // On first use, any children already under the content root are destroyed, leaving
            // only items this manager places there.
            if (null == m_listItems) {
                m_listItems = new List<YKBaseItem>();
                m_scrollView.ClearScrollView();
            }
            // For example, 5 active items and a target of 8 give 3 to add, while a target of 2
            // gives -3, so the last 3 items are parked.
            int deltCount = targetCount - CurrentItemCount;
            if (deltCount > 0) {
                for (int i = 0; i < deltCount; i++) {
                    //从缓存池拿
                    YKBaseItem itemCache = GetFreeItem();
                    if (itemCache == null) {
                        GameObject newour = GameObject.Instantiate(m_prefab);
                        // T is fetched, or added when the prefab lacks it, so the prefab does not
                        // need to carry the component.
                        itemCache = newour.GetComponent<T>();
                        if (itemCache == null) {
                            itemCache = newour.AddComponent<T>();
                        }
                    }
                    m_listItems.Add(itemCache);
                    itemCache.gameObject.SetActive(true);
                    itemCache.gameObject.GetComponent<RectTransform>().SetParent(m_scrollView.m_contentRoot.transform, false);
                }
            } else {
                var countRemove = Mathf.Abs(deltCount);
                for (int i = 0; i < countRemove; i++) {
                    // Items are removed from the end, so the remaining items keep their indexes.
                    var lastIndex = m_listItems.Count;
                    YKBaseItem lastElement = m_listItems[lastIndex-1];
                    m_listItems.RemoveAt(lastIndex-1);
                    //缓存起来
                    PushToFree(lastElement);

                    // ShutDownItem runs after the item has been parked and deactivated.
                    lastElement.ShutDownItem();
                }
            }
            // Every active item, old or new, is renamed item_0, item_1 and so on and
            // reinitialized. Calling SetAsLastSibling in index order makes the sibling order match
            // the list order.
            for (int i = 0; i < m_listItems.Count; i++) {
                YKBaseItem cbig = m_listItems[i];
                cbig.name = "item_" + i;
                cbig.transform.SetAsLastSibling();
                cbig.SetScrollView(m_scrollView);
                cbig.SetItemManager(this);
                cbig.InitItem();
                cbig.EnableItem = true;
                cbig.SetRelyColliderArea();
                cbig.OnSetToUsedList();
            }
            //scrollview布局Awake在先item的awake在后
            m_scrollView.ResetScrollView();
            AfterLayout();
            // Started on the service's object rather than on this one, with _SplitItem deferring
            // the split by one frame.
            VRServiceManager.GetGameObjectService().StartCoroutine(_SplitItem());
        }
        IEnumerator _SplitItem() {
            yield return null;
            if (m_beenDestory) {
                yield break;
            }
            SplitItems();
        }
        
        public virtual void AfterLayout() {
            // Returns without doing anything when no list has been created yet.
            if(null==m_listItems) {
                return;
            }
            for (int i = 0; i < m_listItems.Count; i++) {
                m_listItems[i].AfterLayout();
            }
        }
    }
}
