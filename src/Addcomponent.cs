using System;
using UnityEngine;


using ValleTra.YKUI;

public class Addcomponent : MonoBehaviour
{
    /// <summary>
    /// Adds the script whose class in ValleTra.YKUI matches the GroupName component's groupName, or
    /// else the object's name. The match is case-sensitive, and Type.GetType throws if the type
    /// cannot be found.
    /// </summary>
    public static void UpdateThi(GameObject go)
    {
        GroupName name = go.GetComponent<GroupName>();

        // Unity's bool test is false when the component is missing.
        if (name)
        {
            Type t = Type.GetType("ValleTra.YKUI." + name.groupName, true, false);
            Component c = go.GetComponent(t);

            // An existing component is reused, so repeated calls never add a duplicate.
            if (c == null)
            {
                c = go.AddComponent(t);
            }
            Debug.LogError("c:" + c);
        }


        else
        {
            Type t = Type.GetType("ValleTra.YKUI." + go.name, true, false);
            Component c = go.GetComponent(t);

            if (c == null)
            {
                c = go.AddComponent(t);
            }


            Debug.LogError("c:" + c);
        }
    }

}
