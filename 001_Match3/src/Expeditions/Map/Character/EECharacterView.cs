/*
 * Drives a character's look on the map: it fades the material in and out, turns the model about
 * the vertical axis, and moves it along grid paths. It also switches between the Walk, Idle and
 * Digging animator states. Durations and speeds are read through the TEMP_ delegates each time
 * they are used, so those must be assigned before any fade, turn or move starts. Turns and moves
 * keep their coroutine handles, so a new request stops the one in progress; fades are not tracked
 * and can overlap. A path move runs one segment coroutine per cell and waits for it to finish
 * before starting the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.Helpers;
using UniRx;
using UnityEngine;

namespace Expeditions.Map.Character
{
    public class EECharacterView : MonoBehaviour
    {
        public Animator animator;
        public Transform rotationRoot;
        public SkinnedMeshRenderer renderer;
        
        /// <summary>
        /// The outer path coroutine; while it runs it owns the segment coroutine stored in
        /// moveFromCellToCellCoroutine.
        /// </summary>
        Coroutine moveCoroutine;
        Coroutine moveFromCellToCellCoroutine;
        Coroutine rotationCoroutine;

        float SHOW_HIDE_DURATION => TEMP_SHOW_HIDE_DURATION.Invoke();
        float ROTATION_DURATION => TEMP_ROTATION_DURATION.Invoke();
        float WALK_SPEED => TEMP_WALK_SPEED.Invoke();
        float WALK_ANIM_SPEED => TEMP_WALK_ANIM_SPEED.Invoke();
        
        public Func<float> TEMP_SHOW_HIDE_DURATION;
        public Func<float> TEMP_ROTATION_DURATION;
        public Func<float> TEMP_WALK_SPEED;
        public Func<float> TEMP_WALK_ANIM_SPEED;
        
        /// <summary>
        /// Fades alpha from 1 to 0 while walking and turning toward the given angle; the callback
        /// fires when the fade ends, not when the turn ends.
        /// </summary>
        public void Hide(float rotation, Action callback)
        {
            var startColor = Color.white;
            var targetColor = new Color(1f, 1f, 1f, 0f);
            
            PlayWalkAnimation();
            Rotate(rotation, null);
            StartCoroutine(ChangeColorCoroutine(startColor, targetColor, callback));
        }
        
        public void Rotate(float rotation, Action callback)
        {
            // Brings a negative target to 0 or above, so -45 becomes 315.
            while (rotation < 0)
            {
                rotation += 360;
            }
            
            var startRotationY = rotationRoot.localEulerAngles.y;
            while (startRotationY < 0)
            {
                startRotationY += 360;
            }

            // Picks the shorter arc. For a start of 350 and a target of 10, the difference of 340
            // moves the start to -10, so the lerp covers 20 degrees. For a start of 10 and a
            // target of 350, the target becomes -10 instead.
            if (startRotationY - rotation > 180f)
            {
                startRotationY -= 360;
            }
            
            if (startRotationY - rotation < -180f)
            {
                rotation -= 360;
            }

            var startRotation = new Vector3(0, startRotationY , 0);
            var targetRotation = new Vector3(0, rotation, 0);
            
            // Stops a running turn so the new turn replaces it rather than competing for the
            // rotation.
            if (rotationCoroutine != null)
            {
                StopCoroutine(rotationCoroutine);
                rotationCoroutine = null;
            }

            rotationCoroutine = StartCoroutine(RotateCoroutine(startRotation, targetRotation, callback));
        }

        public void RotateInstant(float rotation)
        {
            rotationRoot.localEulerAngles = new Vector3(0, rotation , 0);
        }

        public void Show(Action callback)
        {
            var startRotation = rotationRoot.localEulerAngles;
            
            var startColor = new Color(1f, 1f, 1f, 0);
            var targetColor = Color.white;
            // Idle plays only after the fade finishes, and the caller's callback runs after it.
            StartCoroutine(ChangeColorCoroutine(startColor, targetColor, () =>
            {
                PlayIdleAnimation();
                callback.CallSafe();
            }));
        }

        IEnumerator RotateCoroutine(Vector3 startRotation, Vector3 targetRotation, Action callback)
        {
            var time = 0f;
            var progress = 0f;
            while (progress < 1f)
            {
                time += Time.deltaTime;
                // Progress grows with elapsed frame time and is clamped, so the last step lands
                // exactly on 1 and ends the loop; the target is then set again to remove any
                // rounding.
                progress = Mathf.Clamp01(time / ROTATION_DURATION);
                rotationRoot.localEulerAngles = Vector3.Lerp(startRotation, targetRotation, progress);
                yield return new WaitForEndOfFrame();
            }

            rotationRoot.localEulerAngles = targetRotation;
            rotationCoroutine = null;
            
            callback.CallSafe();
        }

        IEnumerator ChangeColorCoroutine(Color startColor, Color targetColor, Action callback)
        {
            var time = 0f;
            var progress = 0f;
            while (progress < 1f)
            {
                time += Time.deltaTime;
                progress = Mathf.Clamp01(time / SHOW_HIDE_DURATION);
                // Renderer.material gives this renderer its own material instance, so the fade
                // changes only this character.
                renderer.material.color = Color.Lerp(startColor, targetColor, progress);
                yield return new WaitForEndOfFrame();
            }

            renderer.material.color = targetColor;
            
            callback.CallSafe();
        }

        public void PlayWalkAnimation()
        {
            animator.Play("Walk");
            animator.speed = WALK_ANIM_SPEED;
        }

        public void PlayUseObjectAnimation(Action callback)
        {
            animator.Play("Digging");
            animator.speed = 1.0f;
            
            // The callback is scheduled for the length reported for the Digging clip, played at
            // speed 1 so that the timing matches.
            Observable.Timer(TimeSpan.FromSeconds(animator.GetAnimationClipLength("Digging")))
                .Subscribe(l =>
                {
                    callback.CallSafe();
                });
        }

        public void PlayIdleAnimation()
        {
            animator.Play("Idle");
            animator.speed = 1.0f;
        }

        public void Move(Vector2 pos_from, Vector2 pos_to, Action updateCallback, Action finishCallback)
        {
            PlayWalkAnimation();
            
            var endCallback = new Action(() =>
            {
                PlayIdleAnimation();
                finishCallback.CallSafe();
            });

            // Both the path move and the single segment are stopped, so a new move always replaces
            // whatever move is running.
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
                moveCoroutine = null;
            }

            if (moveFromCellToCellCoroutine != null)
            {
                StopCoroutine(moveFromCellToCellCoroutine);
                moveFromCellToCellCoroutine = null;
            }

            moveFromCellToCellCoroutine = StartCoroutine(MoveCoroutine(pos_from, pos_to, updateCallback, endCallback));
        }

        public void Move(List<GridPosition> path, EEMapHolder map, Action updateCallback, Action finishCallback)
        {
            PlayWalkAnimation();

            var endCallback = new Action(() =>
            {
                PlayIdleAnimation();
                finishCallback.CallSafe();
            });

            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
                moveCoroutine = null;
            }

            if (moveFromCellToCellCoroutine != null)
            {
                StopCoroutine(moveFromCellToCellCoroutine);
                moveFromCellToCellCoroutine = null;
            }

            moveCoroutine = StartCoroutine(MoveCoroutine(path, map, updateCallback, endCallback));
        }

        IEnumerator MoveCoroutine(List<GridPosition> path, EEMapHolder map, Action updateCallback, Action finishCallback)
        {
            // Starts at index 1 because each step walks from the previous cell to path[i]. A path
            // with fewer than two cells finishes at once but still plays Idle and calls the finish
            // callback.
            for (var i = 1; i < path.Count; i++)
            {
                var prev = path[i - 1];
                var cur = path[i];

                // Each segment starts from the current position rather than the previous cell's
                // world position, so the walk carries on from wherever the character stands.
                var pos_from = (Vector2)transform.position;
                var pos_to = (Vector2)map.Grid.ToWorldPosition(cur);
                var angle = Mathf.Atan2(cur.Y - prev.Y, cur.X - prev.X) * Mathf.Rad2Deg;
                // Turns the grid step into a heading. A step of +1 in X gives 0 degrees, which
                // becomes 45; a step of +1 in Y gives 90, which becomes -45 and then 315 inside
                // Rotate.
                angle = -angle + 45;
                
                Rotate(angle, null);

                if (moveFromCellToCellCoroutine != null)
                {
                    StopCoroutine(moveFromCellToCellCoroutine);
                    moveFromCellToCellCoroutine = null;
                }
                
                moveFromCellToCellCoroutine = StartCoroutine(MoveCoroutine(pos_from, pos_to, updateCallback, null));
                // Yielding the Coroutine waits until that segment has reached its cell.
                yield return moveFromCellToCellCoroutine;
            }

            moveCoroutine = null;
            finishCallback.CallSafe();
        }

        IEnumerator MoveCoroutine(Vector2 pos_from, Vector2 pos_to, Action updateCallback, Action finishCallback)
        {
            // Duration follows distance, so a distance of 2 at WALK_SPEED 4 takes 0.5 seconds. A
            // distance of zero gives an infinite ratio, which clamps to 1 on the first frame.
            var duration = Vector2.Distance(pos_from, pos_to) / WALK_SPEED;

            var time = 0f;
            var progress = 0f;
            while (progress < 1f)
            {
                time += Time.deltaTime;
                progress = Mathf.Clamp01(time / duration);
                // Only x and y are interpolated; z keeps its current value so the character's
                // depth does not change.
                transform.position = new Vector3
                (
                    Mathf.Lerp(pos_from.x, pos_to.x, progress),
                    Mathf.Lerp(pos_from.y, pos_to.y, progress),
                    transform.position.z
                );
                // Runs every frame of the segment, after the new position has been set.
                updateCallback.CallSafe();
                yield return new WaitForEndOfFrame();
            }
            transform.position = new Vector3(pos_to.x, pos_to.y, transform.position.z);

            moveFromCellToCellCoroutine = null;
            finishCallback.CallSafe();
        }
    }
}
