/*
 * Stores one string on its GameObject, defaulting to "Group".
 */
using UnityEngine;

public class GroupName : MonoBehaviour {
	public string groupName = "Group";
}
