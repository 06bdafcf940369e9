/*
 * Holds the row width the branch choice panel reads in Start to space its buttons.
 */
using UnityEngine;

public class YKVideoInteractiveGameObjectData : MonoBehaviour
{
    public int Width;
}
