/*
 * Drag input that moves the dynamite: every position from a map click, a drag step or the drag end
 * is handed to the session's DynamiteManager.Relocate.
 */
using Expeditions.Map;

namespace Expeditions.Managers
{
    internal class DynamiteInput : DragObjectInput
    {
        #region Methods

        protected override void OnReplace(GridPosition gridPosition)
        {
            base.OnReplace(gridPosition);
        
            ExpeditionSession.DynamiteManager.Relocate(gridPosition);
        }

        #endregion
        
        
        #region Constructors

        public DynamiteInput(ExpeditionSession expeditionSession) : base(expeditionSession)
        {
        }

        #endregion
    }
}
