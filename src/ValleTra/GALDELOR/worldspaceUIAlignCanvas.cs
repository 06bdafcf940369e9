/*
 * Declares an empty singleton MonoBehaviour whose behavior comes wholly from SingletonMono.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.GALDELOR
{
    public class worldspaceUIAlignCanvas : SingletonMono<worldspaceUIAlignCanvas>
    {
    }
}
