/*
 * Base MonoBehaviour for pooled cells of a looping scroll list. Awake runs one-time setup: a
 * subclass finds its widgets, then m_colliderBg gets a box collider, a VRInteractiveItem and a
 * menu button whose hover, out and click callbacks route to virtual handlers. The pool calls
 * RefreshItemData to record which data index the cell shows and how many entries exist. Split
 * support keeps targets registered with AddTolayOutList matching their sources' position, rotation
 * and root-scaled size on OnUpdate or scroll changes, when enabled. OnDestroy clears the button
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using VRStandardAssets.Utils;

using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra;
namespace YKLoopScrollRectFrameWork
{
    /// <summary>
    /// Serializable bundle of a root and three layer RectTransforms, handed to SplitToTarget. The
    /// base SplitToTarget reads none of them.
    /// </summary>
    [System.Serializable]
    public class SplitStruct
    {
        public RectTransform m_root;
        public RectTransform m_commonlayer01;
        public RectTransform m_textlayer01;
        public RectTransform m_textlayer02;
    }

    /// <summary>
    /// One synced source/target pairing, plus the scale snapshots taken by AddTolayOutList.
    /// </summary>
    public class ItemLayOutDicMap
    {
        public RectTransform target;
        public RectTransform source;
        public RectTransform sourceRoot;

        public float sourcePreScale = 1.0f;
        public float scaleFactor =1.0f;
        public float preScale = 1.0f;
    }

    public class YKLoopBaseItem : MonoBehaviour
    {

        /// <summary>
        /// Stays -1 until DataIndex or RefreshItemData assigns an index.
        /// </summary>
        int m_DataIndex=-1;
        int m_DataTotalCount = 0;
        protected RectTransform m_Trans;
        protected GameObject m_GameObject;
        public MaskableGraphic m_colliderBg;
        protected Collider m_collider;

        protected BaseController m_menuButton;
        protected VRInteractiveItem m_interactive;

        bool m_bEnableItem = false;
        bool m_hasSplit = false;

        /// <summary>
        /// Looked up on first use by ResetDynamicEffect and then cached.
        /// </summary>
        YKButtonPopUpEffect m_popEffect;
        MenuItemPopout m_popOutEffect;


        public int DataIndex
        {
            set
            {
                m_DataIndex = value;
            }
            get
            {
                return m_DataIndex;
            }
        }

        public int TotalDataCount
        {
            set
            {
                m_DataTotalCount = value;
            }
            get
            {
                return m_DataTotalCount;
            }
        }

        List<ItemLayOutDicMap> m_layOutList = new List<ItemLayOutDicMap>();


        #region menu button voice
        public void FreezeMenuButton(bool freeze)
        {
            if (m_menuButton != null)
            {
                // Only MenuButton supports freezing. For MenuButtonNoMouseEvent the cast gives
                // null, and nothing changes, collider included.
                MenuButton button = m_menuButton as MenuButton;
                if (button != null)
                {
                    if (m_collider != null)
                    {
                        // Freezing also disables the collider, so physics raycasts stop hitting
                        // the item until it is unfrozen.
                        m_collider.enabled = !freeze;
                    }
                    button.FreezeMenuButton(freeze);
                }
            }
        }


        #endregion


        #region split
        public virtual bool EnableSplit { get { return false; } }
        public bool EnableItem
        {
            get { return m_bEnableItem; }
            set
            {
                m_bEnableItem = value;
            }
        }

        public bool HasSplit
        {
            get { return m_hasSplit; }
            set { m_hasSplit = value;}
        }

        //对外接口调用
        public void UpdateSplitLayOut()
        {
            // Unlike OnUpdate and OnScrollValueChange, this applies no EnableSplit or EnableItem
            // check, so callers get an unconditional sync.
            OnUpdateSplitLayOut();
        }

        public virtual void OnUpdate()
        {
            // The base EnableSplit is false, so the base OnUpdate does nothing.
            if (EnableSplit)
            {
                UpdateSplitLayOut();
            }
        }

        protected virtual void OnUpdateSplitLayOut()
        {
            foreach (ItemLayOutDicMap map in m_layOutList)
            {
              map.target.position = map.source.position;
              map.target.rotation = map.source.rotation;
              // Example: sourcePreScale 1, scaleFactor 4 and preScale 2, with the source root now
              // at 3, give 1 * 4 * 1.5 = 6 on every axis.
              float nowScale = map.sourcePreScale * map.scaleFactor*(map.sourceRoot.localScale.x/map.preScale);
                 map.target.localScale = new Vector3(nowScale, nowScale, nowScale);
            }
        }

        //添加需要同步的关系
        public void AddTolayOutList(RectTransform source, RectTransform target, RectTransform sourceRoot, RectTransform targetRoot)
        {
            // Only source and target are checked. sourceRoot and targetRoot are dereferenced
            // below, so callers must pass both.
            if(target==null||source==null)
                return;
            ItemLayOutDicMap map = new ItemLayOutDicMap();
            map.target = target;
            map.source = source;
            map.sourceRoot = sourceRoot;

            map.sourcePreScale = source.localScale.x;
            map.preScale = sourceRoot.localScale.x;
            // scaleFactor relates the two roots' scales at registration time, so a source root of
            // 2 and a target root of 0.5 give 4.
            map.scaleFactor = map.preScale / targetRoot.localScale.x;

            m_layOutList.Add(map);
        }

        protected virtual void OnResetToNormalWidgetLayOut()
        {
            // Restores targets to the source's original x scale on all axes after copying the
            // pose, without applying any root correction.
            foreach (ItemLayOutDicMap map in m_layOutList)
            {
                map.target.position = map.source.position;
                map.target.rotation = map.source.rotation;
                float nowScale = map.sourcePreScale;
                map.target.localScale = new Vector3(nowScale, nowScale, nowScale);
            }
        }

        #endregion


        #region virtual function

        public virtual bool IsMenuButton { get { return true; } }


        /// <summary>
        /// Finds the optional pop effects once and puts them back at rest. Either component may be
        /// missing.
        /// </summary>
        public virtual void ResetDynamicEffect()
        {
            if (m_popEffect == null)
            {
                m_popEffect = GetComponent<YKButtonPopUpEffect>();
            }

            if (m_popOutEffect == null)
            {
                m_popOutEffect = GetComponent<MenuItemPopout>();
            }

            if (m_popEffect != null)
            {
                m_popEffect.ResetDefaultPosAndScale();
            }

            if (m_popOutEffect != null)
            {
                m_popOutEffect.ResetIsPrevSetted();
            }

        }

        public virtual void SplitToTarget(SplitStruct trs)
        {
            if (!EnableSplit)
            {
                return;
            }
        }

        public virtual void OnCreateFromPool()
        {

        }

        public void OnScrollValueChange(Vector2 vec)
        {
            // Public so the owner can subscribe it to scroll changes. It syncs only after init and
            // while EnableItem is set, with no EnableSplit check.
            if(EnableItem && m_init)
                UpdateSplitLayOut();
        }

        /// <summary>
        /// 设置可交互区域的碰撞器
        /// </summary>
        /// <returns></returns>
        public virtual void SetRelyArea(VRRelyInteractiveArea area)
        {
            // Needs both a non-null area and the interactive component created during init.
            // Otherwise the call is ignored.
            if( area!=null && m_interactive!=null)
            {
                m_interactive.SetRelyArea(area);
            }
        }

        #endregion

        #region init

        bool m_init = false;

        private void RealInitItem()
        {
            // The guard makes the call from Awake and any later InitItem calls run setup only
            // once.
            if(m_init)
                return;
            m_Trans = GetComponent<RectTransform>();
            m_GameObject = gameObject;

            // FindWidgets comes first, so a subclass can assign m_colliderBg before components are
            // added to it.
            FindWidgets();

            if (m_colliderBg != null)
            {
                // All interaction components go on m_colliderBg's object. Without it none exist,
                // and input registration finds no button.
                YK_VideoMoudleTools.AddBoxColliderToUGUI(m_colliderBg.gameObject, 0, 0, true);
                m_collider = m_colliderBg.GetComponent<Collider>();

                m_interactive = YK_VideoMoudleTools.GetNullAddComponent<VRInteractiveItem>(m_colliderBg.gameObject);
                // The same IsMenuButton value drives the casts in RegisterInput, UnRegisterInput
                // and FreezeMenuButton.
                if (IsMenuButton)
                {
                    m_menuButton = YK_VideoMoudleTools.GetNullAddComponent<MenuButton>(m_colliderBg.gameObject);
                }
                else
                {
                    m_menuButton = YK_VideoMoudleTools.GetNullAddComponent<MenuButtonNoMouseEvent>(m_colliderBg.gameObject);
                }
            }

            OnRealInitBaseItem();

            // Set only after OnRealInitBaseItem returns, so OnScrollValueChange does nothing while
            // registration is running.
            m_init = true;
        }


        protected virtual void OnRealInitBaseItem()
        {
            RegisterInput();
        }

        protected virtual void OnDestroy()
        {
            UnRegisterInput();
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset.
        /// </summary>
        public virtual void Reset()
        {

        }

        #endregion



        #region register key event



        #region inputEvent
        protected virtual void RegisterInput()
        {
            if (m_menuButton != null)
            {
                if (IsMenuButton)
                {
                    MenuButton button = m_menuButton as MenuButton;
                    if (button != null)
                    {
                        button.SetOnOver(null, OnHover);
                        button.SetOnOut(null, OnHoverOut);
                        // Clicks are always registered here and routed to OnClickItem.
                        button.SetOnSelected(null, OnClickItem);
                    }

                }
                else {

                    MenuButtonNoMouseEvent button = m_menuButton as MenuButtonNoMouseEvent;
                    if (button != null)
                    {
                        button.SetOnOver(null, OnHover);
                        button.SetOnOut(null, OnHoverOut);

                        button.SetOnSelected(null, OnClickItem);
                    }
                }
            }

            if (m_interactive != null)
            {
            }

        }
                

        protected virtual void UnRegisterInput()
        {
            if (m_menuButton != null)
            {
                if (IsMenuButton)
                {
                    MenuButton button =m_menuButton as MenuButton;
                    if (button != null)
                    {
                        button.SetOnOver(null,null);
                        button.SetOnOut(null, null);
                        // Mirrors RegisterInput, clearing every callback slot it filled.
                        button.SetOnSelected(null, null);
                    }

                }
                else
                {

                    MenuButtonNoMouseEvent button =m_menuButton as MenuButtonNoMouseEvent;
                    if (button != null)
                    {
                        button.SetOnOver(null, null);
                        button.SetOnOut(null, null);

                        button.SetOnSelected(null, null);
                    }
                }
            }

            if (m_interactive != null)
            {
            }

        }
        #endregion

        #endregion


        #region unity callback


        public void InitItem()
        {
            RealInitItem();
        }

        void Awake()
        {
            // Setup runs before OnAwake, so OnAwake overrides can use the widgets and buttons
            // found during init.
            InitItem();
            OnAwake();
        }

        protected virtual void OnAwake()
        {

        }

        public virtual void RefreshItemData(System.Object data,int dataIndex,int totalCount)
        {
            // The base version stores only the index and the count. Overrides receive data and
            // should call base to keep DataIndex and TotalDataCount current.
            DataIndex = dataIndex;
            TotalDataCount = totalCount;
        }

        #endregion

        #region orver create

        protected virtual void FindWidgets()
        {
        }

        protected virtual void OnClickItem(object param)
        {
        }


        protected virtual void OnHover(object param)
        {
        }

        protected virtual void OnHoverOut(object param)
        {
        }

        #endregion
    }
}
