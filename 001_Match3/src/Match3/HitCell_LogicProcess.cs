/*
 * Applies one hit from a given reason to a grid cell and starts every consequence as a further
 * logic process. DoOnEnter first handles effects that apply even without a hittable chip (walls,
 * jam, tuner tile), then asks the top chip model to CheckHit. A Destroyed result notifies the
 * tournament, wow and tutorial managers, charges mechanisms and the accumulated bomb, and calls
 * OnDestroy; a Hitted result calls OnHit. If the chip is gone afterwards, the hit spreads to
 * orthogonal neighbours, the tile and the wax, and walls are hit last. The process has zero
 * duration and no visual.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Match3
{
    public class HitCell_LogicProcess : ImmidiateProcessBase
    {
        private readonly Cell _cell;
        private readonly HitReasonBase _hitReason;
        private readonly HitGroupInfo _hitGroup;

        public HitCell_LogicProcess(Cell cell, HitReasonBase hitReason, HitGroupInfo hitGroup = null)
        {
            _cell = cell;
            _hitReason = hitReason;
            _hitGroup = hitGroup;
        }

        protected override void DoOnEnter()
        {
            // Only an empty cell takes this path, and such a cell then returns at the hittability
            // check below, so its walls are hit here and not in the final wall step.
            bool needProccessContainingChip = _cell.Chip == null
                                              && _hitReason.ShouldHitNeighboursWallsOfTargetAnyway()
                                              && _hitReason.CanHitNeighboursWallsOfTarget();

            if (needProccessContainingChip)
            {
                HitWalls(_cell.Pos, _hitReason.direction);
            }

            // Jam spreads from an empty cell or from a chip whose top model asks for it; CreateJam
            // still adds nothing if the reason declines or jam is already there.
            bool canProceedWithChip = _cell.Chip == null || _cell.Chip.TopModel.DoSpredJamOnHit();
            if (canProceedWithChip)
            {
                CreateJam(_hitReason, _cell.Pos);
            }

            if (_cell.Chip != null && _cell.Chip.TopModel.DoHitTunerTileOnHit())
            {
                HitTile();
            }

            // A cell with no chip, a chip that cannot be hit now, or a chip that rejects this
            // reason is reported to the tournament as not destroyed and gets no further handling.
            if (_cell.Chip == null || !_cell.Chip.CanBeHittedNow() || !_cell.Chip.IsHittableByHitReason(_hitReason))
            {
                M3Core.Instance.TournamentManager.HandleCellHit(_cell, _hitGroup, false);
                return;
            }

            // These flags are read before CheckHit because a destroying hit can remove the chip,
            // after which its properties and top model are gone. destroyTile covers chips that hit
            // the tile on destruction but not on every hit, so the tile is hit once either way.
            bool destroyTile = _cell.Chip.DoHitTunerTileOnDestroy() && !_cell.Chip.TopModel.DoHitTunerTileOnHit();
            bool containsBlocker = _cell.Chip.HasAnyBlocker() || _cell.Chip.Properties.IsChocolate || _cell.Chip.Properties.HasHoney
                                                              || _cell.Chip.Properties.HasDough || _cell.Chip.Properties.HasBlock || _cell.Chip.Properties.IsLicoriceStatic;

            // Records whether the chip was a bomb, blast or cross bonus; this is used later to
            // stop explosions from also hitting neighbours through this cell.
            bool curChipBombOrBlast = _cell.Chip.TopModel != null && (
                _cell.Chip.TopModel is ChipModelBonusBomb || _cell.Chip.TopModel is ChipModelBonusBlast || _cell.Chip.TopModel is ChipModelBonusCross);

            HitResultType result = _cell.Chip.TopModel.CheckHit(_hitReason);

            if (result == HitResultType.Destroyed)
            {
                M3Core.Instance.TournamentManager.HandleCellHit(_cell, _hitGroup, true);
                M3Core.Instance.OnGridStableManagers.WowMessagesManager.CheckDestroy(_hitReason, _cell);
                M3Core.Instance.TutorialManager.CheckDestroy(_hitReason, _cell);

                // The chip and its top model are still in the cell here; OnDestroy runs last in
                // this branch, after jam, charging, bomb charge and sound have read from them.
                if (_cell.Chip.TopModel.DoSpredJamOnDestroy())
                {
                    CreateJam(_hitReason, _cell.Pos);
                }

                ChargingMechanism mechanism = M3Core.Instance.ChargingMechanismManager.GetMechanismToChargeByChip(_cell.Chip);
                if (mechanism != null && _hitReason.CanChargeMechanism())
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new ChargeMechanism_LogicProcess(_cell.Chip.Pos, mechanism));
                }

                if (_hitReason.CanChargeAccumulatedBomb())
                {
                    int chargeAmount = M3Core.Instance.OnGridStableManagers.AccumulatedBombManager.GetChargeAmountForHit(_cell, _hitReason);
                    // A charge of zero starts no fly process.
                    if (chargeAmount != 0)
                    {
                        M3Core.Instance.ProcessManager.StartLogicProcess(new ChargeAccumulatedBombFly_LogicProcess(_cell.Chip.Pos, chargeAmount));
                    }
                }

                var destroySound = _cell.Chip.TopModel.GetDestroySound();
                M3Core.Instance.GameSounds.PlaySound(destroySound);

                _cell.Chip.TopModel.OnDestroy(_hitReason);
            }
            else
            {
                M3Core.Instance.TournamentManager.HandleCellHit(_cell, _hitGroup, false);
            }

            if (result == HitResultType.Hitted)
            {
                var hitSound = _cell.Chip.TopModel.GetHitSound();
                M3Core.Instance.GameSounds.PlaySound(hitSound);

                _cell.Chip.TopModel.OnHit(_hitReason);
            }

            // After a hit or a destruction, a chip still in the cell may be shielded for a short
            // time. It is shielded for 0.33 from repeat hits if its model asks, for the donut box
            // cooldown from bonus hits, and for 0.33 from neighbour hits when the original reason
            // may hit neighbours only once.
            if (result != HitResultType.NotApplied && _cell.Chip != null)
            {
                if (_cell.Chip.TopModel.IsNeedToProtectFromMultiHit())
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new SetChipStateProcess(_cell.Chip, ChipState.PROTECTED_FROM_HIT, 0.33f));
                }

                if (_cell.Chip.Properties.HasDonutBox)
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new SetChipStateProcess(_cell.Chip, ChipState.PROTECTED_FROM_HIT_BY_BONUS, Constants.Timing_DonutBoxHitByBonusCooldown));
                }

                if (_hitReason.Type == HitReasonType.Neighbour)
                {
                    var originalHitReason = ((HitReasonNeighbourHit) _hitReason).OriginalHitReason;
                    if (!originalHitReason.CanHitNeighboursOfTargetMultipleTimes())
                    {
                        M3Core.Instance.ProcessManager.StartLogicProcess(new SetChipStateProcess(_cell.Chip, ChipState.PROTECTED_FROM_HIT_BY_NEIGHBOUR, 0.33f));
                    }
                }
            }

            // The chip was present at the hittability check, so null here means the hit cleared
            // the cell.
            if (_cell.Chip == null)
            {
                bool hitNeighbours = true;
                // Example: a bomb chip destroyed by a cross explosion does not hit its neighbours,
                // while the same bomb destroyed by another reason does if that reason allows
                // neighbour hits.
                if (curChipBombOrBlast)
                {
                    hitNeighbours = _hitReason.Type != HitReasonType.BombExplostion && _hitReason.Type != HitReasonType.BlastExplosion && _hitReason.Type != HitReasonType.CrossExplosion;
                }

                if (_hitReason.CanHitNeighboursOfTarget() && hitNeighbours)
                {
                    HitNeighbours(_cell.Pos, containsBlocker);
                }

                if (destroyTile)
                {
                    HitTile();
                }

                if (M3Core.Instance.OnGridStableManagers.WaxManager.TunerExists(_cell.Pos) && _hitReason.CanHitTunerWax())
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyTunerWax_LogicProcess(_cell.Pos, _hitReason));
                }
            }

            // Walls around the cell are hit when its chip is gone, or when the reason demands it
            // even though a chip remains.
            if (_cell.Chip == null || _hitReason.ShouldHitNeighboursWallsOfTargetAnyway())
            {
                if (_hitReason.CanHitNeighboursWallsOfTarget())
                {
                    HitWalls(_cell.Pos, _hitReason.direction);
                }
            }
        }

        /// <summary>
        /// Starts a tuner tile hit only when a tuner tile exists at the cell; the started process
        /// checks whether the reason can hit tiles.
        /// </summary>
        private void HitTile()
        {
            if (M3Core.Instance.TileManager.GetTunerTileSafe(_cell.Pos.X, _cell.Pos.Y) != null)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new HitTunerTile_LogicProcess(_cell.Pos, _hitReason));
            }
        }

        private void CreateJam(HitReasonBase hitReason, IPoint cellPos)
        {
            var canCreateJam = hitReason.NeedAddJam();
            bool noJamAtPosition = !M3Core.Instance.JamManager.JamExists(cellPos);
            if (canCreateJam && noJamAtPosition)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new CreateJam_LogicProcess(cellPos));
            }
        }

        /// <summary>
        /// Chooses which sides of pos get their walls hit. With no direction, all four sides are
        /// used. A diagonal gives its two parts, for example TOPLEFT gives LEFT and TOP. A straight
        /// direction gives itself, and ExtendDirectDirectionToHitWalls adds the two perpendicular
        /// sides, so TOP gives TOP, LEFT and RIGHT. Missing neighbours are skipped.
        /// </summary>
        private void HitWalls(IPoint pos, Direction? direction)
        {
            var hitWall = new Action<Cell>(neighbour =>
            {
                if (neighbour != null)
                {
                    // A wall is hit only when fewer than two of the two cells are under blankets,
                    // so a wall between two blanketed cells is left intact.
                    if (M3Core.Instance.BlanketManager.GetBlanketsCountAtPositions(new[] { pos, neighbour.Pos }) < 2)
                    {
                        M3Core.Instance.WallManager.HitWallBetweenCells(pos, neighbour.Pos);
                    }
                }
            });

            var directions = new List<Direction>();
            if (direction == null)
            {
                directions.Add(Direction.LEFT);
                directions.Add(Direction.TOP);
                directions.Add(Direction.RIGHT);
                directions.Add(Direction.DOWN);
            }
            else
            {
                if (direction == Direction.LEFT || direction == Direction.TOPLEFT || direction == Direction.DOWNLEFT)
                {
                    directions.Add(Direction.LEFT);
                }

                if (direction == Direction.RIGHT || direction == Direction.TOPRIGHT || direction == Direction.DOWNRIGHT)
                {
                    directions.Add(Direction.RIGHT);
                }

                if (direction == Direction.TOP || direction == Direction.TOPLEFT || direction == Direction.TOPRIGHT)
                {
                    directions.Add(Direction.TOP);
                }

                if (direction == Direction.DOWN || direction == Direction.DOWNLEFT || direction == Direction.DOWNRIGHT)
                {
                    directions.Add(Direction.DOWN);
                }

                if (_hitReason.ExtendDirectDirectionToHitWalls())
                {
                    if (direction == Direction.TOP || direction == Direction.DOWN)
                    {
                        directions.Add(Direction.LEFT);
                        directions.Add(Direction.RIGHT);
                    }

                    if (direction == Direction.LEFT || direction == Direction.RIGHT)
                    {
                        directions.Add(Direction.TOP);
                        directions.Add(Direction.DOWN);
                    }
                }
            }

            foreach (var d in directions)
            {
                var neighbour = M3Core.Instance.Grid.GetNeighbourCell(pos, d);
                hitWall(neighbour);
            }
        }

        /// <summary>
        /// A blocker chip (blocker, chocolate, honey, dough, block or static licorice) stops the
        /// hit from spreading.
        /// </summary>
        private void HitNeighbours(IPoint pos, bool curChipIsBlocker)
        {
            if (curChipIsBlocker)
            {
                return;
            }

            // Each orthogonal neighbour with a neighbour-hittable chip and no wall in between gets
            // its own HitCell process, with a neighbour reason wrapping this one. The direction
            // passed is the opposite side, so the left neighbour receives RIGHT, and these
            // processes carry no hit group.
            var hitCellDirection = new Action<Direction, Direction>((direction, hitDirection) =>
            {
                Cell neighbour = M3Core.Instance.Grid.GetNeighbourCell(pos, direction);
                bool hasNeighbourChip = neighbour != null && neighbour.Chip != null && neighbour.Chip.IsNeighbourHittable();
                bool hasWallBetween = hasNeighbourChip && M3Core.Instance.WallManager.HasWallBetweenCells(pos, neighbour.Pos);

                if (hasNeighbourChip && !hasWallBetween)
                {
                    M3Core.Instance.ProcessManager.StartLogicProcess(new HitCell_LogicProcess(neighbour, new HitReasonNeighbourHit(_hitReason, hitDirection), null));
                }
            });

            hitCellDirection(Direction.LEFT, Direction.RIGHT);
            hitCellDirection(Direction.RIGHT, Direction.LEFT);
            hitCellDirection(Direction.TOP, Direction.DOWN);
            hitCellDirection(Direction.DOWN, Direction.TOP);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return null;
        }
    }
}
