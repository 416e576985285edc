/*
 * Drag input state. Entering it switches the map camera to drag-object gameplay. Clicks on the
 * map, each drag step and the drag end all pass their grid position to the OnReplace hook, which
 * does nothing here and which subclasses override to act on that position. The session is also
 * sent a DragBegin event when a drag starts and a DragCompleted event when it ends.
 */
using Expeditions.Map;
using Expeditions.Map.Events;

namespace Expeditions.Managers
{
    internal class DragObjectInput : InputStateBase
    {
        #region Properties

        private GridPosition _offset;

        #endregion


        #region Methods

        public override void OnEnter()
        {
            ExpeditionSession.MapView.CameraBehaviour.AsDragObjectGameplay();
        }

        public override void OnClick()
        {
            base.OnClick();

            // A click only counts when it hit the map and a position was resolved; the clicked
            // grid element of that position is what gets passed on.
            if (MapClicked && Position != null)
            {
                OnReplace(Position.ClickedGridElement());
            }
        }

        public override void OnDragBegin(IGridElement draggedElement, GridPosition position)
        {
            base.OnDrag(position);

            ExpeditionSession.SendEvent(new DragBegin());
        }

        public override void OnDrag(GridPosition position)
        {
            base.OnDrag(position);

            OnReplace(position);
        }

        public override void OnDragComplete(GridPosition position)
        {
            base.OnDragComplete(position);

            OnReplace(position);
            
            // DragCompleted is sent after the final OnReplace, so by the time listeners see it the
            // drop position has already been applied.
            ExpeditionSession.SendEvent(new DragCompleted());
        }

        protected virtual void OnReplace(GridPosition gridPosition)
        {
        }

        #endregion
        
        
        #region Constructors

        public DragObjectInput(ExpeditionSession expeditionSession) : base(expeditionSession)
        {
        }

        #endregion
    }
}
