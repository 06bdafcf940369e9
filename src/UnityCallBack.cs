/*
 * Logs each of four Unity transform and RectTransform callbacks with this GameObject's name
 * appended, so you can see when, and in what order, Unity raises them on this object.
 */
using UnityEngine;

public class UnityCallBack : MonoBehaviour
{

    private void OnRectTransformRemoved()
    {
        Debug.Log("OnRectTransformRemoved"+gameObject.name);
    }

    private void OnBeforeTransformParentChanged()
    {
        Debug.Log("OnBeforeTransformParentChanged" + gameObject.name);
    }

    private void OnTransformParentChanged()
    {
        Debug.Log("OnTransformParentChanged" + gameObject.name);
    }

    private void OnRectTransformDimensionsChange()
    {
        Debug.Log("OnRectTransformDimensionsChange" + gameObject.name);
    }

}
