/*
 * Keeps a node state whose setter calls the virtual OnSelectType hook before it stores the new
 * value. Reset restores the default state _firstnodeType and places the object at the given local
 * position. In this base class, OnSelectItem ignores fromType and _isClick.
 */
using ValleTra.GALDELOR;
using UnityEngine;
using ValleTra.YKUI;

namespace ValleTra.GALDELOR
{
    public class MyChildSlide : MonoBehaviour
    {

        MyPageNodeType nodeType;//只能设置

        public MyPageNodeType _firstnodeType;//默认什么状态

        public MyPageNodeType NodeType
        {
            get
            {
                return nodeType;
            }

            set
            {
                // While OnSelectType runs, NodeType still returns the previous value, and the new
                // value arrives only as the argument.
                OnSelectType(value);
                nodeType = value;
            }
        }

        /// <summary>
        /// 重置当前设置
        /// </summary>
        public virtual void Reset(Vector3 tempVector3)
        {
            // The state is assigned through the property, so the reset also fires OnSelectType.
            NodeType = _firstnodeType;
            transform.localPosition = tempVector3;
        }

        public virtual void OnSelectItem(MyPageNodeType fromType, MyPageNodeType toType, bool _isClick)
        {
            NodeType = toType;
        }

        public virtual void OnSelectType(MyPageNodeType toType)
        {

        }
    }
}
