using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingImageRotation : MonoBehaviour
{
    private Transform trans;
    /// <summary>
    /// Starts at the interval so the first step can come on the first frame.
    /// </summary>
    private float _update01s = .1f; //0.1秒刷新一次
    private Vector3 _rotation = new Vector3(0, 0, -45);
    // Use this for initialization
    void Start ()
    {
	    trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
	    if (!trans)
	    {
	        return;
	    }
	    _update01s += Time.deltaTime;
	    // Turns in 45 degree steps about ten times a second, so eight steps make one turn, not a
	    // smooth spin.
	    if (_update01s > .1f ) //0.1秒刷新一次
	    {
	        trans.transform.Rotate(_rotation);
            _update01s = 0;
        }
	}
}
