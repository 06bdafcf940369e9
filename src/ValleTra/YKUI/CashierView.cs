/*
 * Holds references, set in the Inspector, to three video cashier views and three VIP cashier
 * views, each paired with its GameObject. It also caches its own Transform the first time one is
 * asked for.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class CashierView : MonoBehaviour
    {
        // 显示单个视频的视图
        public VideoCashierView m_VideoCashierView1;
        public GameObject m_VideoCashierObj1;
        public VideoCashierView m_VideoCashierView2;
        public GameObject m_VideoCashierObj2;
        public VideoCashierView m_VideoCashierView3;
        public GameObject m_VideoCashierObj3;

        // VIP 视图
        public VipCashierView m_VipCashierView1;
        public GameObject m_VipCashierObj1;
        public VipCashierView m_VipCashierView2;
        public GameObject m_VipCashierObj2;
        public VipCashierView m_VipCashierView3;
        public GameObject m_VipCashierObj3;


        private Transform m_Trans;
        /// <summary>
        /// Reads transform only when nothing is cached yet, then returns the stored value on later
        /// calls.
        /// </summary>
        public Transform GetTransform()
        {
            if (m_Trans == null) m_Trans = transform;
            return m_Trans;
        }
    }
}
