/*
 * Base for machine states. Each subclass sets SimpleStateId in its constructor, AddState fills
 * SimpleFsm and calls Init once, and the machine calls Update, Act and Reason on the current state
 * each frame it runs.
 */
namespace ValleTra.SimpleFSM
{
    public abstract class SimpleFSMState
    {
        #region 公有方法
        protected SimpleFSMState()
        {
        }

        public SimpleStateID ID
        {
            get { return SimpleStateId; }
        }

        public virtual void Init()
        {
        }

        public abstract void EnterState(params object[] args);
        public abstract void ExitState();
        public abstract void Act();
        public abstract void Reason();
        public abstract void Stop();
        #endregion


        #region 变量

        protected SimpleStateID SimpleStateId;
        public SimpleFSMSystem SimpleFsm;
        /// <summary>
        /// When false, SwitchState refuses to leave this state.
        /// </summary>
        public bool CanBreak = true;
        
        public virtual void SetData(params object[] args)
        {
            
        }
        
        public virtual void Update()
        {
            
        }
        #endregion
    }
}
