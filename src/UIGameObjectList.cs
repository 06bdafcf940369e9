/*
 * Holds a GameObject array that Unity serializes and shows in the Inspector.
 */
using UnityEngine;

public class UIGameObjectList : MonoBehaviour {
    public GameObject[] objects;
}
