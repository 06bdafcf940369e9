/*
 * Keeps references to the scene's root transforms and exposes the last awakened instance through
 * Ins, which is null until an Awake has run. Most roots are assigned in the Inspector or through
 * the follow-camera setters. UFOCanvasRoot is built on first read by loading and instantiating a
 * prefab from Resources and placing it as the first child of m3DPartRoot.
 */
using UnityEngine;
using ValleTra.Utils;

/**
 * 统一管理 VR 内所有根节点
 */

namespace ValleTra
{
    /**
     * 有时候编辑器序列化到prefab会失效
     * 需要手动操作
     */
    public class YKRootReference : MonoBehaviour
    {
        [Header("影厅带有旋转角度的父级")]
        public Transform mWorldspaceUIAlignCanvas;

        public Transform mWorldspaceUI;

        [Header("通用UI节点")]
        public Transform mUIWidgetLayer;

        [Header("通用蒙层")]
        public UILayerMask layerMask;

        [Header("通用Dialog节点")]
        public Transform dialogLayer;

        [Header("弹窗节点")]
        public Transform popLayer;

        [Header("隐藏节点")]
        public Transform disableLayer;

        public Transform m3DPartRoot;
        Transform mUFOCanvasRoot;
        Transform mFollowCameraUIRoot;
        Transform mFollowCameraUILayerRoot;

        public Transform FollowCameraUIRoot
        {
            set
            {
                mFollowCameraUIRoot = value;
            }
            get
            {
                return mFollowCameraUIRoot;
            }
        }

        public Transform FollowCameraUILayerRoot
        {
            set
            {
                mFollowCameraUILayerRoot = value;
            }
            get
            {
                return mFollowCameraUILayerRoot;
            }
        }

        public Transform UFOCanvasRoot
        {
            get
            {
                if (mUFOCanvasRoot == null)
                {
                    var prefab = Resources.Load<GameObject>("prefab/UFOWorld");
                    prefab = Instantiate(prefab);
                    mUFOCanvasRoot = prefab.transform;
                    mUFOCanvasRoot.name = "UFOWorld";
                    // The field is set before this line, so reading the property here returns it
                    // rather than loading another prefab; passing true keeps the instance's world
                    // pose while reparenting.
                    this.UFOCanvasRoot.SetParent(m3DPartRoot, true);
                    this.UFOCanvasRoot.SetAsFirstSibling();
                } 
                return mUFOCanvasRoot;
            }
        }

        private static YKRootReference instance;

        void Awake()
        {
            // A later Awake overwrites this, so with several instances Ins returns the last one.
            instance = this;
        }

        public static YKRootReference Ins
        {
            get
            {
                return instance;
            }
        }
    }
}
