/*
 * Pause state of the marquee machine. EnterState loads a countdown from the duration given to
 * SetData. Update subtracts frame time while the countdown is above zero, and Reason switches to
 * MoveLeft once it drops below zero.
 */
using UnityEngine;

namespace ValleTra.SimpleFSM
{
    public class IdleState : SimpleFSMState
    {
        public IdleState()
        {
            SimpleStateId = SimpleStateID.Idle;
        }

        #region ISimpleFSMState
        private float _duration;
        private float _temp;
        private RectTransform _rectTransform0;
        private RectTransform _rectTransform1;
        public override void SetData(params object[] args)
        {
            base.SetData(args);
            _rectTransform0 = args[0] as RectTransform;
            _rectTransform1 = args[1] as RectTransform;
            // args[2] must be a boxed float; a boxed int or any other type fails the cast.
            _duration = (float) args[2];
        }
        
        public override void Act()
        {

        }

        public override void EnterState(params object[] args)
        {
            _temp = _duration;
        }

        public override void ExitState()
        {
            _temp = 0;
        }

        public override void Reason()
        {
            // A duration of 1 with 0.3-second frames goes 0.7, 0.4, 0.1, -0.2 and switches on the
            // fourth frame. A duration of exactly 0 never goes below zero.
            if (_temp < 0)
            {
                SimpleFsm.SwitchState(SimpleStateID.MoveLeft);
                _temp = 0;
            }
        }

        public override void Stop()
        {
            _temp = 0;
        }

        public override void Update()
        {
            base.Update();
            if (_temp > 0)
            {
                _temp -= Time.deltaTime;
            }
        }
        #endregion
    }
}
