/*
 * Move state of the marquee machine. SetData records both labels, their target x positions, the
 * duration and the labels' current anchored positions. EnterState starts one linear DOTween per
 * label toward its target, and Reason returns to Idle once both tweens have completed. Leaving or
 * stopping kills the tweens and snaps both labels back to the recorded positions.
 */
using DG.Tweening;
using UnityEngine;

namespace ValleTra.SimpleFSM
{
    public class LeftMoveState : SimpleFSMState
    {
        public LeftMoveState()
        {
            SimpleStateId = SimpleStateID.MoveLeft;
        }

        #region ISimpleFSMState
        private float _endX0;
        private float _endX1;
        private float _duration;

        private RectTransform _rectTransform0;
        private RectTransform _rectTransform1;

        private Tweener _tweener0;
        private Tweener _tweener1;

        private Vector2 _rectTransform0DefaultPos;
        private Vector2 _rectTransform1DefaultPos;

        public override void SetData(params object[] args)
        {
            base.SetData(args);
            _rectTransform0 = args[0] as RectTransform;
            _rectTransform1 = args[1] as RectTransform;
            _endX0 = (float) args[2];
            _endX1 = (float) args[3];
            _duration = (float) args[4];
            // These positions are read when SetData is called, so the caller must place the labels
            // at their start points before calling it.
            _rectTransform0DefaultPos = _rectTransform0.anchoredPosition;
            _rectTransform1DefaultPos = _rectTransform1.anchoredPosition;
        }

        public override void Act()
        {
            
        }

        public override void EnterState(params object[] args)
        {
            
            // Earlier tweens are killed first so that two tweens never drive the same label at
            // once.
            if (_tweener0!= null)
            {
                _tweener0.Kill();
            }

            if (_tweener1!= null)
            {
                _tweener1.Kill();
            }
            
            _tweener0 = _rectTransform0.DOAnchorPosX(_endX0, _duration).SetEase(Ease.Linear).OnComplete(Complete0);
            _tweener1 = _rectTransform1.DOAnchorPosX(_endX1, _duration).SetEase(Ease.Linear).OnComplete(Complete1);
        }

        private bool _isComplete0;
        private bool _isComplete1;
        private void Complete0()
        {
            _isComplete0 = true;
        }

        private void Complete1()
        {
            _isComplete1 = true;
        }

        public override void ExitState()
        {
            // Kill does not run OnComplete, so the flags are cleared by hand. Resetting to the
            // default positions lets the next move start from the original layout.
            _tweener0.Kill();
            _tweener1.Kill();
            _isComplete0 = false;
            _isComplete1 = false;
            _rectTransform0.anchoredPosition = _rectTransform0DefaultPos;
            _rectTransform1.anchoredPosition = _rectTransform1DefaultPos;
        }

        public override void Reason()
        {
            // Both flags are needed because each tween reports separately; they stay set until
            // ExitState or Stop clears them.
            if (_isComplete0 && _isComplete1)
            {
                SimpleFsm.SwitchState(SimpleStateID.Idle);
            }
        }

        public override void Stop()
        {
            _tweener0.Kill();
            _tweener1.Kill();
            _isComplete0 = false;
            _isComplete1 = false;
            _rectTransform0.anchoredPosition = _rectTransform0DefaultPos;
            _rectTransform1.anchoredPosition = _rectTransform1DefaultPos;
        }
        #endregion
    }
}
