/*
 * UI layout styles; the members after None take the implicit values 1 to 5.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace IVG
{
    public enum IVGUIStyle
    {
        None = 0,
        ExploreNormal,
        PlotNormal,
        PlotNormalWithTitle,
        PlotFourButton,
        MultiViewPort
    }
}
