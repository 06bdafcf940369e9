/*
 * Logs through Debug.Log with an extra line that carries a command naming a filter or a watched
 * value. Clear does nothing.
 */
using UnityEngine;

public static class ConsoleProDebug
{
    public static void Clear()
    {
    }
    public static void LogToFilter(string inLog, string inFilterName)
    {
        UnityEngine.Debug.Log(inLog + "\n" + "CPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
    }

    public static void Watch(string inName, string inValue)
    {
        UnityEngine.Debug.Log(inName + " : " + inValue + "\n" + "CPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
    }
}
