/*
 * Base MonoBehaviour whose show, update and destroy hooks do nothing until a subclass overrides
 * them, and whose log helpers tag each message with the runtime type name.
 */
using UnityEngine;

namespace ValleTra
{
    public class UFOWidgetController : MonoBehaviour
    {
        public virtual void Show(bool show)
        {

        }

        public virtual void UpdateContent(object data)
        {

        }

        public virtual void Destroy()
        {

        }

        protected virtual void LOGError(string log)
        {
            // GetType() yields the concrete subclass, so a derived widget's message reads
            // "SubclassName -> text".
            DordatorLog.LogError("UNITY",string.Format("{0} -> {1}", GetType().Name, log));
        }

        protected virtual void LOG(string log)
        {
            DordatorLog.LogDebug("UNITY", string.Format("{0} -> {1}", GetType().Name, log));
        }

        protected virtual void LOGWarning(string log)
        {
            DordatorLog.LogWarning("UNITY", string.Format("{0} -> {1}", GetType().Name, log));
        }
    }
}
