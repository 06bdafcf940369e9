/*
 * Snapshots a component's placement when created: its position in a root transform's local space,
 * its own local position and scale, and a flag for moving with the title.
 */
using UnityEngine;

public struct CardViewInfo
{
    public Transform Transform;
    public Vector3 LocalPosOfPoster;
    public Vector3 LocalPosOfParent;
    public Vector3 LocalScale;
    public bool MoveWithTitle;
    public Component component;

    public CardViewInfo(Transform rootTransform, Component component, bool moveWithTitle = false)
    {
        Transform = component.transform;
        this.component = component;
        // The world position is converted into the root's space; for example, a point one unit
        // right of an unrotated, unscaled root gives (1, 0, 0).
        LocalPosOfPoster = rootTransform.InverseTransformPoint(Transform.position);
        LocalPosOfParent = Transform.localPosition;
        LocalScale = Transform.localScale;
        MoveWithTitle = moveWithTitle;
    }
}
