/*
 * Animates the reshuffle in three equal thirds of the duration: each chip flies from its old cell
 * to the board center, all chips wait there, then each flies out to its new cell. Start and end
 * points are stored in two dictionaries keyed by world position, one built from the old positions
 * and one from the chips' current Pos. The constructor places and plays the reshuffle fx at the
 * board center. OnExit snaps every chip to its new cell, restores the sorting orders saved by the
 * logic process and returns the fx to its cache.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3
{
    public class Reshuffle_VisualProcess : VisualProcessBase
    {
        private readonly Dictionary<Vector3, Chip> _originalPositions;
        private readonly Dictionary<Vector3, Chip> _newPositions;
        private readonly Dictionary<SpriteRenderer, int> _originalSortingOrders;
        private readonly Vector3 _centerPos;
        private readonly GameObject _fx;

        private State _visState;

        // constructors
        public Reshuffle_VisualProcess(Dictionary<IPoint, Chip> originalPositions, Dictionary<SpriteRenderer, int> originalSortingOrders, int duration) : base(duration)
        {
            // For chips with a GameObject the key keeps the object's current z. Otherwise the
            // grid's default depth is used.
            _originalPositions= originalPositions.ToDictionary(k => k.Value.GameObject != null ? Match3Utils.GridToWorld(k.Key.X, k.Key.Y, k.Value.GameObject.transform.position.z) : Match3Utils.GridToWorld(k.Key.X, k.Key.Y), v => v.Value);
            // Destinations come from chip.Pos, which after the shuffle holds each chip's new cell,
            // at the grid's default depth.
            _newPositions= originalPositions.Values.ToDictionary(chip => Match3Utils.GridToWorld(chip.Pos.X, chip.Pos.Y), chip => chip);
            _originalSortingOrders = originalSortingOrders;

            // The center is the midpoint of the world points of the two bounds corners, at depth
            // -7. The fx is placed at -8.
            var minPoint = Match3Utils.GridToWorld(M3Core.Instance.Grid.Bounds.MinX, M3Core.Instance.Grid.Bounds.MinY, -7);
            var maxPoint= Match3Utils.GridToWorld(M3Core.Instance.Grid.Bounds.MaxX, M3Core.Instance.Grid.Bounds.MaxY, -7);

            _centerPos = (minPoint + maxPoint) / 2;
            var placePos = _centerPos;
            placePos.z = -8;

            _fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Reshuffle");
            _fx.transform.position = placePos;
            // The fx is played in the constructor, so it starts when this visual is created rather
            // than when it is entered.
            _fx.GetComponent<ReusableFxBase>().Play(1f);
        }

        // override methods
        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            // The state only moves forward, at most one step per frame, after the current phase's
            // t passes 1.
            switch (_visState)
            {
                case State.FLY_TO_CENTER:
                    FlyToCenter();
                    break;

                case State.WAIT_IN_CENTER:
                    WaitInCenter();
                    break;

                case State.FLY_TO_NEW_POS:
                    FlyToNewPos();
                    break;

                default:
                    break;
            }
        }

        // private methods
        private void FlyToCenter()
        {
            // With a duration of 900 each third is 300, so this t goes from 0 toward 1 as
            // TimeSpent goes from 0 to 300.
            var flyDuration = DurationTime / 3;

            var t = TimeSpent / flyDuration;

            foreach (var kvp in _originalPositions)
            {
                var chip = kvp.Value;
                if (chip.GameObject != null)
                    chip.GameObject.transform.position = Vector3.Lerp(kvp.Key, _centerPos, t);
            }

            // Vector3.Lerp clamps t, so once t passes 1 the chips sit exactly at the center. The
            // phase switches on that same frame.
            if (t > 1)
                _visState = State.WAIT_IN_CENTER;
        }

        private void WaitInCenter()
        {
            var flyDuration = DurationTime / 3;
            var waitDuration = DurationTime / 3;

            // t measures progress through the middle third: with a duration of 900 it runs from 0
            // at TimeSpent 300 to 1 at 600. No chip moves in this phase.
            var t = (TimeSpent - flyDuration) / waitDuration;

            if (t > 1)
                _visState = State.FLY_TO_NEW_POS;
        }

        private void FlyToNewPos()
        {
            var flyDuration = DurationTime / 3;
            var waitDuration = DurationTime / 3;
            var flyFromCenterDuration = DurationTime / 3;

            // t runs from 0 at two thirds of the duration to 1 at the end. k is 0, so every chip
            // uses the same t and all of them arrive together.
            var t = (TimeSpent - flyDuration - waitDuration) / flyFromCenterDuration;
            var k = 0;

            foreach (var kvp in _newPositions)
            {
                if (kvp.Value.GameObject != null)
                    kvp.Value.GameObject.transform.position = Vector3.Lerp(_centerPos, kvp.Key, t - k);
            }
        }

        public override void OnExit()
        {
            // Snapping places each chip exactly on its cell, even if the last update stopped
            // before t reached 1.
            foreach (var kvp in _newPositions)
            {
                if (kvp.Value.GameObject != null)
                    kvp.Value.GameObject.transform.position = kvp.Key;
            }

            foreach (var kvp in _originalSortingOrders)
            {
                // Renderers destroyed in the meantime compare equal to null in Unity and are
                // skipped.
                if (kvp.Key != null)
                    kvp.Key.sortingOrder = kvp.Value;
            }

            _fx.GetComponent<ReusableObject>().ReturnToCache();
        }

        // Nested classes
        private enum State
        {
            FLY_TO_CENTER = 0,
            WAIT_IN_CENTER = 1,
            FLY_TO_NEW_POS= 2
        }
    }
}
