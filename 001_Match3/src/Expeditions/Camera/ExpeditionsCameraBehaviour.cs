using System;
using System.Collections.Generic;
using Expeditions.ExpeditionsInput;
using Expeditions.Map;
using UnityEngine;

namespace Expeditions.Camera
{
    /// <summary>Runs the camera's input set each frame and keeps what it found for the input states to read:
    /// the clicked cell or object, the dragged object and where its drag began and ended, a finished zoom.</summary>
    public class ExpeditionsCameraBehaviour : MonoBehaviour, IDisposable
    {
        public ExpeditionsCamera Camera;
        public float ScreenPercentDragThreshold = 0.02f;
        public float DecelerationRate = 0.1f;
        public float MinSpeed = 0.5f;

        public IGridElement Clicked;
        public IGridElement DragObject;
        public IGridElement DragBeginIn;
        public IGridElement DragCompleted;
        public bool MissClicked;
        public bool ObjectClicked;
        public bool ZoomCompleted;

        private readonly List<InputBase> _inputs = new List<InputBase>();
        private readonly List<Type> _blocked = new List<Type>();

        public void AsGameplay()
        {
            SetInputs(new ClickInput(KeyCode.Mouse0, ScreenPercentDragThreshold),
                new DragInput(KeyCode.Mouse0, ScreenPercentDragThreshold, DecelerationRate, MinSpeed),
                new TouchZoomInput(), new MouseZoomInput());
        }

        public void AsDragObjectGameplay()
        {
            SetInputs(new DragObjectInput(KeyCode.Mouse0), new ClickInput(KeyCode.Mouse0, ScreenPercentDragThreshold),
                new DragInput(KeyCode.Mouse0, ScreenPercentDragThreshold, DecelerationRate, MinSpeed),
                new TouchZoomInput(), new MouseZoomInput());
        }

        public void AsEditor()
        {
            SetInputs(new DragInput(KeyCode.Mouse2, ScreenPercentDragThreshold, DecelerationRate, MinSpeed),
                new MouseZoomInput());
        }

        public void BlockInput<T>() where T : InputBase
        {
            if (!_blocked.Contains(typeof(T))) _blocked.Add(typeof(T));
        }

        public void UnblockAllInputs()
        {
            _blocked.Clear();
        }

        private void SetInputs(params InputBase[] inputs)
        {
            _inputs.Clear();
            foreach (var input in inputs)
            {
                input.CameraBehaviour = this;
                _inputs.Add(input);
            }
        }

        private void Update()
        {
            Clicked = null;
            MissClicked = false;
            ObjectClicked = false;
            ZoomCompleted = false;
            // Where a drag began is told once, in the frame the object was taken.
            if (DragObject != null) DragBeginIn = null;

            var blockedByUI = UiManager.IsInputBlockedByUi;
            foreach (var input in _inputs)
            {
                input.Update(blockedByUI);
            }

            foreach (var input in _inputs)
            {
                if (_blocked.Contains(input.GetType()) || !input.IsActive()) continue;
                input.Execute();
                input.SubActive?.ForEach(sub =>
                {
                    if (!_blocked.Contains(sub.GetType()) && sub.IsActive()) sub.Execute();
                });
                if (input.Break()) break;
            }

            // A press released over the map that made no click (a drag) is a miss.
            if (!blockedByUI && Clicked == null && DragObject == null && Input.GetKeyUp(KeyCode.Mouse0))
                MissClicked = true;
        }

        public void Dispose()
        {
            _inputs.Clear();
            _blocked.Clear();
            Clicked = DragObject = DragBeginIn = DragCompleted = null;
        }
    }
}
