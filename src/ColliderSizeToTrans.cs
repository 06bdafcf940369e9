/*
 * Each frame it copies the assigned RectTransform's sizeDelta into this GameObject's BoxCollider,
 * so the collider's X and Y follow the UI rect.
 */
using ValleTra;
using UnityEngine;

public class ColliderSizeToTrans: MonoBehaviour
{
    public RectTransform _transform;
    private BoxCollider _graphicElement;
    public float _transformRectZ = 0.01f;
    private BoxCollider GraphicElement
    {
        get
        {
            if (!_graphicElement)
            {
                _graphicElement = transform.GetComponent<BoxCollider>();
            }
            return _graphicElement;
        }
    }
    void Update()
    {
        // The Vector2 to Vector3 conversion sets z to 0, so the collider's depth is zero after
        // every frame.
        GraphicElement.size = _transform.sizeDelta;
    }

}
