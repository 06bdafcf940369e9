/*
 * Moves this object between two configured local positions, one for the center state and one for
 * the offset state, and turns an optional Image on or off. The two public methods are independent
 * of each other, and they share only the serialized fields.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using ValleTra.YKUI.Module;

namespace ValleTra.GALDELOR.Module
{
    public class NinthCommonInterface : MonoBehaviour, INinthInterface
    {
        /// <summary>
        /// 是中心的位置
        /// </summary>
        public Vector3 mIsPosition;

        /// <summary>
        /// 非中心偏移的位置
        /// </summary>
        public Vector3 mPosition;

        /// <summary>
        /// 显示隐藏的图片
        /// </summary>
        public Image mImage;

        /// <summary>
        /// 是否是中心
        /// </summary>
        public void SetCenter(bool isCenter)
        {
            // The position is assigned outright rather than blended, so each call snaps the
            // transform to the chosen position.
            if (isCenter)
            {
                this.transform.localPosition = mIsPosition;
            }
            else
            {
                this.transform.localPosition = mPosition;
            }
        }

        public void IsShow(bool temp)
        {
            // If no Image is assigned, the call does nothing.
            if (mImage != null)
            {
                if (temp)
                {
                    mImage.enabled = true;
                }
                else
                {
                    mImage.enabled = false;
                }
            }
        }
    }
}
