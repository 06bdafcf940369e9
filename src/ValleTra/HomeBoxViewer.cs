/*
 * Wraps the home box object for visibility and material access. Awake caches the first child's
 * MeshRenderer material and every MeshRenderer under the object, including inactive ones, and
 * doubles the object's local scale. SetVisible then switches all the collected renderers together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValleTra
{
    public class HomeBoxViewer : MonoBehaviour
    {
        GameObject _cachedGo;       //HomeBox
        Transform _cachedTf;        //HomeBox Transform
        MeshRenderer _sharedMeshRenderer;
        Material _sharedMaterial;

        /// <summary>
        /// 保存所有的 sphere 节点下的 MeshRenderer
        /// </summary>
        List<MeshRenderer> mRenderers = new List<MeshRenderer>();

        void Awake()
        {
            _cachedGo = this.gameObject;
            _cachedTf = this.transform;

            //Sphere(以前是空节点，内包2层Sphere。目前没有空节点了, mainHomeBox直属是2层Sphere)
            Transform sphereTf = _cachedTf.GetChild(0);

            _sharedMeshRenderer = sphereTf.GetComponent<MeshRenderer>();
            // Because this is the shared material, changes made through sharedMaterial reach every
            // renderer that uses it.
            _sharedMaterial = _sharedMeshRenderer.sharedMaterial;

            MeshRenderer[] subRenderers = _cachedTf.GetComponentsInChildren<MeshRenderer>(true);
            mRenderers.Clear();
            mRenderers.AddRange(subRenderers);
            _cachedTf.localScale = Vector3.one * 2;
        }

        public GameObject MainHomeBox
        {
            get {
                return _cachedGo;
            }
        }

        /// <summary>
        /// sharedMaterial
        /// </summary>
        public Material sharedMaterial
        {
            get
            {
                return _sharedMaterial;
            }
        }

        public void SetVisible(bool visible)
        {
            foreach (var renderer in mRenderers)
            {
                renderer.enabled = visible;
            }
        }
    }
}
