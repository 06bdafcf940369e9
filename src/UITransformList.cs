/*
 * Holds a Transform array that Unity serializes and shows in the Inspector.
 */
using UnityEngine;

public class UITransformList : MonoBehaviour {
	public Transform[] Transforms;
} 
