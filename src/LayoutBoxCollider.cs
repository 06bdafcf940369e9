/*
 * Every frame, copies the width and height of a RectTransform into a BoxCollider's size; the
 * Vector2-to-Vector3 conversion sets the depth to zero.
 */
using UnityEngine;

public class LayoutBoxCollider : MonoBehaviour {

    public RectTransform gameObject;
    public BoxCollider mCollider;
    public Vector4 ColliderOffSet = Vector4.zero;

    void Update()
    {
        if (mCollider == null || gameObject == null)
        {
            Debug.Log("can't find collider");
            return ;
        }
        mCollider.size = new Vector2(gameObject.rect.width, gameObject.rect.height);
    }
}
