/*
 * Turns expedition events into camera moves, snaps and zooms, and runs scripted focus sequences. A
 * grid cell or map object is converted to a world point through the session's VisualManager. That
 * point is given the camera's current Z and passed to the camera held by MapView. Animated moves
 * and zoom-outs set a BlockedInput on the InputManager and restore input from the camera's
 * completion callback, so the player cannot act while the camera travels. FocusOn raises the
 * event-system blocker count and waits DelayBeforeFocus. It then moves to an object or cell and/or
 * changes zoom, waits DelayAfterFocus, lowers the blocker count and runs the caller's callback.
 */
using System;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using DG.Tweening;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Palette;
using LoadableContent.Expeditions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Managers
{
    public class CameraManager : ExpeditionManagerBase
    {
        #region Fields
        private ExpeditionSession _expeditionSession;
        #endregion


        #region Ctor
        public CameraManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
        }
        #endregion
        
        #region Public methods

        /// <summary>
        /// Handles four event types and ignores all others; it returns true for every event.
        /// </summary>
        public override bool OnEvent(ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case CameraMoveToPosition moveToEvent: MoveTo(moveToEvent.Position); break;
                case CameraSetPosition setPosition: SetPosition(setPosition.Position); break;
                case FindCellComplete objectFound: MoveTo(objectFound.Position); break;
                case FindObjectComplete objectFound: 
                    // With several matches the camera both zooms out and moves to the first
                    // object; each call sets its own BlockedInput and restores input from its own
                    // completion.
                    if (objectFound.MapObjects.Count > 1)
                        ZoomOut();
                
                    MoveTo(objectFound.MapObjects.FirstOrDefault());
                    break;
            }

            return true;
        }

        public override void Dispose()
        {
            _expeditionSession = null;
        }

        private void SetPosition(GridPosition position)
        {
            Vector3 visualTarget = GetVisualTarget(position);
            Vector3 cameraPosition = ToCameraPosition(visualTarget);
            SetCameraPosition(cameraPosition);
        }

        private void MoveTo(GridPosition position, Action callback = null)
        {
            Vector3 visualTarget = GetVisualTarget(position);
            Vector3 cameraPosition = ToCameraPosition(visualTarget);
            MoveTo(cameraPosition, callback);
        }

        public void MoveTo(EEMapObject mapObject, Action callback = null)
        {
            Vector3 visualTarget = GetVisualTarget(mapObject);
            Vector3 cameraPosition = ToCameraPosition(visualTarget);
            MoveTo(cameraPosition, callback);
        }

        /// <summary>
        /// Both MoveTo overloads end here. Input is restored before the caller's callback runs, so
        /// the callback already sees input active again.
        /// </summary>
        private void MoveTo(Vector3 targetPosition, Action callback = null)
        {
            _expeditionSession.InputManager.Set(new BlockedInput(_expeditionSession));
            _expeditionSession.MapView.CameraBehaviour.Camera.MoveTo(targetPosition, RunCallback);
            
            void RunCallback()
            {
                _expeditionSession.InputManager.Restore(true);
                callback.CallSafe();
            }
        }

        private void ZoomOut()
        {
            _expeditionSession.InputManager.Set(new BlockedInput(_expeditionSession));
            _expeditionSession.MapView.CameraBehaviour.Camera.ZoomOut(() =>
            {
                _expeditionSession.InputManager.Restore(true);
            });
        }
        
        private void SetCameraPosition(Vector3 position)
        {
            _expeditionSession.MapView.CameraBehaviour.Camera.SetPosition(position);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Keeps the camera's own Z so only X and Y change; for example, target (3, 5, 0) with the
        /// camera at z = -10 gives (3, 5, -10).
        /// </summary>
        private Vector3 ToCameraPosition(Vector3 target) => target.WithZ(_expeditionSession.MapView.CameraBehaviour.Camera.Camera.transform.position.z);
        private Vector3 GetVisualTarget(GridPosition position) => _expeditionSession.VisualManager.GetVisualPivot(position);
        /// <summary>
        /// GetVisualCenter returns a delegate that is invoked at once, so the center is computed at
        /// the time of the call.
        /// </summary>
        private Vector3 GetVisualTarget(EEMapObject mapObject) => _expeditionSession.VisualManager.GetVisualCenter(mapObject, mapObject.Position)();
        #endregion

        public void Init()
        {
            // A start position outside the grid leaves the camera where it is.
            if (_expeditionSession.MapData.GridData.IsOut(_expeditionSession.ResourcesManager.GetStartPosition()))
                return;
            
            _expeditionSession.SendEvent(new CameraSetPosition(_expeditionSession.ResourcesManager.GetStartPosition()));
        }
        
        /// <summary>
        /// The blocker is released only inside the wrapped callback, so every path through
        /// FocusOn_AfterDelay has to end by running that callback once to keep the count balanced.
        /// </summary>
        public void FocusOn(CameraFocusSettings focusSettings, Action callback)
        {
            EventSystemController.IncreaseBlockerCount(this);
            var newCallback = new Action(() =>
            {
                EventSystemController.DecreaseBlockerCount(this);
                callback.CallSafe();
            });
            
            CommonUtils.RunDeffered(focusSettings.DelayBeforeFocus,() => FocusOn_AfterDelay(focusSettings, newCallback));
        }

        private void FocusOn_AfterDelay(CameraFocusSettings focusSettings, Action callback)
        {
            if (focusSettings == null || !focusSettings.AnyValueSetted())
            {
                callback.CallSafe();
                return;
            }

            // Takes the continuation to run when the camera move finishes.
            Action<Action> firstAction = null;
            
            // An object or brush target takes precedence over TargetCell. When no object is found,
            // firstAction stays null and TargetCell is not tried. Without a brush, -1 is passed in
            // place of its hash.
            if (focusSettings.TargetBrush != null || !string.IsNullOrEmpty(focusSettings.TargetObj))
            {
                var targetObjs = _expeditionSession.FindManager.FindObject(focusSettings.TargetObj, focusSettings.TargetBrush != null ? focusSettings.TargetBrush.GetVirtualHashCode() : -1, false);
                if (targetObjs != null && targetObjs.Count > 0)
                {
                    firstAction = (moveToCallback) =>
                    {
                        _expeditionSession.CameraManager.MoveTo(targetObjs[0], moveToCallback);
                    };
                }
            }
            else if (focusSettings.TargetCell.ValueSetted)
            {
                firstAction = (moveToCallback) =>
                {
                    _expeditionSession.CameraManager.MoveTo(focusSettings.TargetCell, moveToCallback);
                };
            }


            // Holds the finish back by DelayAfterFocus after the move or zoom completes.
            Action lastCallback = () => CommonUtils.RunDeffered(focusSettings.DelayAfterFocus, callback.CallSafe);
            
            // The zoom drives the finish only when there is no move. When a move runs, the zoom
            // gets a null callback, so the callback cannot run twice.
            Action changeZoomCallback = null;
            
            if (firstAction != null)
            {
                firstAction(lastCallback);
            }
            else if (focusSettings.ChangeZoom)
            {
                changeZoomCallback = lastCallback;
            }
            else
            {
                // Nothing to move to or zoom: finishes at once, without DelayAfterFocus.
                callback.CallSafe();
            }
            
            // The zoom starts alongside any move rather than after it.
            if(focusSettings.ChangeZoom)
                _expeditionSession.MapView.CameraBehaviour.Camera.ChangeZoomSmooth(focusSettings.Zoom, changeZoomCallback);
        }

        /// <summary>
        /// Inspector data for one focus step; Odin's ShowIf shows Zoom only while ChangeZoom is
        /// ticked.
        /// </summary>
        [Serializable]
        public class CameraFocusSettings
        {
            public EEBrush TargetBrush;
            public string TargetObj;
            public GridPosition TargetCell;
            

            public float DelayBeforeFocus;
            public float DelayAfterFocus;

            public bool ChangeZoom;
            [ShowIf("ChangeZoom", true)]
            public float Zoom;

            /// <summary>
            /// The delays alone do not count; a target or a zoom change is needed.
            /// </summary>
            public bool AnyValueSetted()
            {
                return TargetBrush != null || !string.IsNullOrEmpty(TargetObj) || TargetCell.ValueSetted || ChangeZoom;
            }
        }
    }
}
