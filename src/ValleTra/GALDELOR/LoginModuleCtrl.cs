/*
 * Lazily loads a mask prefab as a child of this object and switches its box collider, image and
 * rotation layer on or off together. `MaskEffective` enables the three parts at once if the mask
 * is already loaded. Otherwise it stores a deferred action and starts loading. The load callback
 * first sets all three parts off through `Initialized` and then runs the deferred action.
 * `HideMask` clears the pending action, so a load that finishes after it leaves the mask hidden.
 * `Index` holds the mask's sibling index, or -1 while no mask exists.
 */
using System;
using UnityEngine;
using ValleTra.YKUI;

namespace ValleTra.GALDELOR
{
    public class LoginModuleCtrl : MonoBehaviour
    {
        Yk_LoginMaskView maskVeiw;
        private Action loadAction;
        int index = -1;//-1表示不存在

        public int Index
        {
            get
            {
                return index;
            }
        }

        private void LoadingMask()
        {
            if (maskVeiw == null)
            {
                // Loading is asynchronous, and maskVeiw stays null until this callback assigns it.
                ScriptManager.GetInstance().ResMgr.LoadPrefab("yk_login", "Login-BgCollider",
                    (UnityEngine.Object objs) =>
                    {
                        if (objs != null)
                        {
                            GameObject obj = (objs as GameObject);
                            GameObject objInit = Instantiate(obj, this.transform);
                            //设置级别使之处于最底层
                            objInit.transform.SetAsFirstSibling();
                            maskVeiw = objInit.GetComponent<Yk_LoginMaskView>();
                            // Read right after SetAsFirstSibling, so at load time this is 0.
                            index = objInit.transform.GetSiblingIndex();
                        }
                        else
                        {
                            DordatorLog.LogInfo("UNITY", "遮罩加载失败");
                            return;
                        }
                        //遮罩加载成功再初始化预设隐藏值
                        Initialized();
                        if (loadAction != null)
                        {
                            loadAction();
                        }
                    });
            }
        }

        /// <summary>
        /// Destroys the mask object and resets Index to -1, so the next MaskEffective call loads
        /// the prefab again.
        /// </summary>
        public void DestoryMask()
        {
            if (maskVeiw != null)
            {
                Destroy(maskVeiw.gameObject);
                index = -1;
                maskVeiw = null;
            }
        }

        void Initialized()
        {
            if (maskVeiw != null)
            {
                maskVeiw.maskBoxCollider.enabled = false;
                maskVeiw.maskImage.enabled = false;
                maskVeiw.maskRotationLayer.enabled = false;
            }
        }

        /// <summary>
        /// 隐藏遮罩并且屏蔽遮罩作用
        /// </summary>
        public void HideMask()
        {
            // Clearing the pending action first means a load still in flight will only hide the
            // mask.
            loadAction = null;
            Initialized();
        }

        /// <summary>
        /// 使遮罩生效
        /// </summary>
        public void MaskEffective()
        {
            if (maskVeiw != null)
            {
                maskVeiw.maskBoxCollider.enabled = true;
                maskVeiw.maskImage.enabled = true;
                maskVeiw.maskRotationLayer.enabled = true;
            }
            else
            {
                //遮罩未加载过
                loadAction = () =>
                {
                    if (maskVeiw != null)
                    {
                        maskVeiw.maskBoxCollider.enabled = true;
                        maskVeiw.maskImage.enabled = true;
                        maskVeiw.maskRotationLayer.enabled = true;
                    }
                };
                LoadingMask();
            }
        }
    }
}
