/*
 * A UI mesh effect that tints every vertex of its graphic with a blend between two colours, taken
 * from the first and last keys of a Gradient, along a direction set by _angle. ModifyMesh runs
 * when the graphic rebuilds its vertices, and the GradientColor setter and Refresh mark them dirty
 * so a change shows up.
 */
namespace UIEffectTools_QY
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    [AddComponentMenu("UI/DORDATOR_Effects/2 Color Gradient")]
    public class UIGradientAdvantance : BaseMeshEffect
    {
        /// <summary>
        /// Only its first and last colour and alpha keys are read; key times and any middle keys
        /// are ignored.
        /// </summary>
        [Tooltip("颜色取值")] public Gradient _gradient;

        [Range(-180, 180)] [Tooltip("角度")] public float _angle;

        /// <summary>
        /// Hidden and true by default, so the aspect-ratio compensation below is skipped unless
        /// code clears it.
        /// </summary>
        [HideInInspector] //不操作
        public bool _ignoreRatio = true; //跳过缩放

        public Gradient GradientColor
        {
            get { return _gradient; }
            set
            {
                _gradient = value;
                graphic.SetVerticesDirty();
            }
        }

        public void Refresh()
        {
            graphic.SetVerticesDirty();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!enabled)
            {
                return;
            }

            List<Color> colorsOfGradient = new List<Color>();
            if (_gradient != null)
            {
                var colorKeys = _gradient.colorKeys;
                var alphaKeys = _gradient.alphaKeys;
                var startColor = colorKeys[0].color;
                startColor.a = alphaKeys[0].alpha;
                colorsOfGradient.Add(startColor);
                var finishColor = colorKeys[colorKeys.Length - 1].color;
                finishColor.a = alphaKeys[alphaKeys.Length - 1].alpha;
                colorsOfGradient.Add(finishColor);
            }
            else
            {
                // Without a gradient the blend runs from white to red.
                colorsOfGradient.Add(Color.white);
                colorsOfGradient.Add(Color.red);
            }

            var rect = graphic.rectTransform.rect;
            var dir = UIGradientUtils.RotationDir(_angle);
            if (!_ignoreRatio)
            {
                dir = UIGradientUtils.CompensateAspectRatio(rect, dir);
            }

            UIGradientUtils.Matrix2x3 localPositionMatrix = UIGradientUtils.LocalPositionMatrix(rect, dir);
            UIVertex vertex = default(UIVertex); //反正是Struct类型，可以这么写
            List<UIVertex> tempVertexList = new List<UIVertex>();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                var pos = (Vector2)vertex.position;
                var gradientPos = localPositionMatrix * pos;
                // The y of the transformed position is the blend factor, which Color.Lerp clamps
                // to 0..1. The result multiplies the existing vertex colour, so the graphic's own
                // colour and alpha still apply.
                vertex.color = vertex.color * Color.Lerp(colorsOfGradient[0], colorsOfGradient[1], gradientPos.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
