/*
 * Starts and stops coroutines on behalf of code that is not itself a MonoBehaviour. Awake stores
 * the most recently awoken component in a static field that Ins returns, so Ins is null until one
 * exists in the scene.
 */
using UnityEngine;
using System.Collections;
namespace ValleTra{
    public class LoopScrollViewCoroutineManager :MonoBehaviour
    {
        static LoopScrollViewCoroutineManager instance=null;
        // Use this for initialization
        void Awake () {
            instance = this;
        }

        public static LoopScrollViewCoroutineManager Ins{
            get{
                return instance;
            }
        }


        public void StopAllCurrentCoroutine()
        {
            StopAllCoroutines();

        }

        public Coroutine StartTargetCoroutine(IEnumerator coroutine)
        {
            if(coroutine==null&&instance!=null)
                return null;

            return StartCoroutine(coroutine);

        }

        public void StopTargetCoroutine(Coroutine targetCoroutine)
        {
            // A null handle is ignored.
            if(targetCoroutine!=null&&instance!=null)
                StopCoroutine(targetCoroutine);
        }
    }

}
