/*
 * Each frame, shows the battery level of the left or right controller by turning on one child
 * object. It looks up the controller until it finds one, groups the charge into buckets 0 to 3,
 * and changes the children only when the bucket changes.
 */
using HVRCORE;
using UnityEngine;

public class HVRBattery : MonoBehaviour
{   
    private IController m_Controller;
    
    public ControllerIndex controllerIndex;

    /// <summary>
    /// Starts at -1, which no bucket can equal, so the first valid reading always updates the
    /// children.
    /// </summary>
    private int m_LastBatteryLevel = -1;

    private void Update()
    {
        if(m_Controller == null)
        {
            if (controllerIndex == ControllerIndex.LEFT_CONTROLLER)
                m_Controller = HVRController.m_LeftController;
            else 
                m_Controller = HVRController.m_RightController;
        }
        
        if(m_Controller == null || !m_Controller.IsAvailable())
            return;

        // Subtracting 1 before dividing gives the buckets: 100 gives 99/25 = 3, 75 gives 74/25 =
        // 2, and 0 gives max(-1, 0) = 0.
        int batteryLevel = Mathf.Max(m_Controller.GetBatteryLevel() - 1, 0);
        batteryLevel = batteryLevel / 25 ;

        if (m_LastBatteryLevel != batteryLevel)
        {
            m_LastBatteryLevel = batteryLevel;
            BatteryLevel(batteryLevel);
        }
    }
    
    private void BatteryLevel(int batteryLevel)
    {
        // Expects one child named "level" + i for every child index i; exactly the child matching
        // the bucket is activated.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (i == batteryLevel)
            {
                transform.Find("level" + i).gameObject.SetActive(true);
            }
            else
            {
                transform.Find("level" + i).gameObject.SetActive(false);
            }
        }
    }
}
