/*
 * Base MonoBehaviour for list items. It sets up an item's interaction components, wires hover and
 * click callbacks, and keeps detached split copies of its widgets aligned with their sources.
 * InitItem runs one-time setup: it subscribes to the owning scroll view's value changes, lets
 * subclasses find their widgets, gives m_colliderBg a box collider, a VRInteractiveItem and a menu
 * button, then registers input. After that, scroll changes and OnUpdate copy position, rotation
 * and scaled size from each source to its target in m_layOutList, but only when a subclass enables
 * splitting. SetScrollView must be called before InitItem, and OnDestroy removes the input
 * callbacks.
 */
using UnityEngine;
using VRStandardAssets.Utils;

using UnityEngine.UI;
using VRStandardAssets.Menu;
using System.Collections.Generic;


namespace ValleTra
{
    /// <summary>
    /// One source-to-target pairing that is kept in sync. The three floats are snapshots taken when
    /// the pairing is added, and they are later used to rescale the target.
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

    public class YKBaseItem : MonoBehaviour
    {
        #region 内置变量
        public int m_index;
        public RectTransform m_Trans;
        protected YKItemManager m_ItemManager;

        public MaskableGraphic m_colliderBg;
        public Collider m_collider;
        public BaseController m_menuButton;
        public VRInteractiveItem m_interactive;
        public YKControl_ScrollView m_scrollView;

        #endregion

        

        #region 子类自定义操作

        bool m_bEnableItem = false;
        bool m_HasSplit = false;


        bool m_Init = false;


        public bool HasSplit
        {
            get { return m_HasSplit; }
            set { m_HasSplit = value; }
        }

        public void UpdateSplitPartLayOut()
        {
            // The sync runs only when the item is enabled, the subclass allows splitting, and
            // HasSplit has been set. EnableSplit is false in this base class, so nothing runs
            // unless a subclass overrides it.
            if (EnableItem&&EnableSplit && HasSplit)
            {
                OnUpdateSplitPartLayOut();
            }
        }

        public virtual void OnUpdate()
        {
            if (EnableSplit)
            {
                UpdateSplitPartLayOut();
            }
        }

        public List<ItemLayOutDicMap> m_layOutList = new List<ItemLayOutDicMap>();
        //添加需要同步的关系
        public void AddTolayOutList(RectTransform source, RectTransform target, RectTransform sourceRoot,RectTransform targetRoot)
        {
            // Only source and target are checked. sourceRoot and targetRoot are read directly
            // below, so callers must pass both.
            if (target == null || source == null)
                return;
            ItemLayOutDicMap map = new ItemLayOutDicMap();
            map.target = target;
            map.source = source;
            map.sourceRoot = sourceRoot;

            // Takes three snapshots: the source's own x scale, the source root's current x scale,
            // and the ratio of the two roots' scales. For example, source 1, sourceRoot 2 and
            // targetRoot 0.5 give sourcePreScale 1, preScale 2 and scaleFactor 4.
            map.sourcePreScale = source.localScale.x;
            map.preScale = sourceRoot.localScale.x;
            map.scaleFactor = map.preScale / targetRoot.localScale.x;

            m_layOutList.Add(map);
        }

        protected virtual void OnUpdateSplitPartLayOut()
        {
            foreach (ItemLayOutDicMap map in m_layOutList)
            {
                // World position and rotation are copied unchanged. Only the scale is corrected,
                // because source and target sit under roots that are scaled differently.
                map.target.position = map.source.position;
                map.target.rotation = map.source.rotation;
                //当根节点的缩放值改变时
                float nowScale = map.sourcePreScale * map.scaleFactor * (map.sourceRoot.localScale.x / map.preScale);
                // The target scale follows the source root's later scale. With the example
                // snapshots, a sourceRoot grown from 2 to 3 gives 1 * 4 * (3 / 2) = 6, applied on
                // all three axes from the x values.
                map.target.localScale = new Vector3(nowScale, nowScale, nowScale);
            }
        }


