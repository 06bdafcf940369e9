/*
 * Takes a snapshot when it is constructed: the target transform's position as seen from another
 * transform, plus the target's local position and local scale.
 */
using UnityEngine;

class UIRecordInfo
{
    public Transform _targetTranform;
    public Vector3 _posOfRelative;
    public Vector3 _posOfLocal;
    public Vector3 _scaleOfLocal;

    public UIRecordInfo(Transform targetTransform, Transform relativeTransform)
    {
        _targetTranform = targetTransform;
        _posOfRelative = relativeTransform.InverseTransformPoint(_targetTranform.position);
        _posOfLocal = _targetTranform.localPosition;
        _scaleOfLocal = _targetTranform.localScale;
    }
}
