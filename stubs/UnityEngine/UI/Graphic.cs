// Stand-in for the Unity engine's UnityEngine.UI graphics: Graphic, MaskableGraphic, VertexHelper, mesh effects, masks, CanvasScaler, GraphicRaycaster.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates UnityEngine.UI's graphics. A Graphic marks itself dirty and joins
    /// CanvasUpdateRegistry, which rebuilds it when the canvas is about to render; the rebuild
    /// fills a VertexHelper and hands it to the mesh modifiers, and raycasts hit graphics by their
    /// rect. Unlike Unity, the built mesh never reaches the CanvasRenderer, masks and clipping
    /// leave materials unchanged, and no layout pass runs.
    /// </summary>
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    /// <summary>Graphics whose mesh or material changed; Canvas.ForceUpdateCanvases rebuilds them.</summary>
    public static class CanvasUpdateRegistry
    {
        static readonly HashSet<ICanvasElement> s_Graphics = new HashSet<ICanvasElement>();
        static CanvasUpdateRegistry() { Canvas.willRenderCanvases += PerformUpdate; }

        public static bool RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { return s_Graphics.Add(element); }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { s_Graphics.Remove(element); }

        /// <summary>
        /// Only the PreRender pass runs here. Unity's registry also runs queued layout rebuilds
        /// first (Prelayout, Layout, PostLayout) and afterwards calls graphics again for
        /// LatePreRender.
        /// </summary>
        static void PerformUpdate()
        {
            var list = new List<ICanvasElement>(s_Graphics);
            s_Graphics.Clear();
            foreach (var e in list)
            {
                if (e == null || e.IsDestroyed()) continue;
                try { e.Rebuild(CanvasUpdate.PreRender); e.GraphicUpdateComplete(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }

    /// <summary>UI components live on a RectTransform: a plain Transform is swapped for one on first use.</summary>
    static class UIRect
    {
        internal static RectTransform Of(Component c)
        {
            var rect = c.transform as RectTransform;
            return rect != null ? rect : c.gameObject.AddComponent<RectTransform>();
        }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMaskable { void RecalculateMasking(); }
    public interface IClippable { GameObject gameObject { get; } void RecalculateClipping(); RectTransform rectTransform { get; } void Cull(Rect clipRect, bool validRect); void SetClipRect(Rect value, bool validRect); }

    /// <summary>A visible UI element: colour, material, raycast target; builds its mesh into a VertexHelper when rebuilt.</summary>
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour, ICanvasElement
    {
        static Material s_DefaultUI;

        protected Material m_Material;
        Color m_Color = Color.white;
        bool m_RaycastTarget = true;
        [NonSerialized] RectTransform m_RectTransform;
        [NonSerialized] CanvasRenderer m_CanvasRenderer;
        [NonSerialized] Coroutine m_ColorTween;
        [NonSerialized] bool m_VertsDirty = true;
        [NonSerialized] bool m_MaterialDirty = true;


        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        /// <summary>
        /// Fixed at -1, unlike Unity, where depth is the canvas renderer's absolute depth.
        /// </summary>
        public int depth { get { return -1; } }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) m_RectTransform = UIRect.Of(this);
                return m_RectTransform;
            }
        }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (ReferenceEquals(m_CanvasRenderer, null))
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }

        public virtual Material materialForRendering
        {
            get
            {
                var current = material;
                foreach (var m in GetComponents<IMaterialModifier>()) current = m.GetModifiedMaterial(current);
                return current;
            }
        }

        public virtual Texture mainTexture { get { return null; } }

        [NonSerialized] UnityAction m_OnDirtyLayoutCallback, m_OnDirtyVertsCallback;

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }

        /// <summary>
        /// Only runs the callback. Unity first returns if the graphic is inactive and otherwise
        /// also marks the layout for rebuild through LayoutRebuilder.
        /// </summary>
        public virtual void SetLayoutDirty()
        {
            if (m_OnDirtyLayoutCallback != null) m_OnDirtyLayoutCallback();
        }

        /// <summary>
        /// Unity returns early here when the graphic is not active. This stub marks and registers
        /// an inactive graphic too, and SetMaterialDirty below does the same.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyVertsCallback != null) m_OnDirtyVertsCallback();
        }

        public virtual void SetMaterialDirty()
        {
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        protected override void OnDisable() { CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); SetAllDirty(); }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }

        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive()) return;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        /// <summary>Fills the vertex helper from OnPopulateMesh and hands it to the mesh modifiers on this object.</summary>
        protected virtual void UpdateGeometry()
        {
            using (var vh = new VertexHelper())
            {
                if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0) OnPopulateMesh(vh);
                else vh.Clear();
                foreach (var m in GetComponents<IMeshModifier>())
                {
                    var b = m as Behaviour;
                    if (b == null || b.isActiveAndEnabled) m.ModifyMesh(vh);
                }
                // Only the vertex count is kept. Unity fills a mesh from the helper and sets it on
                // the canvas renderer, but here nothing reaches the renderer.
                lastMeshVertexCount = vh.currentVertCount;
            }
        }

        internal int lastMeshVertexCount { get; private set; }

        /// <summary>The default mesh: one quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public virtual void SetNativeSize() { }

        /// <summary>False when a CanvasGroup above stops raycasts or a raycast filter on the way refuses the point.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            // Climbs all the way to the root; unlike Unity, a Canvas with overrideSorting does not
            // end the climb.
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var c in t.GetComponents<Component>())
                {
                    var filter = c as ICanvasRaycastFilter;
                    if (filter == null) continue;
                    var behaviour = c as Behaviour;
                    if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                    var group = c as CanvasGroup;
                    if (group != null)
                    {
                        if (ignoreParentGroups) continue;
                        if (group.ignoreParentGroups) ignoreParentGroups = true;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Point and rect come back unchanged; Unity snaps them to pixels when the canvas is pixel
        /// perfect.
        /// </summary>
        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
        public Rect GetPixelAdjustedRect() { return rectTransform != null ? rectTransform.rect : new Rect(); }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

        /// <summary>Moves the canvas renderer's colour to the target over the duration (at once when zero or inactive).</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color from = canvasRenderer.GetColor();
            Color to = useRGB ? targetColor : new Color(from.r, from.g, from.b, targetColor.a);
            if (!useAlpha) to.a = from.a;
            if (m_ColorTween != null) { StopCoroutine(m_ColorTween); m_ColorTween = null; }
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetColor(to); return; }
            m_ColorTween = StartCoroutine(ColorTween(from, to, duration, ignoreTimeScale));
        }

        IEnumerator ColorTween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration;)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            m_ColorTween = null;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        public virtual void OnCullingChanged() { }
    }

    public class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
        [Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }

        CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        protected bool m_ShouldRecalculateStencil = true;

        /// <summary>
        /// Returns the base material unchanged, so no stencil masking applies, unlike Unity's
        /// MaskableGraphic.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }

        public virtual void Cull(Rect clipRect, bool validRect)
        {
            // Only validRect decides here; Unity also culls when clipRect does not overlap the
            // root canvas's rect.
            bool cull = !validRect;
            if (canvasRenderer.cull == cull) return;
            canvasRenderer.cull = cull;
            m_OnCullStateChanged.Invoke(cull);
            OnCullingChanged();
        }

        /// <summary>
        /// Empty, unlike Unity, which turns rect clipping on the canvas renderer on or off.
        /// </summary>
        public virtual void SetClipRect(Rect clipRect, bool validRect) { }
        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { m_ShouldRecalculateStencil = true; SetMaterialDirty(); }
    }

    /// <summary>Vertices and triangles of a graphic's mesh, kept as plain lists.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();
        readonly List<Color32> m_Colors = new List<Color32>();
        readonly List<Vector2> m_Uv0S = new List<Vector2>();
        readonly List<Vector2> m_Uv1S = new List<Vector2>();
        readonly List<Vector2> m_Uv2S = new List<Vector2>();
        readonly List<Vector2> m_Uv3S = new List<Vector2>();
        readonly List<Vector3> m_Normals = new List<Vector3>();
        readonly List<Vector4> m_Tangents = new List<Vector4>();
        readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public void Clear()
        {
            m_Positions.Clear(); m_Colors.Clear(); m_Uv0S.Clear(); m_Uv1S.Clear(); m_Uv2S.Clear(); m_Uv3S.Clear();
            m_Normals.Clear(); m_Tangents.Clear(); m_Indices.Clear();
        }

        public void Dispose() { Clear(); }
        public int currentVertCount { get { return m_Positions.Count; } }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex.position = m_Positions[i];
            vertex.color = m_Colors[i];
            vertex.uv0 = m_Uv0S[i];
            vertex.uv1 = m_Uv1S[i];
            vertex.uv2 = m_Uv2S[i];
            vertex.uv3 = m_Uv3S[i];
            vertex.normal = m_Normals[i];
            vertex.tangent = m_Tangents[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Positions[i] = vertex.position;
            m_Colors[i] = vertex.color;
            m_Uv0S[i] = vertex.uv0;
            m_Uv1S[i] = vertex.uv1;
            m_Uv2S[i] = vertex.uv2;
            m_Uv3S[i] = vertex.uv3;
            m_Normals[i] = vertex.normal;
            m_Tangents[i] = vertex.tangent;
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            AddVert(position, color, uv0, uv1, Vector2.zero, Vector2.zero, normal, tangent);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector2 uv2, Vector2 uv3, Vector3 normal, Vector4 tangent)
        {
            m_Positions.Add(position);
            m_Colors.Add(color);
            m_Uv0S.Add(uv0);
            m_Uv1S.Add(uv1);
            m_Uv2S.Add(uv2);
            m_Uv3S.Add(uv3);
            m_Normals.Add(normal);
            m_Tangents.Add(tangent);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        }

        public void AddVert(UIVertex v) { AddVert(v.position, v.color, v.uv0, v.uv1, v.uv2, v.uv3, v.normal, v.tangent); }

        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int startIndex = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        [NonSerialized] Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Limits raycasts on its children to its own rect; the mask graphic's visibility is kept as a setting.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        [NonSerialized] Graphic m_Graphic;

        public RectTransform rectTransform { get { return UIRect.Of(this); } }
        public Graphic graphic { get { if (m_Graphic == null) m_Graphic = GetComponent<Graphic>(); return m_Graphic; } }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        /// <summary>
        /// Unchanged here, so children are not masked on screen; Unity's Mask returns a stencil
        /// material.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
    }

    /// <summary>Sets its canvas's scale factor from the chosen scale mode and the screen size.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float referencePixelsPerUnit = 100;
        public float scaleFactor = 1;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;

        [NonSerialized] Canvas m_Canvas;

        protected override void OnEnable() { base.OnEnable(); TryGetComponent(out m_Canvas); Handle(); }
        protected virtual void Update() { Handle(); }

        protected virtual void Handle()
        {
            if (m_Canvas == null || !m_Canvas.isRootCanvas) return;
            if (m_Canvas.renderMode == RenderMode.WorldSpace)
            {
                m_Canvas.scaleFactor = 1f;
                m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
                return;
            }
            // ConstantPhysicalSize falls back to scaleFactor here; Unity works that factor out
            // from Screen.dpi.
            float factor = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0 && referenceResolution.y > 0)
            {
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.Expand: factor = Mathf.Min(w, h); break;
                    case ScreenMatchMode.Shrink: factor = Mathf.Max(w, h); break;
                    default: factor = Mathf.Pow(2, Mathf.Lerp((float)Math.Log(w, 2), (float)Math.Log(h, 2), matchWidthOrHeight)); break;
                }
            }
            m_Canvas.scaleFactor = factor;
            m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }

    /// <summary>Hits the raycast-target graphics of its canvas whose rect holds the pointer, topmost first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics = true;
        [NonSerialized] Canvas m_Canvas;

        Canvas canvas { get { if (m_Canvas == null) TryGetComponent(out m_Canvas); return m_Canvas; } }

        public override int sortOrderPriority { get { return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority; } }
        public override int renderOrderPriority { get { return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.sortingOrder : base.renderOrderPriority; } }

        public override Camera eventCamera
        {
            get
            {
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (canvas == null) return;
            var cam = eventCamera;
            var graphics = canvas.GetComponentsInChildren<Graphic>();
            // The topmost graphic is taken to be the last in hierarchy order. Unity instead sorts
            // hits by graphic depth and also checks blocking objects.
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (!g.Raycast(eventData.position, cam)) continue;
                float distance = 0f;
                if (cam != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    Vector3 forward = g.transform.rotation * Vector3.forward;
                    if (ignoreReversedGraphics && Vector3.Dot(cam.transform.rotation * Vector3.forward, forward) <= 0) continue;
                    distance = Vector3.Dot(forward, g.transform.position - cam.transform.position);
                    if (distance < 0) continue;
                }
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    distance = distance,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                    depth = i,
                    sortingLayer = canvas.sortingLayerID,
                    sortingOrder = canvas.sortingOrder,
                });
            }
        }
    }
}
