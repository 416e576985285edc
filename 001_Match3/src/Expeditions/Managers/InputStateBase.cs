/*
 * Base for input states driven by InputManager. Every input handler does nothing here, entering
 * and leaving both switch the camera behaviour to gameplay mode, and the protected properties read
 * this frame's click data from the camera. Each instance takes an id from a static counter shared
 * by all states.
 */
using Expeditions.Map;
using Expeditions.Tutorial;
using UnityEngine;

namespace Expeditions.Managers
{
    public class InputStateBase
    {
        protected ExpeditionSession ExpeditionSession { get; }
        private static int _lastId = 0;
        /// <summary>
        /// Taken from the static counter at construction: 0 for the first state created, then 1, 2
        /// and so on.
        /// </summary>
        private int _id;
        
        public InputStateBase(ExpeditionSession expeditionSession)
        {
            ExpeditionSession = expeditionSession;
            _id = _lastId;
            ++_lastId;
        }

        public virtual void OnClick()
        {
        }

        public virtual void OnDragBegin(IGridElement draggedElement, GridPosition position)
        {
        }

        public virtual void OnDrag(GridPosition position)
        {
        }

        public virtual void OnDragComplete(GridPosition position)
        {
        }

        public virtual void OnEnter()
        {
            ExpeditionSession.MapView.CameraBehaviour.AsGameplay();
        }

        /// <summary>
        /// Leaving also resets the camera to gameplay mode, unless a subclass overrides this
        /// without calling base.
        /// </summary>
        public virtual void OnExit()
        {
            ExpeditionSession.MapView.CameraBehaviour.AsGameplay();
        }

        protected bool MapClicked => ExpeditionSession.MapView.CameraBehaviour.Clicked != null;
        protected bool MissClicked => ExpeditionSession.MapView.CameraBehaviour.MissClicked;
        protected bool ObjectClicked => ExpeditionSession.MapView.CameraBehaviour.ObjectClicked;
        /// <summary>
        /// Despite its name, this is the clicked grid element, and it is null when nothing on the
        /// map was hit.
        /// </summary>
        protected IGridElement Position => ExpeditionSession.MapView.CameraBehaviour.Clicked;
    }
}
