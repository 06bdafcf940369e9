/*
 * Drives a rotating ground menu from a horizontal ScrollRect. InitPostion sizes the scroll content
 * and makes every scroll change set mtransform's Y rotation to the content's X position, so one
 * unit of scroll equals one degree. SetPostion works the other way: it tweens the content position
 * from the current rotation plus an offset, and that change reaches the rotation through the same
 * listener. Scroll-end and swipe events from YKControl_ScrollView report left or right moves to
 * YKStatisticMgr. Init places, turns and scales the whole object, and the two context-menu methods
 * feed test pages to SandBoxManager.
 */
using DG.Tweening;
using ValleTra.YKUI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 我的地面
    /// </summary>
    public class DiMianView : MonoBehaviour
    {
        public BoxCollider m_VRBoxCollider;

        public GameObject m_Transparent;

        public List<GameObject> displayGameObject;
        //当前选中的gameobject
        public MenuButton mMenuButton;

        public ScrollRect m_ScrollRect;

        public YKControl_ScrollView m_scrollView;

        public GameObject m_basePrefab;

        public Transform mtransform;

        public Vector3 mOriginRotation = Vector3.zero;

        public float mItemOffsetRotation = 10f;

        public string[] inputstrs;
        #region 调试

        /// <summary>
        /// Editor context-menu helper: wraps each string in inputstrs as a page model id, registers
        /// this object with SandBoxManager, then initialises its menus with those pages and false.
        /// </summary>
        [ContextMenu("Do Test")]
        void DoTest()
        {
            var pageIndexItemList = new List<PsPage>();
            foreach (var item in inputstrs)
            {
                var config = new DordatorVideo.PageIndexItem
                {
                    modelId = item,
                };
                PsPage page = new PsPage(config);
                pageIndexItemList.Add(page);
            }

            SandBoxManager.GetInstance.SetSandBoxGameobj(gameObject);

            SandBoxManager.GetInstance.InitSandMenus(pageIndexItemList, false);
        }

        [ContextMenu("Do Test1")]
        void DoTest1()
        {
            SandBoxManager.GetInstance.SelectMenu(0);
        }
        #endregion

        private Transform _tTransform;

        public Vector3 _sandboxPos = new Vector3(0, -4f, 0);

        public float _sandboxRot = -177f;

        public float _scale = 0.6f;

        /// <summary>
        /// Caches transform on first read, so later reads skip the component lookup.
        /// </summary>
        public Transform TTransform
        {
            get
            {
                if (_tTransform == null)
                {
                    _tTransform = transform;
                }
                return _tTransform;
            }
        }

        /// <summary>
        /// Position and scale are local, but the Y angle is set through world eulerAngles, keeping
        /// the current X and Z; with the defaults the object sits at (0, -4, 0), turned to Y -177
        /// degrees, at scale 0.6.
        /// </summary>
        public void Init()
        {
            TTransform.localPosition = _sandboxPos;
            Vector3 _tRotation = TTransform.eulerAngles;
            _tRotation.y = _sandboxRot;
            TTransform.eulerAngles = _tRotation;
            TTransform.localScale = Vector3.one * _scale;
        }

        public  float m_moveFactor = 400f;

        public void InitPostion(float totalWidth,TweenCallback valueAction)
        {
            // Clearing listeners first keeps repeated calls from stacking several rotation
            // handlers on the same scroll.
            m_ScrollRect.onValueChanged.RemoveAllListeners();
            mtransform.localEulerAngles = Vector3.zero;
            m_ScrollRect.content.sizeDelta = new Vector2(totalWidth, 10);
            m_ScrollRect.content.anchoredPosition = Vector2.zero;
            // Zero duration applies the rotation at once, and valueAction runs on completion, so
            // it fires once per scroll change.
            m_ScrollRect.onValueChanged.AddListener((Vector2 param)=> {
                float a = m_ScrollRect.content.anchoredPosition.x;
                Tween dorotateTween = mtransform.DORotate(new Vector3(0, a, 0), 0)
                    .SetEase(Ease.OutQuad).OnComplete(valueAction);
                DoTweenerUtil.AddEventualID(dorotateTween);
                dorotateTween.Play();
            });
            m_scrollView.onScrollEndEvent = VrScrollEnd;
            m_scrollView.onSwiperingEvent = VrScrollEnd;
        }


        #region 曝光打点
        /// <summary>
        /// 当前的活跃场景
        /// </summary>
        private string rpage
        {
            get { return YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetRpage(); }
        }

        #endregion

        private float persent;
        public float Persent
        {
            get { return persent; }
            set
            {
                persent = value;
            }
        }

        #region 方向键打点
        /// <summary>
        /// Bound to both scroll end and swiping, so each of them reports a left or right navbar
        /// click; moveDown is ignored.
        /// </summary>
        void VrScrollEnd(bool moveRight, bool moveDown)
        {
            if (moveRight)// 向右方向键
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpage, "sandTable_navbar", "fromST_right");
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(rpage, "sandTable_navbar", "fromST_left");
            }
        }
        #endregion

        /// <summary>
        /// Example: at Y 350, CheckAngle gives -10; with eulerAnglest 30 the content tweens to X
        /// 20, and the InitPostion listener then turns the object to 20 degrees.
        /// </summary>
        public void SetPostion(float eulerAnglest,float duration = 0f)
        {
            float inputToPos = CheckAngle(mtransform.localEulerAngles.y) + eulerAnglest;
            Tween dorotateTween = m_ScrollRect.content.DOAnchorPos(new Vector2(inputToPos, 0), duration).SetEase(Ease.OutQuad);
            DoTweenerUtil.AddEventualID(dorotateTween);
            dorotateTween.Play();
        }

        /// <summary>
        /// Maps a 0 to 360 angle into the -180 to 180 range: 270 gives -90, 90 stays 90, 180 stays
        /// 180 and 0 gives 0.
        /// </summary>
        public float CheckAngle(float value)
        {
            float angle = value - 180;
            if (angle > 0)
            {
                return angle - 180;
            }
            else 
            {
                if (value == 0)
                {
                    return 0;
                }
                else
                {
                    return angle + 180;
                }
            }
        }
    }
}
