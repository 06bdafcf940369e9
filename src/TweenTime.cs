/*
 * Begin makes the stored callback run on the next Update. Further Begin calls cannot re-arm it
 * until duration seconds have counted down, and within that window they only replace the callback.
 * Disabling the component sets duration to -1, so the next Begin arms at once.
 */
using UnityEngine;
using DG.Tweening;
public class TweenTime : MonoBehaviour
{

    public float duration;
    public delegate void VoidDelegate();
    public VoidDelegate CallBack;
    public bool canExecute;
    public static void Begin(GameObject go, float duration, VoidDelegate voidDelegate)
    {
        TweenTime tween = go.GetComponent<TweenTime>();
        if (!tween)
        {
            tween = go.AddComponent<TweenTime>();
        }
        tween.CallBack = voidDelegate;
        
        // Example: Begin(go,2,f) at t=0 makes f run on the next frame. A Begin(go,2,g) at t=1
        // stores g without running it, because about 1 second is still left.
        if (tween.duration <= 0)
        {
            tween.canExecute = true;
            tween.duration = duration;
        }
        
        tween.CallBack = voidDelegate;
    }

    private void Update()
    {
        // If Begin is called twice before this runs, only the latest callback fires.
        if (canExecute)
        {
            if (CallBack != null)
                CallBack();

            canExecute = false;
        }
      
        if (duration <= 0)
            return;

        duration -= Time.deltaTime;
    }

    void OnDisable()
    {
        duration = -1;
        
    }
}