        protected virtual void OnResetToNormalWidgetLayOut()
        {
            // Undoes the split rescale. The pose is copied again, but the target gets the source's
            // original x scale on every axis, and both roots are ignored.
            foreach (ItemLayOutDicMap map in m_layOutList)
            {
                map.target.position = map.source.position;
                map.target.rotation = map.source.rotation;
                float nowScale = map.sourcePreScale;
                map.target.localScale = new Vector3(nowScale, nowScale, nowScale);
            }
        }
        #endregion

        #region 虚函数
        public bool EnableItem
        {
            get { return m_bEnableItem; }
            set {
                m_bEnableItem = value;
            }
        }


        protected void OnEnableItemCalled(bool enable)
        {
            
        }

        public virtual bool EnableSplit
        {
            // Base items never split. A subclass returns true here to make UpdateSplitPartLayOut,
            // OnUpdate and SplitToTarget act.
            get { return false; }
        }

        public virtual bool IsMenuButton { get { return true; } }


        protected virtual void Awake()
        {

        }
        /// <summary>
        /// 功能刷新后布局完成后回调接口
        /// </summary>
        public virtual void AfterLayout()
        {

            // After a layout pass, any pop-up effects go back to their rest pose. Either effect
            // component may be absent.
            YKButtonPopUpEffect popEffect = GetComponent<YKButtonPopUpEffect>();
            if (popEffect != null)
            {
                popEffect.ResetDefaultPosAndScale();
            }

            MenuItemPopout popOutEffect = GetComponent<MenuItemPopout>();
            if (popOutEffect != null)
            {
                popOutEffect.ResetIsPrevSetted();
            }

        }

        /// <summary>
        /// 数据更新拆分后的处理
        /// </summary>
        /// <param name="trs"></param>
        public virtual void SplitToTarget(SplitStruct trs)
        {
            // The base version is only this guard. Overrides decide what to do with the
            // SplitStruct once splitting is enabled.
            if (!EnableSplit)
            {
                return;
            }
        }

        #endregion


        #region yongduiyouxiang

        /// <summary>
        /// 对象池回调
        /// </summary>
        public virtual void OnSetToFreeList(RectTransform rect)
        {

        }


        public virtual void OnSetToUsedList()
        {

        }

