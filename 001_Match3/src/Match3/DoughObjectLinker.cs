/*
 * Builds the look of one dough cell out of separate sprite pieces, chosen by which of the eight
 * surrounding grid cells also hold dough. Awake collects the pieces, hides them and may show the
 * two decorative bubbles at random. SetNewLevel or UpdateVisual then checks RootChip's models for
 * a bonus chip (which turns on the hill sprite), asks the DoughManager about each neighbour of
 * Pos, enables the chosen pieces and resizes the background tile. Pos must be set through SetPos
 * before any refresh. The Help_ methods take a neighbour snapshot from the caller instead of
 * querying the grid.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3 {
    public class DoughObjectLinker : MultiLevelObjectLinker {
        public List<GoByLevel> Objects_WithChip;
        /// <summary>
        /// Recomputed on every UpdateVisual; true when any of RootChip's models is one of the
        /// listed bonus chip types. Help_UpdateVisual forces it to false.
        /// </summary>
        [System.NonSerialized]
        public bool haveChipUnder;
        /// <summary>
        /// Not serialized, so it holds nothing useful until SetPos runs. GetNeighboursInfo offsets
        /// from it, so call SetPos before UpdateVisual.
        /// </summary>
        [System.NonSerialized]
        public IPoint Pos;

        /// <summary>
        /// These twenty-two pieces, and no other sprites, go into allObjs; hill, tile and the
        /// bubbles are handled on their own.
        /// </summary>
        [SerializeField]
        private SpriteRenderer line_left_bottom, line_left_top, line_top_left, line_top_right,
            line_right_top, line_right_bottom, line_bottom_right, line_bottom_left;
        [SerializeField]
        private SpriteRenderer outer_left_bottom, outer_left_top, outer_right_top, outer_right_bottom;
        [SerializeField]
        private SpriteRenderer inner_left_bottom, inner_left_top, inner_right_top, inner_right_bottom;
        [SerializeField]
        private SpriteRenderer connector_left_top, connector_right_top;
        [SerializeField]
        private SpriteRenderer center_left_bottom, center_left_top, center_right_top, center_right_bottom;
        [SerializeField]
        private SpriteRenderer hill, tile;
        [SerializeField]
        private SpriteRenderer bubble_topLeft, bubble_bottomRight;
        public SpriteMask mask;

        /// <summary>
        /// Null until InitObjsCollection runs, so SetMaskInteraction and UpdateVisual need Awake or
        /// Help_Init to have run first.
        /// </summary>
        private List<SpriteRenderer> allObjs;

        /// <summary>
        /// The four side lists hold ten pieces each and the four corner lists five each; they
        /// overlap, so line_left_top is in LeftObjs, TopObjs and LeftTopObjs.
        /// </summary>
        [System.NonSerialized]
        public List<SpriteRenderer> LeftObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> TopObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> RightObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> BottomObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> LeftBottomObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> LeftTopObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> RightTopObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> RightBottomObjs;
        [System.NonSerialized]
        public List<SpriteRenderer> InnerCorners;
        [System.NonSerialized]
        public List<SpriteRenderer> Connectors;

        /// <summary>
        /// The pieces enabled by the last refresh, including hill when a bonus chip sits under the
        /// dough.
        /// </summary>
        [System.NonSerialized]
        public List<SpriteRenderer> activeObjects;

        protected override void Awake() {
            // base.Awake computes MinLevel and MaxLevel from Objects, which AdaptLevel in
            // SetNewLevel relies on.
            base.Awake();

            InitObjsCollection();

            // Random.value > 0.95 shows the top-left bubble about one time in twenty; the
            // bottom-right one is tested separately at about one in ten.
            bubble_topLeft.gameObject.SetActive(Random.value > 0.95f);
            bubble_bottomRight.gameObject.SetActive(Random.value > 0.9f);
        }

        public void SetMaskInteraction(bool enabled) {
            // allObjs lacks hill, tile and the bubbles, so the following lines switch those by
            // hand.
            allObjs.Do_iter(a => a.maskInteraction = enabled ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None);
            hill.maskInteraction = enabled ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
            tile.maskInteraction = enabled ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
            bubble_topLeft.maskInteraction = enabled ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
            bubble_bottomRight.maskInteraction = enabled ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
        }

        public void InitObjsCollection() {
            allObjs = new List<SpriteRenderer>() {
                line_left_bottom, line_left_top, line_top_left, line_top_right,
                line_right_top, line_right_bottom, line_bottom_right, line_bottom_left,
                outer_left_bottom, outer_left_top, outer_right_top, outer_right_bottom,
                inner_left_bottom, inner_left_top, inner_right_top, inner_right_bottom,
                connector_left_top, connector_right_top,
                center_left_bottom, center_left_top, center_right_top, center_right_bottom,
            };

            LeftObjs = new List<SpriteRenderer>() {
                line_left_bottom, line_left_top, line_top_left, line_bottom_left,
                outer_left_bottom, outer_left_top, inner_left_bottom, inner_left_top,
                center_left_bottom, center_left_top
            };
            TopObjs = new List<SpriteRenderer>() {
                line_left_top, line_top_left, line_top_right, line_right_top,
                outer_left_top, outer_right_top, inner_left_top, inner_right_top,
                center_left_top, center_right_top,
            };
            RightObjs = new List<SpriteRenderer>() {
                line_top_right, line_right_top, line_right_bottom, line_bottom_right,
                outer_right_top, outer_right_bottom, inner_right_top, inner_right_bottom,
                center_right_top, center_right_bottom,
            };
            BottomObjs = new List<SpriteRenderer>() {
                line_left_bottom, line_right_bottom, line_bottom_right, line_bottom_left,
                outer_left_bottom, outer_right_bottom, inner_left_bottom, inner_right_bottom,
                center_left_bottom, center_right_bottom
            };
            LeftBottomObjs = new List<SpriteRenderer>() {
                line_left_bottom, line_bottom_left, outer_left_bottom, inner_left_bottom, center_left_bottom
            };
            LeftTopObjs = new List<SpriteRenderer>() {
                line_left_top, line_top_left, outer_left_top, inner_left_top, center_left_top
            };
            RightTopObjs = new List<SpriteRenderer>() {
                line_top_right, line_right_top, outer_right_top, inner_right_top, center_right_top
            };
            RightBottomObjs = new List<SpriteRenderer>() {
                line_right_bottom, line_bottom_right, outer_right_bottom, inner_right_bottom, center_right_bottom
            };
            InnerCorners = new List<SpriteRenderer>() {
                inner_left_bottom, inner_left_top, inner_right_top, inner_right_bottom
            };
            Connectors = new List<SpriteRenderer>() {
                connector_left_top, connector_right_top
            };

            // Every piece starts hidden; only a later refresh turns the chosen ones back on.
            allObjs.Do_iter(a => a.gameObject.SetActive(false));
        }

        /// <summary>
        /// Does not call base.SetNewLevel, so Objects entries are never toggled, and nextIdleTime =
        /// float.MaxValue keeps Update from ever playing an idle animation.
        /// </summary>
        public override void SetNewLevel(int newLevel) {
            newLevel = AdaptLevel(newLevel);
            this.curLevel = newLevel;
            this.nextIdleTime = float.MaxValue;

            UpdateVisual();
        }

        public void UpdateVisual() {
            // A missing piece reference aborts the whole refresh before anything is hidden,
            // leaving the previous look as it was.
            if (allObjs.Any(a => a == null)) {
                return;
            }

            haveChipUnder = RootChip.Models.Any(a => a != null
                && (a is ChipModelBonusAccumulatedBomb ||
                    a is ChipModelBonusBlast ||
                    a is ChipModelBonusBomb ||
                    a is ChipModelBonusCross ||
                    a is ChipModelArrow ||
                    a is ChipModelPetard ||
                    a is ChipModelAddMoves));

            // hill is outside allObjs, so it is hidden here on its own; GetActiveObjects adds it
            // back when haveChipUnder is true.
            hill.gameObject.SetActive(false);
            allObjs.Do_iter(a => a.gameObject.SetActive(false));

            var activeObjs = GetActiveObjects(haveChipUnder);
            activeObjs.Do_iter(a => {
                               Enable(a);
                               // Restores an opaque white tint on each enabled piece.
                               a.color = new Color(1, 1, 1, 1);
                           });

            this.activeObjects = activeObjs;

            UpdateBubbleTile();
        }

        /// <summary>
        /// Shrinks the background tile on each side with no dough and shifts it so that side's edge
        /// moves in. Example: neither left nor right neighbour gives size.x = 1.5 - 0.085481 -
        /// 0.07779 = 1.336729 and x = 0.0427 - 0.0389 = 0.0038. Position z stays -5.
        /// </summary>
        void UpdateBubbleTile(NeighboursInfo neighboursInfo = null) {
            var v3pos = new Vector3(0, 0, -5);
            var tileSize = new Vector2(1.5f, 1.5f);

            // Without a snapshot the grid is queried live, with no cell excluded.
            if (neighboursInfo == null) {
                neighboursInfo = GetNeighboursInfo(IPoint.NAN);
            }

            if (!neighboursInfo.left) {
                tileSize.x -= 0.085481f;
                v3pos.x += 0.0427f;
            }

            if (!neighboursInfo.top) {
                tileSize.y -= 0.121099f;
                v3pos.y += -0.0605f;
            }

            if (!neighboursInfo.right) {
                tileSize.x -= 0.07779f;
                v3pos.x += -0.0389f;
            }

            if (!neighboursInfo.bottom) {
                tileSize.y -= 0.160278f;
                v3pos.y += 0.0801f;
            }

            tile.transform.localPosition = v3pos;
            tile.size = tileSize;
        }

        List<SpriteRenderer> GetActiveObjects(bool haveChipUnder) {
            NeighboursInfo neighboursInfo = GetNeighboursInfo(IPoint.NAN);

            return GetActiveObjects(haveChipUnder, neighboursInfo);
        }

        /// <summary>
        /// Picks one piece per quadrant, plus extra corner pieces. For the top-left quadrant: left
        /// and top both dough gives center_left_top, left only gives line_top_left, top only gives
        /// line_left_top, neither gives outer_left_top. Example: left and top set, topLeft clear,
        /// nothing else gives center_left_top, line_bottom_left, line_right_top, outer_right_bottom
        /// and inner_left_top.
        /// </summary>
        public List<SpriteRenderer> GetActiveObjects(bool haveChipUnder, NeighboursInfo neighboursInfo) {
            var objs = new List<SpriteRenderer>();

            if (haveChipUnder) {
                objs.Add(hill);
            }

            // A cell with no dough on any of the eight sides shows only the four outer corners,
            // plus hill when set.
            if (!neighboursInfo.HaveAnyNeighbourDough()) {
                objs.Add(outer_left_bottom);
                objs.Add(outer_left_top);
                objs.Add(outer_right_top);
                objs.Add(outer_right_bottom);

                return objs;
            }

            if (neighboursInfo.left) {
                if (neighboursInfo.top) {
                    objs.Add(center_left_top);
                }
                else {
                    objs.Add(line_top_left);
                }

                if (neighboursInfo.bottom) {
                    objs.Add(center_left_bottom);
                }
                else {
                    objs.Add(line_bottom_left);
                }
            }
            else {
                if (neighboursInfo.top) {
                    objs.Add(line_left_top);
                }
                else {
                    objs.Add(outer_left_top);
                }

                if (neighboursInfo.bottom) {
                    objs.Add(line_left_bottom);
                }
                else {
                    objs.Add(outer_left_bottom);
                }
            }

            if (neighboursInfo.right) {
                if (neighboursInfo.top) {
                    objs.Add(center_right_top);
                }
                else {
                    objs.Add(line_top_right);
                }

                if (neighboursInfo.bottom) {
                    objs.Add(center_right_bottom);
                }
                else {
                    objs.Add(line_bottom_right);
                }
            }
            else {
                if (neighboursInfo.top) {
                    objs.Add(line_right_top);
                }
                else {
                    objs.Add(outer_right_top);
                }

                if (neighboursInfo.bottom) {
                    objs.Add(line_right_bottom);
                }
                else {
                    objs.Add(outer_right_bottom);
                }
            }


            // A connector is used when a diagonal cell has dough but both sides next to it do not.
            // Only the two top diagonals get one.
            if (!neighboursInfo.top && !neighboursInfo.left && neighboursInfo.topLeft) {
                objs.Add(connector_left_top);
            }

            if (!neighboursInfo.top && !neighboursInfo.right && neighboursInfo.topRight) {
                objs.Add(connector_right_top);
            }

            // An inner corner fills the notch where both sides have dough but the diagonal between
            // them does not; all four diagonals are checked.
            if (neighboursInfo.top && neighboursInfo.left && !neighboursInfo.topLeft) {
                objs.Add(inner_left_top);
            }

            if (neighboursInfo.top && neighboursInfo.right && !neighboursInfo.topRight) {
                objs.Add(inner_right_top);
            }

            if (neighboursInfo.bottom && neighboursInfo.right && !neighboursInfo.bottomRight) {
                objs.Add(inner_right_bottom);
            }

            if (neighboursInfo.bottom && neighboursInfo.left && !neighboursInfo.bottomLeft) {
                objs.Add(inner_left_bottom);
            }


            return objs;
        }

        /// <summary>
        /// Y - 1 is treated as top and Y + 1 as bottom, so rows count downward. Each of the eight
        /// checks goes to HaveDoughAt with the same exclusion.
        /// </summary>
        public NeighboursInfo GetNeighboursInfo(IPoint excludePoint) {
            var neighborsInfo = new NeighboursInfo() {
                left = HaveDoughAt(Pos.X - 1, Pos.Y, excludePoint),
                topLeft = HaveDoughAt(Pos.X - 1, Pos.Y - 1, excludePoint),
                top = HaveDoughAt(Pos.X, Pos.Y - 1, excludePoint),
                topRight = HaveDoughAt(Pos.X + 1, Pos.Y - 1, excludePoint),
                right = HaveDoughAt(Pos.X + 1, Pos.Y, excludePoint),
                bottomRight = HaveDoughAt(Pos.X + 1, Pos.Y + 1, excludePoint),
                bottom = HaveDoughAt(Pos.X, Pos.Y + 1, excludePoint),
                bottomLeft = HaveDoughAt(Pos.X - 1, Pos.Y + 1, excludePoint)
            };

            return neighborsInfo;
        }

        public class NeighboursInfo {
            public bool left;
            public bool topLeft;
            public bool top;
            public bool topRight;
            public bool right;
            public bool bottomRight;
            public bool bottom;
            public bool bottomLeft;

            public bool HaveAnyNeighbourDough() {
                return left || topLeft || top || topRight
                    || right || bottomRight || bottom || bottomLeft;
            }
        }

        void Enable(SpriteRenderer renderer) {
            renderer.gameObject.SetActive(true);
        }

        /// <summary>
        /// The excluded cell reads as having no dough, even if the DoughManager still reports it.
        /// IPoint.NAN turns the exclusion off.
        /// </summary>
        bool HaveDoughAt(int x, int y, IPoint excludePoint) {
            if (excludePoint != IPoint.NAN &&
                x == excludePoint.X && y == excludePoint.Y) {
                return false;
            }

            return M3Core.Instance.OnGridStableManagers.DoughManager.DoughExists(x, y);
        }

        public void SetPos(IPoint pos) {
            this.Pos = pos;
        }

        [ContextMenu("Help_Init")]
        public void Help_Init(bool haveBubble) {
            InitObjsCollection();

            bubble_topLeft.gameObject.SetActive(haveBubble);
            bubble_bottomRight.gameObject.SetActive(false);
        }

        /// <summary>
        /// Mirrors UpdateVisual but takes neighbours from the argument, never shows the hill, and
        /// passes the same snapshot on to UpdateBubbleTile.
        /// </summary>
        public void Help_UpdateVisual(NeighboursInfo neighboursInfo) {
            if (allObjs.Any(a => a == null)) {
                return;
            }

            haveChipUnder = false;

            hill.gameObject.SetActive(false);
            allObjs.Do_iter(a => a.gameObject.SetActive(false));

            var activeObjs = GetActiveObjects(haveChipUnder, neighboursInfo);
            activeObjs.Do_iter(a => {
                                   Enable(a);
                                   a.color = new Color(1, 1, 1, 1);
                               });

            this.activeObjects = activeObjs;

            UpdateBubbleTile(neighboursInfo);
        }
    }
}
