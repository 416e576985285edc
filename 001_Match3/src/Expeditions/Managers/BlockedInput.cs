/*
 * Input state for the expedition session that adds nothing to the base input handling and
 * overrides no handlers.
 */
namespace Expeditions.Managers
{
    internal class BlockedInput : InputStateBase
    {
        #region Constructors

        public BlockedInput(ExpeditionSession expeditionSession) : base(expeditionSession)
        {
        }

        #endregion
    }
}
