/*
 * Turns this object smoothly toward the target's pitch and yaw each LateUpdate, always with zero
 * roll. The FollowType mode picks which target axis is followed while the other keeps this
 * object's own angle. Setting needUpdatePostition to true snaps the rotation to the target first
 * and then enables the component, so LateUpdate keeps following.
 */
using UnityEngine;

/// <summary>
/// 对视线获取到Quaternion 进行滤波，可以消除黑边
/// </summary>
public class FollowEyeCamera : MonoBehaviour
{

    public enum FollowType
    {
        BothXY = 0,
        OnlyX,
        OnlyY,
    }
    public Transform target;
    public FollowType followType;
    public float speed = 2.8f;

    public bool needUpdatePostition
    {
        set
        {
            if (value == true)
            {
                // Snap straight to the target before enabling, so that following starts with no
                // lag instead of easing in from a stale rotation.
                this.transform.rotation = Quaternion.Euler(target.transform.rotation.eulerAngles.x,
                    target.transform.rotation.eulerAngles.y, 0);
                UpdateRotation();
            }

            // Disabling the component stops LateUpdate, which freezes the rotation where it is.
            this.enabled = value;
        }
    }

    void LateUpdate()
    {
        UpdateRotation();
    }

    public void UpdateRotation()
    {
        if (target != null)
        {
            switch (followType)
            {
                case FollowType.BothXY:
                    // Lerp's t is Time.deltaTime * speed, so each frame closes a fixed share of
                    // the gap, about 1/60 * 2.8 ≈ 0.047 at 60 fps. Quaternion.Lerp clamps t to 1,
                    // so a long frame snaps fully.
                    this.transform.rotation = Quaternion.Lerp(transform.rotation,
                        Quaternion.Euler(target.transform.rotation.eulerAngles.x,
                        target.transform.rotation.eulerAngles.y, 0), Time.deltaTime * speed);
                    break;
                case FollowType.OnlyY:
                    // Takes the target's x angle (pitch) and keeps this object's own y angle
                    // (yaw).
                    this.transform.rotation = Quaternion.Lerp(transform.rotation,
                        Quaternion.Euler(target.transform.rotation.eulerAngles.x,
                        transform.rotation.eulerAngles.y, 0), Time.deltaTime * speed);
                    break;
                case FollowType.OnlyX:
                    // Takes the target's y angle (yaw) and keeps this object's own x angle
                    // (pitch).
                    this.transform.rotation = Quaternion.Lerp(transform.rotation,
                        Quaternion.Euler(transform.rotation.eulerAngles.x, target.transform.rotation.eulerAngles.y, 0), Time.deltaTime * speed);
                    break;
                default:
                    break;
            }
        }
    }
}
