/*
 * Holds a list of GameObject references, serialized by Unity as a public field.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectData: MonoBehaviour {
    public List<GameObject> GameObjects = new List<GameObject>();
}
