/*
 * An empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;
namespace ValleTra{
public class FPSCameraControl : MonoBehaviour {
}
}
