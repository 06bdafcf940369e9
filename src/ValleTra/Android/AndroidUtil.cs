/*
 * Static Android helpers: one takes a flag for finishing Unity, the other takes an activity name
 * and a parameter string.
 */
using UnityEngine;

namespace ValleTra.Android
{
    public class AndroidUtil
    {
        public static void FinishUnity(bool isRealFinish)
        {
        }

        public static void StartActivity(string activityName, string param)
        {
        }
    }
}
