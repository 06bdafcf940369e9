/*
 * Drives a barrage display widget whose lazy getters find and cache the ScalePanel subtree by
 * path: the mask, the pool rects, three GameObjectPool instances and the panorama area. Start
 * records the distance between the panorama node and the camera position taken from
 * ScriptManager's CameraController. In ChangeWithCamera mode, Update copies the camera's y Euler
 * angle onto the panorama node each frame. It also places the node on a circle of that radius
 * around the world x-z origin, keeping the node's height. In any other mode, Update only resets
 * the node's local rotation to m_2d3drotation. ShowType can be switched from outside at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra
{
    public class BarrageDisplayWidgetView : MonoBehaviour
    {
        private Transform mTransform;
        //根节点
        public Transform MTransform
        {
            get
            {
                if (mTransform == null)
                {
                    // The cached root; ScaleNode and BarrageCanvasGroup are looked up from it.
                    mTransform = this.transform;
                }
                return mTransform;
            }
        }
        private Transform _ScaleNode;
        public Transform ScaleNode
        {
            get
            {
                if (_ScaleNode == null)
                {
                    // Transform.Find returns null when ScalePanel is absent, and every getter that
                    // goes through ScaleNode then throws on that null.
                    _ScaleNode = MTransform.Find("ScalePanel");
                }
                return _ScaleNode;
            }
        }
        private Transform _BarrageDisplay;
        public Transform BarrageDisplay
        {
            get
            {
                if (_BarrageDisplay == null)
                {
                    _BarrageDisplay = ScaleNode.Find("BarrageDisplay");
                }
                return _BarrageDisplay;
            }

        }

        private RectTransform _BarrageNodeRectTransform;
        public RectTransform BarrageNodeRectTransform
        {
            get
            {
                if (_BarrageNodeRectTransform == null)
                {
                    // This area rect is the parent of both barragepoolCommon and barragepoolSelf.
                    _BarrageNodeRectTransform = ScaleNode.Find("BarrageDisplay/barragepool/area").GetComponent<RectTransform>();
                }
                return _BarrageNodeRectTransform;
            }

        }
        private RectTransform _PanoramaBarrageRect;
        public RectTransform PanoramaBarrageRect
        {
            get
            {
                if (_PanoramaBarrageRect == null)
                {
                    // PanoramaBarrageRect and PanoramaBarrageNode resolve the same PanoramaArea
                    // object, one as a RectTransform and one as a Transform, and cache it
                    // separately.
                    _PanoramaBarrageRect = ScaleNode.Find("BarrageDisplay/PanoramaArea").GetComponent<RectTransform>();
                }
                return _PanoramaBarrageRect;
            }

        }
        private Transform _PanoramaBarrageNode;
        public Transform PanoramaBarrageNode
        {
            get
            {
                if (_PanoramaBarrageNode == null)
                {
                    _PanoramaBarrageNode = ScaleNode.Find("BarrageDisplay/PanoramaArea");
                }
                return _PanoramaBarrageNode;
            }

        }
        private Mask _BarrageNodeMask;
        public Mask BarrageNodeMask
        {
            get
            {
                if (_BarrageNodeMask == null)
                {
                    // The Mask on barragepool clips what is drawn under area and its two pools.
                    _BarrageNodeMask = ScaleNode.Find("BarrageDisplay/barragepool").GetComponent<Mask>();
                }
                return _BarrageNodeMask;
            }

        }
        private RectTransform _BarragePoolTransform;
        public RectTransform BarragePoolTransform
        {
            get
            {
                if (_BarragePoolTransform == null)
                {
                    _BarragePoolTransform = ScaleNode.Find("BarrageDisplay/barragepool").GetComponent<RectTransform>();
                }
                return _BarragePoolTransform;
            }

        }

        private GameObjectPool _BarragepoolCommon;
        public GameObjectPool BarragepoolCommon
        {
            get
            {
                if (_BarragepoolCommon == null)
                {
                    // GetComponentInChildren checks the found object itself before its children,
                    // so the pool may sit on barragepoolCommon or on any descendant.
                    _BarragepoolCommon = ScaleNode.Find("BarrageDisplay/barragepool/area/barragepoolCommon").GetComponentInChildren<GameObjectPool>();
                }
                return _BarragepoolCommon;
            }

        }
        private GameObjectPool _BarragepoolSelf;
        public GameObjectPool BarragepoolSelf
        {
            get
            {
                if (_BarragepoolSelf == null)
                {
                    _BarragepoolSelf = ScaleNode.Find("BarrageDisplay/barragepool/area/barragepoolSelf").GetComponentInChildren<GameObjectPool>();
                }
                return _BarragepoolSelf;
            }

        }
        private GameObjectPool _LocationBarragePool;
        public GameObjectPool LocationBarragePool
        {
            get
            {
                if (_LocationBarragePool == null)
                {
                    // locationbarragepool is a sibling of barragepool rather than a child, so the
                    // barragepool mask does not clip it.
                    _LocationBarragePool = ScaleNode.Find("BarrageDisplay/locationbarragepool").GetComponentInChildren<GameObjectPool>();
                }
                return _LocationBarragePool;
            }

        }
        private CanvasGroup mBarrageCanvasGroup;
        public CanvasGroup BarrageCanvasGroup
        {
            get
            {
                if (mBarrageCanvasGroup == null)
                {
                    mBarrageCanvasGroup = this.MTransform.GetComponent<CanvasGroup>();
                }
                return mBarrageCanvasGroup;
            }
        }
        /// <summary>
        /// The circle radius is set once in Start and read by Update. It stays 0 until Start runs.
        /// </summary>
        private  float _DisTance=0;
        private BarrageShowType m_showType = BarrageShowType.ChangeWithCamera;
        public BarrageShowType ShowType
        {
            get { return m_showType; }
            set { m_showType = value; }
        }
        private Vector3 m_2d3dposition = new Vector3(0, 0, 0);

        /// <summary>
        /// The local rotation applied every frame outside ChangeWithCamera mode. It is never
        /// reassigned here, so it stays identity.
        /// </summary>
        private Quaternion m_2d3drotation = Quaternion.identity;

        void Start()
        { 
            // The distance is measured once in 3D, so height counts toward it. For example, a node
            // at (0,2,10) and a camera at (0,0,0) give a radius of sqrt(104), about 10.2, which
            // Update then uses as the horizontal radius.
            _DisTance = Vector3.Magnitude(this.PanoramaBarrageNode.position - ScriptManager.GetInstance().CameraController.GetCameraPosition());
        }
        void Update()
        {
            if (m_showType == BarrageShowType.ChangeWithCamera)
            {
                // Only the camera's y angle is taken, and the node keeps its own x and z angles,
                // so it turns only about the vertical axis.
                float pitch = ScriptManager.GetInstance().CameraController.GetCameraRotation().eulerAngles.y;
                Quaternion m_Quaternion2 = Quaternion.Euler(this.PanoramaBarrageNode.rotation.eulerAngles.x, pitch, this.PanoramaBarrageNode.rotation.eulerAngles.z);
                this.PanoramaBarrageNode.rotation = m_Quaternion2;

                var position = this.PanoramaBarrageNode.position;
                // With a radius of 10, an angle of 0 gives x=0, z=10, and an angle of 90 gives
                // x=10, z≈0. The node's y position is left unchanged.
                position.x = _DisTance * Mathf.Sin(Mathf.Deg2Rad * pitch);
                position.z = _DisTance * Mathf.Cos(Mathf.Deg2Rad * pitch);
                this.PanoramaBarrageNode.position = position;
            }
            else
            {
                // Camera following stops here, and the position stays wherever the last
                // ChangeWithCamera frame left it.
                this.PanoramaBarrageNode.localRotation = this.m_2d3drotation;
            }
          
        }
    }

}
