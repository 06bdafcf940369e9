/*
 * Base for module controllers: a center flag, true by default, calls the overridable SetCenter
 * only when its value changes, and the other hooks are empty for subclasses.
 */
using UnityEngine;

namespace ValleTra.YKUI.Module
{
    public class CommonModuleCtrl : MonoBehaviour
    {
        private bool _isCenter = true;
        public bool IsCenter
        {
            get
            {
                return _isCenter;
            }

            set
            {
                if (value == _isCenter)
                {
                    return;
                }
                _isCenter = value;
                SetCenter(_isCenter);
            }
        }

        public virtual void SetCenter(bool isCenter)
        { }

        public virtual void OnInit()
        { }

        public virtual void OnEnd()
        { }

        public virtual void OnPlayAnimation(bool is_Playing)
        { }
    }
}
