/*
 * Resource kinds and sources; both enums use NONE = 0 as their default.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using IVG;

namespace IVG
{
    public enum ResType
    {

        NONE = 0,
        IMAGE = 1,
        PREFAB = 2
    };

    public enum ResResourceType {
        NONE = 0,
        LOCAL = 1,
        BUNDLE = 2, 
        URL = 3,
    } 
 }
