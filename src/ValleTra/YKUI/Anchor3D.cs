/*
 * Exposes the world positions of nine anchor transforms assigned in the Inspector, plus the
 * object's current size. The size is its local scale multiplied by a fixed base width and height.
 * Width and Height read a transform cached in Awake, so they only work once Awake has run.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class Anchor3D : MonoBehaviour
    {
        /// <summary>
        /// 初始宽度
        /// </summary>
        [SerializeField]
        private float _initWidth = 2970f;

        /// <summary>
        /// 初始高度
        /// </summary>
        [SerializeField]
        private float _initHeight = 1720f;

        /// <summary>
        /// 上锚点
        /// </summary>
        [SerializeField]
        private Transform _top;
        /// <summary>
        /// 中锚点
        /// </summary>
        [SerializeField]
        private Transform _center;
        /// <summary>
        /// 下锚点
        /// </summary>
        [SerializeField]
        private Transform _bottom;
        /// <summary>
        /// 左锚点
        /// </summary>
        [SerializeField]
        private Transform _left;
        /// <summary>
        /// 右锚点
        /// </summary>
        [SerializeField]
        private Transform _right;
        /// <summary>
        /// 左上锚点
        /// </summary>
        [SerializeField]
        private Transform _leftTop;
        /// <summary>
        /// 左下锚点
        /// </summary>
        [SerializeField]
        private Transform _leftBottom;
        /// <summary>
        /// 右上锚点
        /// </summary>
        [SerializeField]
        private Transform _rightTop;
        /// <summary>
        /// 右下锚点
        /// </summary>
        [SerializeField]
        private Transform _rightBottom;

      

        /// <summary>
        /// Set in Awake, and both Width and Height dereference it, so it must be assigned before
        /// either is read.
        /// </summary>
        private Transform _thisTransform;

        public Vector3 TopPos
        {
            get
            {
                // Unity's bool conversion treats an unassigned or destroyed transform as false, so
                // a missing anchor yields Vector3.zero instead of an error. Every anchor getter
                // below follows the same rule. Callers cannot tell a missing anchor from one
                // placed at the world origin.
                return _top ? _top.position : Vector3.zero;
            }
        }


        

        public Vector3 CenterPos
        {
            get
            {
                return _center ? _center.position : Vector3.zero;
            }
        }





        public Vector3 BottomPos
        {
            get
            {
                return _bottom ? _bottom.position : Vector3.zero;
            }
        }




        public Vector3 LeftPos
        {
            get
            {
                return _left ? _left.position : Vector3.zero;
            }
        }





        public Vector3 RightPos
        {
            get
            {
                return _right ? _right.position : Vector3.zero;
            }
        }




        public Vector3 LeftTopPos
        {
            get
            {
                return _leftTop ? _leftTop.position : Vector3.zero;
            }
        }




        public Vector3 LeftBottomPos
        {
            get
            {
                return _leftBottom ? _leftBottom.position : Vector3.zero;
            }
        }




        public Vector3 RightTopPos
        {
            get
            {
                return _rightTop ? _rightTop.position : Vector3.zero;
            }
        }


        public Vector3 RightBottomPos
        {
            get
            {
                return _rightBottom ? _rightBottom.position : Vector3.zero;
            }
        }

        /// <summary>
        /// 当前宽度
        /// </summary>
        private float _width;

        public float Width
        {
            get
            {
                
                // Only local scale is used, so scaling on parent objects is not included. Example:
                // localScale.x of 0.5 with the default base width gives 0.5 × 2970 = 1485.
                return _thisTransform.localScale.x * _initWidth ;
            }
        }

        /// <summary>
        /// 当前高度
        /// </summary>
        private float _height;
        public float Height
        {
            get
            {
                // Same rule as Width: localScale.y of 2 with the default base height gives 2 ×
                // 1720 = 3440.
                return _thisTransform.localScale.y * _initHeight;
            }
        }

        private void Awake()
        {
            _thisTransform = transform;
        }
	}
}
