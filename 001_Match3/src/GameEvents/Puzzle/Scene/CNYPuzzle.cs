/*
 * Shows a puzzle picture made of parts and connecting lines from the ids of completed parts.
 * Completed parts are shown, lines whose parts are all completed are hidden, and coins are placed
 * over parts still open. AdjustIdsToParts numbers the parts so that ids match list indexes.
 * AnimateOpenPuzzlePart reveals one part at runtime, fades out the lines it completes, then calls
 * back.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace GameEvents.Puzzle.Scene
{
    public class CNYPuzzle : MonoBehaviour
    {
        public List<CNYPuzzlePart> Parts = new List<CNYPuzzlePart>();
        public List<CNYPuzzleLine> Lines = new List<CNYPuzzleLine>();

        public void Initialize(List<int> ids, GameObject coinPrefab)
        {
            foreach (var cnyPuzzlePart in Parts)
            {
                SetPartState(ids, cnyPuzzlePart);
                var completed = ids.Contains(cnyPuzzlePart.Id);
                UpdateCoins(coinPrefab, cnyPuzzlePart, completed);
            }
        }

        [Button]
        public void CreateCoinRoots()
        {
            foreach (var cnyPuzzlePart in Parts)
            {
                // Adds a reset child transform under each part that lacks one, and leaves existing
                // roots as they are.
                if (cnyPuzzlePart.CoinRoot == null)
                {
                    var root = new GameObject("Coin root");
                    root.transform.SetParentAndReset(cnyPuzzlePart.transform);
                    cnyPuzzlePart.CoinRoot = root.transform;
                }
            }
        }

        private List<CNYPuzzleLine> SetPartState(List<int> ids, CNYPuzzlePart cnyPuzzlePart)
        {
            var completed = ids.Contains(cnyPuzzlePart.Id);
            cnyPuzzlePart.SetVisibility(completed);
            var activeLines = new List<CNYPuzzleLine>();
            foreach (var cnyPuzzleLine in Lines)
            {
                //if all parts the line requires are active
                var lineActive =
                    cnyPuzzleLine.Parts.TrueForAll(part => ids.Contains(part.Id));
                if (cnyPuzzleLine.gameObject.activeSelf & lineActive)
                {
                    activeLines.Add(cnyPuzzleLine);
                }

                // A line stays visible while any of its parts is incomplete and is hidden once all
                // are complete. A line with no parts counts as complete and is hidden.
                cnyPuzzleLine.gameObject.SetActive(!lineActive);
            }

            return activeLines;
        }

        private void UpdateCoins(GameObject coinPrefab, CNYPuzzlePart cnyPuzzlePart, bool completed)
        {
            if (!completed)
            {
                var coinInstanceTransform = cnyPuzzlePart.InsertCoin(coinPrefab);
                if (coinInstanceTransform != null)
                {
                    // The coin is parented to the puzzle root rather than the part's coin root.
                    coinInstanceTransform.transform.SetParent(transform);
                }
            }

            // The coin shows only for incomplete parts, so an existing coin is hidden when its
            // part completes.
            cnyPuzzlePart.SetCoinVisibility(!completed);
        }

        public void InsertCoins(GameObject coinPrefab)
        {
            foreach (var cnyPuzzlePart in Parts)
            {
                var coinInstanceTransform = cnyPuzzlePart.InsertCoin(coinPrefab);
                if (coinInstanceTransform != null)
                {
                    coinInstanceTransform.transform.SetParent(transform);
                }
            }
        }

        /// <summary>
        /// Reactivates every part and line object, but does not reset part renderers, colliders or
        /// the Visible flag.
        /// </summary>
        public void Restore()
        {
            foreach (var cnyPuzzlePart in Parts)
            {
                cnyPuzzlePart.gameObject.SetActive(true);
            }

            foreach (var line in Lines)
            {
                line.gameObject.SetActive(true);
            }
        }

        [Button]
        private void OnValidate()
        {
            GetComponentsInChildren(true, Parts);
            GetComponentsInChildren(true, Lines);
        }

        [Button]
        private void AdjustIdsToParts()
        {
            // Ids follow list order. For example, the third part becomes Id 2 and is named Part:2.
            var index = 0;
            foreach (var part in Parts)
            {
                part.Id = index;
                part.name = $"Part:{index}";
                index++;
            }
        }

        private void OnDrawGizmos()
        {
            foreach (var line in Lines)
            {
                foreach (var linePart in line.Parts)
                {
                    Gizmos.DrawLine(linePart.GetCoinRoot().position, line.transform.position);
                }
            }
        }

        public void AnimateOpenPuzzlePart(CNYPuzzlePart part, Action complete)
        {
            // The part is enabled and then made transparent, so it can fade to white over one
            // second.
            part.SetVisibility(true);
            part.MeshRenderer.material.color = Color.clear;

            const float animDuration = 1;
            // A line qualifies if it is active, not yet animated, includes this part, and now has
            // every part visible, meaning this part was the last one missing.
            var linesToAnimateOpacity = Lines.Where(line =>
                line.gameObject.activeSelf && line.Animated == false && line.Parts.Contains(part))
                .Where(line => line.Parts.TrueForAll(puzzlePart => puzzlePart.IsVisible()));

            var animSeq = DOTween.Sequence();
            animSeq.Insert(0, part.MeshRenderer.material.DOColor(Color.white, animDuration));
            foreach (var line in linesToAnimateOpacity)
            {
                if (!line.Animated)
                {
                    line.Animated = true;
                    line.gameObject.SetActive(true);
                    var lineMaterial = line.MeshRenderer.material;
                    // Inserting at time 0 runs the line fades alongside the part fade, and the
                    // Animated flag keeps a line from fading twice.
                    animSeq.Insert(0, lineMaterial.DOColor(Color.clear, animDuration));
                }
            }

            // The callback is appended after the one-second fades, so complete runs only once they
            // finish.
            animSeq.AppendCallback(() =>
            {
                complete?.Invoke();
            });
        }
    }
}
