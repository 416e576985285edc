/*
 * Default input state. After the base click handling runs, it forwards Position, MissClicked and
 * ObjectClicked as an OnInput event, which ObjectsManager turns into either a cell click or an
 * object click.
 */
using Expeditions.Map;
using Expeditions.Map.Events;

namespace Expeditions.Managers
{
    internal class NormalInput : InputStateBase
    {
        #region Methods

        public override void OnClick()
        {
            base.OnClick();

            ExpeditionSession.SendEvent(new OnInput(Position, MissClicked, ObjectClicked));
        }

        #endregion
        
        #region Constructors

        public NormalInput(ExpeditionSession expeditionSession) : base(expeditionSession)
        {
        }

        #endregion
    }
}
