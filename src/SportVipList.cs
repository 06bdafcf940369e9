/*
 * Only stores two inspector-assigned references, a list background image and a content transform,
 * with no behavior.
 */
using Newtonsoft.Json;
using static ValleTra.DordatorVideo;
using ValleTra.Utils;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

public class SportVipList : MonoBehaviour
{
    [SerializeField] 
    private Image _listBg;
    [SerializeField] 
    private Transform _listContent;
}
