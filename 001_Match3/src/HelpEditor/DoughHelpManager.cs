using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace HelpEditor
{
    /// <summary>The doughs of a help screen: each one's grid position (from its place under the screen's field) and its dough neighbours.</summary>
    public class DoughHelpManager : MonoBehaviour
    {
        public readonly Dictionary<DoughObjectLinker, IPoint> doughsPositions = new Dictionary<DoughObjectLinker, IPoint>();

        public readonly Dictionary<DoughObjectLinker, DoughObjectLinker.NeighboursInfo> neighboursInfo = new Dictionary<DoughObjectLinker, DoughObjectLinker.NeighboursInfo>();

        void OnEnable()
        {
            doughsPositions.Clear();
            neighboursInfo.Clear();

            foreach (DoughObjectLinker dough in GetComponentsInChildren<DoughObjectLinker>(true))
            {
                IPoint pos = Match3Utils.WorldToGrid(dough.transform.localPosition);
                dough.SetPos(pos);
                doughsPositions.Add(dough, pos);
            }

            foreach (DoughObjectLinker dough in doughsPositions.Keys)
            {
                neighboursInfo.Add(dough, GetNeighboursInfo(dough, IPoint.NAN));
            }
        }

        public bool HaveDoughAt(int x, int y)
        {
            return doughsPositions.ContainsValue(new IPoint(x, y));
        }

        public DoughObjectLinker.NeighboursInfo GetNeighboursInfo(DoughObjectLinker dough, IPoint excludePoint)
        {
            IPoint pos = doughsPositions[dough];
            return new DoughObjectLinker.NeighboursInfo()
            {
                left = HaveDoughAt(pos.X - 1, pos.Y, excludePoint),
                topLeft = HaveDoughAt(pos.X - 1, pos.Y - 1, excludePoint),
                top = HaveDoughAt(pos.X, pos.Y - 1, excludePoint),
                topRight = HaveDoughAt(pos.X + 1, pos.Y - 1, excludePoint),
                right = HaveDoughAt(pos.X + 1, pos.Y, excludePoint),
                bottomRight = HaveDoughAt(pos.X + 1, pos.Y + 1, excludePoint),
                bottom = HaveDoughAt(pos.X, pos.Y + 1, excludePoint),
                bottomLeft = HaveDoughAt(pos.X - 1, pos.Y + 1, excludePoint)
            };
        }

        private bool HaveDoughAt(int x, int y, IPoint excludePoint)
        {
            if (excludePoint != IPoint.NAN && x == excludePoint.X && y == excludePoint.Y)
            {
                return false;
            }

            return HaveDoughAt(x, y);
        }
    }
}
