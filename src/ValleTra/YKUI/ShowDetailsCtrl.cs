/*
 * Controls the details screen loaded from the yk_showDetails bundle. OnCreate attaches a
 * ShowDetailsView, builds the anchor, interactive screen, gift and come screen parts, registers
 * model callbacks, and listens for swipes and for app pause and resume. OnKill destroys the parts
 * and removes those listeners. OnShow and OnHide pass through to all four parts and set is_Show,
 * which GlobalSwip reads to open on a left swipe or hide on a right one. Model callbacks are
 * dropped while the app is paused and restored on resume.
 */
using UnityEngine;
using ValleTra.Lanlario;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class ShowDetailsCtrl : YKBaseView
    {
        /// <summary>
        /// True between OnShow and the next OnHide or OnKill, so that repeated swipes in one
        /// direction do not reopen or rehide.
        /// </summary>
        private bool is_Show = false;
        private LanlarioAnchor lanlarioAnchor;
        private NewLanlarioInteractiveScreen newLanlarioInteractiveScreen;
        private NewGift newGift;
        private NewLanlarioComeScreen newLanlarioComeScreen;
        private YKLanlarioModel lanlarioModel;
        private LanlarioRequest lanlarioRequest;
        private ShowDetailsView mShowDetailsView;

        /// <summary>
        /// Adds the component on first read if OnCreate has not already done so.
        /// </summary>
        public ShowDetailsView MShowDetailsView
        {
            get
            {
                if (mShowDetailsView == null)
                {
                    mShowDetailsView = viewGameobject.AddComponent<ShowDetailsView>();
                }
                return mShowDetailsView;
            }
        }

        public override string AbName
        {
            get { return "yk_showDetails"; }
        }

        public override string AssetName
        {
            get { return "showDetails"; }
        }

        /// <summary>
        /// Caches the model singleton; OnKill clears the cache so that the next read fetches
        /// Instance again.
        /// </summary>
        public YKLanlarioModel LanlarioModel
        {
            get
            {
                if (lanlarioModel == null)
                {
                    lanlarioModel = YKLanlarioModel.Instance;
                }
                return lanlarioModel;
            }
        }

        /// <summary>
        /// Null until an OnShow carries a LanlarioRequest.
        /// </summary>
        public LanlarioRequest MLanlarioRequest
        {
            get
            {
                return lanlarioRequest;
            }
        }

        public override void OnBack()
        {
            base.OnBack();
            // Null data replays the full show sequence while keeping the request already stored.
            OnShow(null);
        }

        public override void OnCreate()
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioSwip, GlobalSwip);
            // This is the same get-or-add as MShowDetailsView, done eagerly because OnMessage and
            // SetCanClick read the field, not the property.
            if (mShowDetailsView == null)
            {
                mShowDetailsView = viewGameobject.AddComponent<ShowDetailsView>();
            }
            viewTransform.SetLocalPosition(0, 0, 581);


            // The four parts must exist before OnShow or OnHide, which call them without null
            // checks.
            lanlarioAnchor = new LanlarioAnchor(this);
            lanlarioAnchor.Init();
            newLanlarioInteractiveScreen = new NewLanlarioInteractiveScreen(this);
            newLanlarioInteractiveScreen.Init();
            newGift = new NewGift(this);
            newGift.Init();
            newLanlarioComeScreen = new NewLanlarioComeScreen(this);
            newLanlarioComeScreen.Init();

            LanlarioModel.RegisterMsgCb();
            // Pause unregisters the model callbacks and resume registers them again, so they are
            // off only while the app is in the background.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppPause, OnAppBackground);
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppResume, OnAppForground);
        }

        private void OnAppBackground(object mObject)
        {
            DordatorLog.LogDebug("UNITY","OnAppBackground GameObjectService.EventType.AppPause");
            LanlarioModel.UnregisterMsgCb();
        }

        private void OnAppForground(object mObject)
        {
            DordatorLog.LogDebug("UNITY", "OnAppForground GameObjectService.EventType.AppResume");
            LanlarioModel.RegisterMsgCb();
        }

        private void GlobalSwip(object msg)
        {
            // Non-swipe messages and directions other than left and right are ignored.
            if (msg is VRInput.SwipeDirection)
            {
                VRInput.SwipeDirection direction = (VRInput.SwipeDirection)msg;
                if (direction == VRInput.SwipeDirection.LEFT && !is_Show)
                {
                    OpenView(YKViewType.LanlarioDetail);
                }
                if (direction == VRInput.SwipeDirection.RIGHT && is_Show)
                {
                    HideView(YKViewType.LanlarioDetail);
                }
            }
        }

        public override void OnHide()
        {
            newGift.OnHide();
            newLanlarioComeScreen.OnHide();
            newLanlarioInteractiveScreen.OnHide();
            lanlarioAnchor.OnHide();

            // Parts are hidden before the base view, and then clicks are blocked.
            base.OnHide();

            SetCanClick();
            is_Show = false;
        }

        public override void OnInactive()
        {
            base.OnInactive();
        }

        public override void OnKill()
        {
            // Each part is null-checked, so OnKill still runs through when OnCreate did not build
            // them.
            if (newGift != null)
            {
                newGift.OnDestroy();
            }
            if (newLanlarioComeScreen != null)
            {
                newLanlarioComeScreen.OnDestroy();
            }
            if (newLanlarioInteractiveScreen != null)
            {
                newLanlarioInteractiveScreen.OnDestroy();
            }
            if (lanlarioAnchor != null)
            {
                lanlarioAnchor.OnDestroy();
            }
            newGift = null;
            newLanlarioComeScreen = null;
            newLanlarioInteractiveScreen = null;
            lanlarioAnchor = null;
            lanlarioModel = null;
            base.OnKill();
            is_Show = false;
            // Removes the swipe, pause and resume listeners that OnCreate added.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioSwip, GlobalSwip);
            VRServiceManager.GetGameObjectService().UnregisterEventAction(GameObjectService.EventType.AppPause, OnAppBackground);
            VRServiceManager.GetGameObjectService().UnregisterEventAction(GameObjectService.EventType.AppResume, OnAppForground);
        }

        public override void OnShow(ViewData data)
        {

            if (data != null)
            {
                // Only a LanlarioRequest payload replaces the stored request; other or null content
                // keeps the old one.
                if (data.content is LanlarioRequest)
                {
                    lanlarioRequest = (LanlarioRequest)data.content;
                }
            }
            is_Show = true;
            base.OnShow(data);
            newGift.OnShow();
            newLanlarioComeScreen.OnShow();
            newLanlarioInteractiveScreen.OnShow();
            lanlarioAnchor.OnShow();

            // Every show starts with clicks blocked; only a LanlarioBolckClick message carrying a
            // bool can turn the collider back on.
            SetCanClick();
        }

        public override void OnMessage(UIMessageData msg)
        {
            // A bool payload sets the collider directly, and a null or any other payload turns it
            // off. Because the field is used, nothing changes before OnCreate attaches the view.
            if (msg.messageKey == MessageKey.LanlarioBolckClick)
            {
                if (msg.messageContent != null && msg.messageContent is bool)
                {
                    if (mShowDetailsView != null)
                    {
                        mShowDetailsView.LanlarioBoxCollider.enabled = (bool)msg.messageContent;
                    }
                }
                else
                {
                    SetCanClick();
                }
            }
        }

        /// <summary>
        /// Despite its name, this turns the collider off. It is the blocking state that OnShow,
        /// OnHide and non-bool messages fall back to.
        /// </summary>
        private void SetCanClick()
        {
            if (mShowDetailsView != null)
            {
                mShowDetailsView.LanlarioBoxCollider.enabled = false;
            }
        }
    }
}
