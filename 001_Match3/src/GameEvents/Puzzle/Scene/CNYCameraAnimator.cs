using System;
using DG.Tweening;
using UnityEngine;

namespace GameEvents.Puzzle.Scene
{
    // Moves the puzzle scene's camera between the puzzle and the lantern.
    public class CNYCameraAnimator : MonoBehaviour
    {
        public enum State
        {
            Puzzle,
            Lantern,
            AllDisabled
        }

        public Transform Camera;
        public Transform PuzzlePoint;
        public Transform LanternPoint;
        public float Duration = 0.6f;
        public Ease Ease = Ease.OutQuad;

        public State CurrentState { get; private set; } = State.Puzzle;

        public void SetPuzzlePosition()
        {
            Camera.position = PuzzlePoint.position;
            CurrentState = State.Puzzle;
        }

        public void MoveToLantern(Action onComplete)
        {
            MoveTo(LanternPoint, State.Lantern, onComplete);
        }

        public void MoveToPuzzle(Action onComplete)
        {
            MoveTo(PuzzlePoint, State.Puzzle, onComplete);
        }

        private void MoveTo(Transform point, State state, Action onComplete)
        {
            Camera.DOKill();
            Camera.DOMove(point.position, Duration).SetEase(Ease).OnComplete(() =>
            {
                CurrentState = state;
                onComplete?.Invoke();
            });
        }
    }
}
