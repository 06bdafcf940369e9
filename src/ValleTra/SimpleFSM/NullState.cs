/*
 * Placeholder state with SimpleStateID.NullStateID; all its lifecycle methods do nothing, and it
 * keeps the base class's empty SetData and Update.
 */
namespace ValleTra.SimpleFSM
{
    public class NullState : SimpleFSMState
    {
        public NullState()
        {
            SimpleStateId = SimpleStateID.NullStateID;
        }

        #region ISimpleFSMState

        public override void Act()
        {
            
        }

        public override void Reason()
        {

        }

        public override void EnterState(params object[] args)
        {
            
        }

        public override void ExitState()
        {
            
        }

        public override void Stop()
        {
            
        }

        #endregion
    }
}
