/*
 * Static helpers for the video pages in a VR UI. They add or toggle mesh and box colliders so gaze
 * raycasts can hit UGUI elements, and attach VRInteractiveItem, MenuButton and ActiveButton
 * components with their callbacks. They also read and write zoom sizes in PlayerPrefs, format
 * prices and file sizes, check live timestamps, and freeze or restore groups of colliders. Freeze
 * returns the set it disabled, and that set must be passed to Unfreeze to restore the same
 * colliders. The YK_ button helpers reuse existing components, while the others add new ones on
 * each call.
 */
using DG.Tweening;
using ValleTra.YKUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using static VRStandardAssets.Utils.VRInput;
using static VRStandardAssets.Utils.VRInteractiveItem;

namespace ValleTra
{
    public class VideoPageUtil
    {

        #region 碰撞体

        /// <summary>
        /// Acts only on an object named "background" unless realUse is true; other objects are left
        /// untouched. A missing MeshCollider is added first so the enable or disable call has a
        /// collider to act on.
        /// </summary>
        public static void SetCollider(GameObject obj, bool isEnable, bool realUse = false)
        {
            if (obj == null)
            {
                return;
            }
            if (obj.name.Equals("background") || realUse)
            {
                if (obj != null)
                {
                    if (!obj.GetComponent<MeshCollider>())
                    {
                        obj.AddComponent<MeshCollider>();
                    }
                    if (isEnable)
                    {
                        UnityEngine.Util.EnableCollider(obj);
                    }
                    else
                    {
                        UnityEngine.Util.DisableCollider(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Makes a UGUI object hittable. An existing BoxCollider is left as it is, even when
        /// disabled. An existing MeshCollider is enabled instead. Only when neither exists is a box
        /// collider added through YK_VideoMoudleTools with the given width and height.
        /// </summary>
        public static void YK_SetColliderUGUI(GameObject obj, float fWidth = 0, float fHeight = 0)
        {
            if (obj == null)
            {
                return;
            }

            if (!obj.GetComponent<BoxCollider>())
            {
                MeshCollider collider = obj.GetComponent<MeshCollider>();
                if (collider == null)
                {
                    YK_VideoMoudleTools.AddBoxColliderToUGUI(obj, fWidth, fHeight, true);
                }
                else
                {
                    collider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Unlike YK_SetColliderUGUI, this adds the BoxCollider itself. It then enables or disables
        /// the object's colliders according to isEnable, including when a collider already existed.
        /// </summary>
        public static void SetColliderUGUI(GameObject obj, bool isEnable)
        {
            if (obj != null)
            {
                if (!obj.GetComponent<BoxCollider>())
                {
                    MeshCollider collider = obj.GetComponent<MeshCollider>();
                    if (collider == null)
                    {
                        BoxCollider boxCollider = obj.AddComponent<BoxCollider>();

                        UnityEngine.UI.MaskableGraphic graghic = obj.GetComponent<UnityEngine.UI.MaskableGraphic>();
                        if (graghic != null)
                        {
                            // Sizes the box to the graphic's rect with a thin 0.01 depth and
                            // centres it on the local origin. For example, a 200 x 80 rect gets a
                            // 200 x 80 x 0.01 box. Without a MaskableGraphic the box keeps its
                            // default size.
                            boxCollider.size = new Vector3(graghic.rectTransform.rect.width, graghic.rectTransform.rect.height, 0.01f);
                            boxCollider.center = Vector3.zero;
                        }
                    }
                }

                if (isEnable)
                {
                    UnityEngine.Util.EnableCollider(obj);
                }
                else
                {
                    UnityEngine.Util.DisableCollider(obj);
                }
            }
        }
        #endregion

        #region VRInteractiveItem  VRStandardAssets
        /// <summary>
        /// Adds or removes the given handlers on the object's VRInteractiveItem, creating the item
        /// if needed, and skips null handlers. BlockRay is applied only when the item is created
        /// here. Each enable call adds the handlers again, so repeated enables make a handler fire
        /// more than once. Removal only works with the same delegate instances that were added.
        /// </summary>
        public static void SetInteractiveItem(GameObject obj, bool isEnable, Action onClick, Action onOver, Action onOut, Action<Vector2, Vector2> onOverMoving, Action<SwipeDirection> onSwip, Action onDownRaw, Action onUpRaw, bool isBlockRay = true)
        {
            if (obj == null)
            {
                return;
            }

            VRInteractiveItem item = obj.GetComponent<VRInteractiveItem>();
            if (item == null)
            {
                item = obj.AddComponent<VRInteractiveItem>();
                item.BlockRay = isBlockRay;
            }

            if (isEnable)
            {
                // With realUse false this affects only objects named "background", whose
                // MeshCollider it disables.
                SetCollider(obj, false);
                if (null != onClick)
                {
                    item.OnClick += onClick;
                }

                if (null != onOver)
                {
                    item.OnOver += onOver;
                }

                if (null != onOut)
                {
                    item.OnOut += onOut;
                }

                if (null != onOverMoving)
                {
                    item.OnOverMoving += onOverMoving;
                }

                if (null != onSwip)
                {
                    item.OnSwipe += onSwip;
                }

                if (null != onDownRaw)
                {
                    item.OnDownRaw += onDownRaw;
                }

                if (null != onUpRaw)
                {
                    item.OnUpRaw += onUpRaw;
                }
            }
            else
            {
                if (null != onClick)
                {
                    item.OnClick -= onClick;
                }

                if (null != onOver)
                {
                    item.OnOver -= onOver;
                }

                if (null != onOut)
                {
                    item.OnOut -= onOut;
                }

                if (null != onOverMoving)
                {
                    item.OnOverMoving -= onOverMoving;
                }

                if (null != onSwip)
                {
                    item.OnSwipe -= onSwip;
                }

                if (null != onDownRaw)
                {
                    item.OnDownRaw -= onDownRaw;
                }

                if (null != onUpRaw)
                {
                    item.OnUpRaw -= onUpRaw;
                }
            }
        }
        #endregion

        #region MenuButton VRStandardAssets.Menu
        /// <summary>
        /// Reuses an existing VRInteractiveItem and MenuButton and sets BlockRay on every call.
        /// fAddWidth and fAddHeight matter only when YK_SetColliderUGUI has to add a box collider.
        /// </summary>
        public static void YK_SetMenuButtonUGUI(GameObject obj, System.Object param, MenuButton.HandleCallBack OnClicked, MenuButton.HandleCallBack OnOver, MenuButton.HandleCallBack OnOut, bool isBlockRay = true, float fAddWidth = 0, float fAddHeight = 0)
        {
            if (obj == null)
            {
                return;
            }

            YK_SetColliderUGUI(obj, fAddWidth, fAddHeight);
            VRInteractiveItem item = obj.GetComponent<VRInteractiveItem>();
            if (item == null)
            {
                item = obj.AddComponent<VRInteractiveItem>();

            }
            item.BlockRay = isBlockRay;

            MenuButton button = obj.GetComponent<MenuButton>();
            if (button == null)
            {
                button = obj.AddComponent<MenuButton>();
            }
            // A null callback skips its setter, so a reused button keeps whatever callback it had
            // for that event.
            if (OnClicked != null)
            {
                button.SetOnSelected(param, OnClicked);
            }
            if (OnOver != null)
            {
                button.SetOnOver(param, OnOver);
            }
            if (OnOut != null)
            {
                button.SetOnOut(param, OnOut);
            }
            button.enabled = true;
        }

        /// <summary>
        /// Adds a new VRInteractiveItem and MenuButton on each call without looking for existing
        /// ones. The collider is built and left disabled through SetColliderUGUI(obj, false).
        /// </summary>
        public static void SetMenuButtonUGUI(GameObject obj, System.Object param, MenuButton.HandleCallBack OnClicked, MenuButton.HandleCallBack OnOver, MenuButton.HandleCallBack OnOut, bool isBlockRay = true)
        {
            if (obj == null)
            {
                return;
            }

            SetColliderUGUI(obj, false);
            VRInteractiveItem item = obj.AddComponent<VRInteractiveItem>();
            item.BlockRay = isBlockRay;

            MenuButton button = obj.AddComponent<MenuButton>();
            if (OnClicked != null)
            {
                button.SetOnSelected(param, OnClicked);
            }
            if (OnOver != null)
            {
                button.SetOnOver(param, OnOver);
            }
            if (OnOut != null)
            {
                button.SetOnOut(param, OnOut);
            }
            button.enabled = true;
        }
        #endregion
        #region MenuButtonNoClickUGUI
        /// <summary>
        /// Hover-only variant. DisableClick turns off clicking so only the over and out callbacks
        /// are wired. BlockRay is set only when the item is created here.
        /// </summary>
        public static void YK_SetMenuButtonNoClickUGUI(GameObject obj, System.Object param, MenuButtonNoMouseEvent.HandleCallBack OnOver, MenuButtonNoMouseEvent.HandleCallBack OnOut, bool isBlockRay = true)
        {
            if (obj == null)
            {
                return;
            }

            YK_SetColliderUGUI(obj);
            VRInteractiveItem item = obj.GetComponent<VRInteractiveItem>();
            if (item == null)
            {
                item = obj.GetNullAddComponent<VRInteractiveItem>();
                item.BlockRay = isBlockRay;
            }

            MenuButtonNoMouseEvent button = obj.GetNullAddComponent<MenuButtonNoMouseEvent>();
            button.DisableClick();

            if (OnOver != null)
            {
                button.SetOnOver(param, OnOver);
            }
            if (OnOut != null)
            {
                button.SetOnOut(param, OnOut);
            }
            button.enabled = true;
        }

        /// <summary>
        /// Same hover-only setup, but it adds new components on each call and leaves the collider
        /// disabled.
        /// </summary>
        public static void SetMenuButtonNoClickUGUI(GameObject obj, System.Object param, MenuButtonNoMouseEvent.HandleCallBack OnOver, MenuButtonNoMouseEvent.HandleCallBack OnOut, bool isBlockRay = true)
        {
            if (obj == null)
            {
                return;
            }

            SetColliderUGUI(obj, false);
            VRInteractiveItem item = obj.AddComponent<VRInteractiveItem>();
            item.BlockRay = isBlockRay;

            MenuButtonNoMouseEvent button = obj.AddComponent<MenuButtonNoMouseEvent>();
            button.DisableClick();

            if (OnOver != null)
            {
                button.SetOnOver(param, OnOver);
            }
            if (OnOut != null)
            {
                button.SetOnOut(param, OnOut);
            }
            button.enabled = true;
        }
        #endregion

        #region ActiveButton VRStandardAssets.Menu
        /// <summary>
        /// Wires activate and cancel handlers on a new ActiveButton. The collider step only touches
        /// objects named "background", and new components are added on each call.
        /// </summary>
        public static void SetActiveButton(GameObject obj, System.Object param, ActiveButton.HandleCallBack OnClickActive, ActiveButton.HandleCallBack OnClickCancel, bool isBlockRay = true)
        {
            if (obj == null)
            {
                return;
            }

            SetCollider(obj, false);
            VRInteractiveItem item = obj.AddComponent<VRInteractiveItem>();
            item.BlockRay = isBlockRay;

            ActiveButton button = obj.AddComponent<ActiveButton>();
            if (OnClickActive != null)
            {
                button.SetHandleActive(param, OnClickActive);
            }
            if (OnClickCancel != null)
            {
                button.SetHandleCancel(param, OnClickCancel);
            }
            button.enabled = true;
        }
        #endregion

        #region 碰撞管理
        /// <summary>
		/// 本身是否 enable
		/// </summary>
		public static bool IsColliderEnabled(GameObject obj)
        {
            if (obj != null)
            {
                MeshCollider collider = obj.GetComponent<MeshCollider>();
                if (collider != null)
                {
                    return collider.enabled;
                }
            }

            // Also returns false when there is no MeshCollider; a BoxCollider is not considered
            // here.
            return false;
        }

        /// <summary>
        /// Counterpart for UGUI objects. It checks only the BoxCollider and returns false when the
        /// collider or the object is missing.
        /// </summary>
        public static bool IsColliderUGUIEnabled(GameObject obj)
        {
            if (obj != null)
            {
                BoxCollider collider = obj.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    return collider.enabled;
                }
            }
            return false;
        }
        #endregion

        #region 界面位置大小相关
        /// <summary>
        /// Returns the stored zoom size, or 1 when none has been saved. The flag picks one of two
        /// separate keys, so each mode keeps its own value.
        /// </summary>
        public static float GetZoomSize(bool isLanlaRio)
        {
            float zoomSzie = 1;

            return PlayerPrefs.GetFloat((isLanlaRio ? "CacheKey_ZoomSize_Lanlario" : "CacheKey_ZoomSize"), zoomSzie);
        }

        /// <summary>
        /// PlayerPrefs holds the value in memory until it is written to disk, which Unity does on a
        /// normal quit or on PlayerPrefs.Save.
        /// </summary>
        public static void SetZoomSize(bool isLanlaRio, float zoomSize)
        {
            PlayerPrefs.SetFloat((isLanlaRio ? "CacheKey_ZoomSize_Lanlario" : "CacheKey_ZoomSize"), zoomSize);
        }

        /// <summary>
        /// Null-safe invoke helpers: a null delegate is ignored, otherwise it is called with the
        /// given arguments.
        /// </summary>
        public static void InvokeAction(Action action)
        {
            if (action != null)
            {
                action.Invoke();
            }
        }

        public static void InvokeAction<T>(Action<T> action, T param)
        {
            if (action != null)
            {
                action.Invoke(param);
            }
        }

        public static void InvokeAction<T1, T2>(Action<T1, T2> action, T1 param1, T2 param2)
        {
            if (action != null)
            {
                action.Invoke(param1, param2);
            }
        }

        public static void InvokeAction<T1, T2, T3>(Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3)
        {
            if (action != null)
            {
                action.Invoke(param1, param2, param3);
            }
        }
        #endregion

        public static bool IsLiveTimeValide(ulong liveTime)
        {
            // Both bounds are exclusive, so a value equal to either limit is rejected, and so is
            // 0.
            return liveTime > 1262278861000 && liveTime < 1893430861000; // 时间范围在2010年- 2030年 最大的ulong是18446744073709551615
        }

        public static string GetPriceStr(int priceCent)
        {
            // Formats cents as currency and drops the first character. That removes the symbol
            // when the culture puts a one-character symbol in front. Under en-US, 1999 becomes
            // 19.99f, then "$19.99", then "19.99". The result depends on the current culture.
            return string.Format("{0:c}", priceCent * 0.01f).Substring(1);
        }

        // 去除金额末尾0
        public static string GetPriceStrLite(int priceCent)
        {
            string priceStr = GetPriceStr(priceCent);
            // Strips trailing zeros, then the dot, only while a dot remains, so integer digits
            // stay. "20.00" becomes "20.0", "20." and then "20"; "19.90" becomes "19.9".
            while (priceStr.Contains("."))
            {
                if (priceStr.EndsWith("0") || priceStr.EndsWith("."))
                {
                    priceStr = priceStr.Substring(0, priceStr.Length - 1);
                }
                else
                {
                    break;
                }
            }
            return priceStr;
        }

        public static bool IsTV(uint chnId, int albumSourceType)
        {
            // True when either the channel is a TV series channel or the album source type is an
            // episode.
            bool isTV = (TVApiUtil.GetChannelType(chnId) == ChannelType.TvSeries || albumSourceType == (int)AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE);

            return isTV;
        }

        // 获取文件大小（单位MB）
        public static string GetFileSize(string path)
        {
            string fileSize = string.Empty;
            System.IO.FileInfo  file = new System.IO.FileInfo(path);
            if (file.Exists)
            {
                // Integer division truncates to whole megabytes. For example, 3,500,000 bytes
                // gives 3417 and then "3", and anything under 1 MB gives "0". A missing file gives
                // an empty string.
                fileSize = (file.Length / 1024 / 1024).ToString();
            }
            return fileSize;
        }



        #region 资源冻结与解冻
        /// <summary>
        /// Disables the enabled mesh and box colliders found under rootNode, minus those found
        /// under excludeNodes. It returns exactly the set it disabled, so Unfreeze restores those
        /// colliders and not ones that were already off. A null excludeNodes excludes nothing, and
        /// a null rootNode gives an empty set.
        /// </summary>
        public static HashSet<Collider> Freeze(GameObject rootNode, GameObject[] excludeNodes)
        {
            HashSet<Collider> colliders = GetAllEnabledColliders(rootNode);
            if (excludeNodes != null)
            {
                foreach (GameObject excludeNode in excludeNodes)
                {
                    HashSet<Collider> temp = GetAllEnabledColliders(excludeNode);
                    foreach (Collider c in temp)
                    {
                        if (colliders.Contains(c))
                        {
                            colliders.Remove(c);
                        }
                    }
                }
            }

            foreach (Collider c in colliders)
            {
                c.enabled = false;
            }

            return colliders;
        }

        public static void Unfreeze(HashSet<Collider> colliders)
        {
            // Skips colliders destroyed since Freeze, which Unity's overloaded null check treats
            // as null.
            if (colliders != null)
            {
                foreach (Collider c in colliders)
                {
                    if (c != null)
                    {
                        c.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Collects colliders on the node and its children. GetComponentsInChildren already
        /// includes the node itself, so the set removes duplicates; only enabled colliders are
        /// added.
        /// </summary>
        private static HashSet<Collider> GetAllEnabledColliders(GameObject node)
        {
            // Only MeshCollider and BoxCollider are gathered, so other collider types are never
            // frozen.
            HashSet<Collider> colliders = new HashSet<Collider>();
            if (node != null)
            {
                MeshCollider collider = node.GetComponent<MeshCollider>();
                if (collider != null && collider.enabled)
                {
                    colliders.Add(collider);
                }

                BoxCollider boxCollider = node.GetComponent<BoxCollider>();
                if (boxCollider != null && boxCollider.enabled)
                {
                    colliders.Add(boxCollider);
                }

                // Without includeInactive, GetComponentsInChildren skips inactive GameObjects,
                // including an inactive node itself. The direct GetComponent calls above still
                // pick up the node's own colliders in that case.
                MeshCollider[] meshCollidersInChildren = node.GetComponentsInChildren<MeshCollider>();
                if (meshCollidersInChildren != null)
                {
                    foreach (MeshCollider c in meshCollidersInChildren)
                    {
                        if (c != null && c.enabled)
                        {
                            colliders.Add(c);
                        }
                    }
                }

                BoxCollider[] boxCollidersInChildren = node.GetComponentsInChildren<BoxCollider>();
                if (boxCollidersInChildren != null)
                {
                    foreach (BoxCollider c in boxCollidersInChildren)
                    {
                        if (c != null && c.enabled)
                        {
                            colliders.Add(c);
                        }
                    }
                }
            }
            return colliders;
        }
        #endregion


        #region 渲染器相关
        public static void SetOverlay(GameObject gameObj, OverlayValue overlayValue)
        {
            if (gameObj != null)
            {
                MeshRenderer render = gameObj.GetComponent<MeshRenderer>();
                if (render != null)
                {
                    Material m = render.sharedMaterial;
                    // None leaves the queue as it is. sharedMaterial is changed, so every
                    // renderer that uses this material is affected.
                    if (m != null && OverlayValue.None != overlayValue)
                    {
                        // The enum value is used directly as the render queue number.
                        m.renderQueue = (int)overlayValue;
                    }
                }
            }
        }

        /// <summary>
        /// Public static fields, not constants, so reassigning one changes the value every later
        /// reader sees.
        /// </summary>
        public static OverlayValue DefaultOverlay = OverlayValue.VideoPageDefault;
        public static OverlayValue HighOverlay = OverlayValue.VideoPageHigh;
        #endregion
    }
}
