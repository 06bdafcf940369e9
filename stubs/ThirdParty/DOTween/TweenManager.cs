// Stand-in for DOTween's tween manager and its updater object: advances every playing tween once a frame by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static DOTweenComponent s_component;

        internal static void Add(Tween t)
        {
            if (s_component == null)
            {
                s_tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_component = go.AddComponent<DOTweenComponent>();
            }
            s_tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            s_tweens.Remove(t);
        }

        internal static List<Tween> Active()
        {
            s_tweens.RemoveAll(t => !t.active);
            return new List<Tween>(s_tweens);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in Active())
            {
                if (t.target is Object unityObject && unityObject == null)
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Update(deltaTime);
                }
                catch (System.Exception e)
                {
                    t.active = false;
                    Debug.LogWarning("DOTween: tween stopped by an exception in its target or callback: " + e);
                }
            }
            s_tweens.RemoveAll(t => !t.active);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, Lerp.Vector3);
        }

        /// <summary>Kills the tweens whose id or target is targetOrId.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Active())
            {
                if (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>Kills every tween but those whose id or target is among idsOrTargetsToExclude.</summary>
        public static int KillAll(bool complete = false, params object[] idsOrTargetsToExclude)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Active())
            {
                if (idsOrTargetsToExclude != null && System.Array.Exists(idsOrTargetsToExclude, o => Equals(o, t.id) || Equals(o, t.target)))
                    continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }
    }
}