        void OnScrollValueChange(Vector2 vec)
        {
            // This handler is subscribed in RealInitBaseItem, so every scroll movement re-syncs
            // the split parts under the same three conditions.
            UpdateSplitPartLayOut();
        }
        #endregion

       
        #region 对外公共接口
        /// <summary>
        /// 初始化逻辑
        /// </summary>
        void RealInitBaseItem()
        {
            // The m_Init flag makes repeated InitItem calls harmless. It is set only after every
            // step below has run.
            if(m_Init)
                return;
            // m_scrollView is dereferenced here, so SetScrollView must be called first.
            m_scrollView.m_scrollRect.onValueChanged.AddListener(OnScrollValueChange);
            m_Trans = GetComponent<RectTransform>();
            // FindWidgets runs before the collider block, so a subclass can assign m_colliderBg
            // there.
            FindWidgets();

            if (m_colliderBg != null)
            {
                // The collider, VRInteractiveItem and menu button all go on m_colliderBg's object.
                // Without m_colliderBg none are created, and RegisterInput later finds no button.
                YK_VideoMoudleTools.AddBoxColliderToUGUI(m_colliderBg.gameObject, 0, 0, true);
                m_collider = m_colliderBg.GetComponent<Collider>();

                m_interactive = YK_VideoMoudleTools.GetNullAddComponent<VRInteractiveItem>(m_colliderBg.gameObject);
                // IsMenuButton picks the button type. RegisterInput, UnRegisterInput and the
                // SetOnSeleted methods cast back using the same flag, so its value has to stay the
                // same after init.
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
            m_Init = true;
        }


        protected virtual void OnRealInitBaseItem()
        {
            // An override that replaces this must call RegisterInput itself, or the button gets no
            // callbacks.
            RegisterInput();
        }



        protected virtual void FindWidgets()
        { 
             
        }

        /// <summary>
        /// 重置界面信息
        /// </summary>
        public virtual void ResetItem()
        {
            
        }

        protected virtual void OnEnable()
        {
         
        }

        protected virtual void OnDisable()
        {
         
        }


        protected virtual void OnDestroy()
        {
            // Clears the callbacks held by the button on m_colliderBg's object.
            UnRegisterInput();

             
        }

        #region inputEvent


        /// <summary>
        /// Click callbacks are registered only when a subclass returns true here. Hover and out
        /// callbacks are always registered.
        /// </summary>
        protected virtual bool RegisterClickEvt { get { return false; } }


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
                      
                        if (RegisterClickEvt)
                        {

                            button.SetOnSelected(null, OnClick);
                        }
                    }

                }
                else
                {

                    MenuButtonNoMouseEvent button = m_menuButton as MenuButtonNoMouseEvent;
                    if (button != null)
                    {
                        button.SetOnOver(null, OnHover);
                        button.SetOnOut(null, OnHoverOut);
                        if (RegisterClickEvt)
                        {
                            button.SetOnSelected(null, OnClick);
                        }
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
                    MenuButton button = m_menuButton as MenuButton;
                    if (button != null)
                    {
                        // Mirrors RegisterInput slot by slot, setting each callback to null.
                        button.SetOnOver(null, null);
                        button.SetOnOut(null, null);
                        if (RegisterClickEvt)
                        {
                            button.SetOnSelected(null, null);
                        }
                    }

                }
                else
                {

                    MenuButtonNoMouseEvent button = m_menuButton as MenuButtonNoMouseEvent;
                    if (button != null)
                    {
                        button.SetOnOver(null, null);
                        button.SetOnOut(null, null);
                        if (RegisterClickEvt)
                        {
                            button.SetOnSelected(null, null);
                        }
                    }
                }
            }

            if (m_interactive != null)
            {
            }

        }
        #endregion

        #region select event by args
        public void SetOnSeletedMenuButtonEvent(System.Object param,MenuButton.HandleCallBack callBack)
        {
            if (IsMenuButton)
            {
                // The cast result is used unchecked, so this expects InitItem to have created a
                // MenuButton. When IsMenuButton is false, the call does nothing.
                MenuButton button = m_menuButton as MenuButton;
                button.SetOnSelected(param, callBack);
            }
        }

        public void SetOnSeletedMenuButtonNoMouseEvent(System.Object param,MenuButtonNoMouseEvent.HandleCallBack callBack)
        {
            if (!IsMenuButton)
            {
                // Same as above, for the MenuButtonNoMouseEvent variant. It acts only when
                // IsMenuButton is false.
                MenuButtonNoMouseEvent button = m_menuButton as MenuButtonNoMouseEvent;
                button.SetOnSelected(param, callBack);
            }
        }
        #endregion



        public virtual void InitItem()
        {
           RealInitBaseItem();
        }

        public void SetScrollView(YKControl_ScrollView scrollView)
        {
            m_scrollView = scrollView;
        }
        /// <summary>
        /// 设置可交互区域的碰撞器
        /// </summary>
        /// <returns></returns>
        public void SetRelyColliderArea()
        {
            // Needs both the interactive component created by InitItem and a scroll view.
            // Otherwise it does nothing.
            if (m_interactive != null && m_scrollView != null)
            {
                m_interactive.SetRelyArea(m_scrollView.InteractiveArea);
            }
        }


        //设置item所属的滚动对象信息
        public void SetItemManager(YKItemManager itemManager)
        {
            m_ItemManager = itemManager;
        }

        //设置自身显示的数据
        public virtual void RefreshItem(System.Object data)
        {
      
        }

        /// <summary>
        /// 对象池回调
        /// </summary>
        public virtual void ShutDownItem()
        {


        }


        protected virtual void OnClick(object param)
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
