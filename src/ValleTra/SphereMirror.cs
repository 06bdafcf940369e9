/*
 * Mirrors the mesh texture horizontally once at start by replacing each UV's u with 1 - u.
 */
using UnityEngine;

namespace ValleTra
{
	public class SphereMirror : MonoBehaviour {
		// Use this for initialization
		void Start () {
			Vector2[] uvs = transform.GetComponent<MeshFilter> ().mesh.uv;
			for (int i = 0; i < uvs.Length; i++) {
				uvs [i] = new Vector2(1-uvs[i].x, uvs[i].y);
			}
			transform.GetComponent<MeshFilter> ().mesh.uv = uvs;
		}

	}
}
