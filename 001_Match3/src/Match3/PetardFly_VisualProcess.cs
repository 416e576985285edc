/*
 * Animates the petard flight. A cached prefab chosen by the chip color's integer value moves in a
 * straight line from the start cell to the target cell over the process duration, grows to 1.3
 * times its size at the midpoint and shrinks back. On enter it borrows a sorting order from the
 * shared order keeper, and on exit it returns both the order and the object to their pools.
 */
using Weldavo.Utils;
using UnityEngine;
using Utils;
using static Weldavo.Core.Extensions.LinqExtensions;

namespace Match3
{
    public class PetardFly_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly Vector3 _startPos;
        private readonly Vector3 _endPos;
        private readonly bool _isJam;

        private int _order;

        // constructors
        public PetardFly_VisualProcess(Cell startCell, Cell targetCell, ChipColor color, bool isJam, int duration) : base(duration)
        {
            // The prefab path ends in the color's integer value, so each color has its own prefab.
            // The object stays hidden until the process is entered.
            _go = M3Core.Instance.ResourceManager.GetInstanceFromCache($"Prefabs/Match3Fx/Fly/PREF_Fly_Petard_{(int)color}");
            _go.SetActive(false);

            _isJam = isJam;

            // Both end points use depth -5, so the flight stays in one plane.
            _startPos = Match3Utils.GridToWorld(startCell.Pos.X, startCell.Pos.Y, -5);
            _endPos = Match3Utils.GridToWorld(targetCell.Pos.X, targetCell.Pos.Y, -5);
        }

        // override methods
        protected override void DoOnEnter()
        {
            _go.transform.position = _startPos;
            _go.transform.localScale = Vector3.one;
            _go.SetActive(true);
            _go.GetComponent<PetardLinker>().Initialize(_isJam);

            _order = M3Core.Instance.PetardVisualOrderKeeper.GetFreeOrder();
            // Every sprite, inactive ones included, gets the borrowed order, so the whole petard
            // draws at one order.
            _go.GetComponentsInChildren<SpriteRenderer>(true).Do(a => a.sortingOrder = _order);
        }

        public override void OnUpdate()
        {
            _go.transform.position = Vector3.Lerp(_startPos, _endPos, Progress);

            // t rises from 0 to 1 over the first half of the flight and falls back over the second
            // half. At Progress 0.25, t is 0.5 and the scale is 1.15. At 0.5 the scale peaks at
            // 1.3, and at 0.75 it is back to 1.15.
            var t = Progress;
            if (t > 0.5f) t = 1f - t;
            t /= 0.5f;

            _go.transform.localScale = Vector3.one * Mathf.Lerp(1, 1.3f, t);
        }

        public override void OnExit()
        {
            _go.ReturnToCache();
            M3Core.Instance.PetardVisualOrderKeeper.MarkOrderAsFree(_order);
        }
    }
}
