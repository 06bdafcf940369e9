/*
 * Restricts the VR eye and control cameras to the "StartUpContent-single" layer on a black
 * background, once the layout core has created its left camera object. The check runs every
 * LateUpdate until that object exists, and then the component removes itself so the setup happens
 * only once.
 */
using UnityEngine;

using HVRCORE;

using ValleTra;

public class SetUpCamera : MonoBehaviour
{
    /// <summary>
    /// Does nothing when the transform is null or has no Camera component, so callers can pass any
    /// layout object without checking it first.
    /// </summary>
    private void SetupCameraMask(Transform trans, int mask, Color back)
    {
        if (trans != null)
        {
            Camera cam = trans.GetComponent<Camera>();
            if (cam != null)
            {
                cam.cullingMask = mask;
                cam.backgroundColor = back;
            }
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (HVRLayoutCore.m_LeftCamObj != null)
        {
            // The mask has exactly one bit set, so each camera renders only that startup layer.
            int mask = 1 << LayerMask.NameToLayer("StartUpContent-single");


            SetupCameraMask(HVRLayoutCore.m_LeftCamObj, mask, Color.black);
           
            if (HVRLayoutCore.m_RightCamObj != null)
            {
                SetupCameraMask(HVRLayoutCore.m_RightCamObj, mask, Color.black);
            }

            if (HVRLayoutCore.m_SingleCtrObj != null)
            {
                SetupCameraMask(HVRLayoutCore.m_SingleCtrObj, mask, Color.black);
               
            }

            if (HVRLayoutCore.m_CamCtrObj != null)
            {
                SetupCameraMask(HVRLayoutCore.m_CamCtrObj, mask, Color.black);
              
            }

            // Removes only this component, not its GameObject, which ends the per-frame polling.
            Destroy(this);
        }
    }
}
