/*
 * Base class for UI views. It holds a view's type, root GameObject, Transform and status, and
 * implements the lifecycle hooks: they log, and show or hide the root through YKViewHelper. It
 * also provides short helpers that forward messages, page switches, view opening and page-data
 * lookups to the view, page and data manager singletons. Subclasses must override AbName,
 * AssetName and OnCreate, because the base versions throw. OnKill destroys the root and clears
 * both references, so later hide, back or show calls on the same instance receive null objects.
 */
using System;
using UnityEngine;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class YKBaseView : IYKView, IYKLoadable
    {
        private YKViewType _viewType;
        private GameObject _viewGameobject;
        private Transform _viewTransform;
        /// <summary>
        /// Protected so subclasses can change the status directly; the ViewStatus property reads
        /// and writes this same field.
        /// </summary>
        protected ViewStatus widgetStatus;

        public YKBaseView()
        {
        }

        /// <summary>
        /// Appends the view type to every lifecycle log line, so instances of the same class can be
        /// told apart.
        /// </summary>
        private void LOG(string str)
        {

            DordatorLog.LogInfo(logTag, str + " type:" + _viewType.ToString());

        }

        /// <summary>
        /// The base getter throws and names the view type, so any view whose bundle is loaded
        /// through this property must override it.
        /// </summary>
        public virtual string AbName
        {
            get
            {
                throw new NotImplementedException("need return the assetbundle name used by this view: " + _viewType.ToString());
            }
        }

        public YKViewType ViewType
        {
            get { return _viewType; }
            set { _viewType = value; }
        }

        public virtual string AssetName
        {
            get
            {
                throw new NotImplementedException("need the asset name of this view when auto loading the prefab ");
            }

        }

        public GameObject viewGameobject
        {
            get { return _viewGameobject; }
            set { _viewGameobject = value; }
        }

        public Transform viewTransform
        {
            get { return _viewTransform; }
            set { _viewTransform = value; }
        }

        public ViewStatus ViewStatus
        {
            get { return widgetStatus; }
            set { widgetStatus = value; }
        }

        /// <summary>
        /// The base logs and then throws, so an override must not call base.OnCreate.
        /// </summary>
        public virtual void OnCreate()
        {
            LOG("OnCreate");
            throw new NotImplementedException();
        }

        /// <summary>
        /// viewTransform must already be assigned; the view is reparented under the singleton
        /// world-space canvas and so follows its alignment.
        /// </summary>
        public void OnCreateWithUIAlign()
        {
            viewTransform.SetParent(SingletonMono<worldspaceUIAlignCanvas>.Ins.transform);
        }
        /// <summary>
        /// References are nulled after Destroy, so the hide, back and show hooks receive null if
        /// they are called on this instance later.
        /// </summary>
        public virtual void OnKill()
        {
            LOG("OnKill");
            GameObject.Destroy(viewGameobject);
            viewGameobject = null;
            viewTransform = null;
        }
        public virtual void OnHide()
        {
            LOG("OnHide");
            YKViewHelper.SetActiveUseChangeLayer(viewGameobject, false);
        }
        public virtual void OnBack()
        {
            LOG("OnBack");
            YKViewHelper.SetActiveUseChangeLayer(viewGameobject, true);
        }
        /// <summary>
        /// The base ignores data and only reactivates the root, the same as OnBack.
        /// </summary>
        public virtual void OnShow(ViewData data)
        {
            LOG("OnShow");
            YKViewHelper.SetActiveUseChangeLayer(viewGameobject, true);
        }
        public virtual void OnActive() { LOG("OnActive"); }
        public virtual void OnInactive() { LOG("OnInactive"); }
        public virtual void OnMessage(UIMessageData msg) { }

        // usedJoystick 是否通过手柄操作
        public virtual bool CanSwitchToPreviousPage(bool usedJoystick) { return true; }


        private string logTag = "YKBaseView";

        public void SendMessageToView(YKViewType view, UIMessageData data)
        {
            YKViewManager.GetInstance().SendMessageToView(view, data);
        }
        public void BroadcastMsgInCurrentPage(UIMessageData data)
        {
            YKPageManager.GetInstance().SendMsgToPage(data);
        }
        public void SwitchToPage(YKPageType page, ViewData data = null)
        {
            YKPageManager.GetInstance().SwitchToPage(page, data);
        }
        public void SwitchToPreviousPage()
        {
            YKPageManager.GetInstance().SwitchToPreviousPage(false);
        }
        public void SwitchToPreviousPageSimulateJoyStick()
        {
            YKPageManager.GetInstance().SwitchToPreviousPage(true);
        }
        /// <summary>
        /// The view opens through the current page rather than the view manager, so a current page
        /// must exist.
        /// </summary>
        public void OpenView(YKViewType type, ViewData data = null)
        {
            YKBasePage page = YKPageManager.GetInstance().GetCurrentBasePage();
            page.OpenView(type, data);
        }
        public void HideView(YKViewType type)
        {
            YKViewManager.GetInstance().HideView(type);
        }

        public IYKData GetCurrentPageYKData()
        {
            IYKData data = YkDataManager.GetInstance().GetPageData(YKPageManager.GetInstance().GetCurrentPageType());
            return data;
        }
        /// <summary>
        /// This is a direct cast, so if the current page's data is some other type it throws
        /// InvalidCastException rather than returning null.
        /// </summary>
        public T GetCurrentPageYKData<T>() where T : IYKData
        {
            return (T)GetCurrentPageYKData();
        }

        public void ShowPopView(YKPopViewType popViewType, PopViewData popData)
        {

            YKPageManager.GetInstance().GetCurrentBasePage().ShowPopView(popViewType, popData);
        }
    }

}
