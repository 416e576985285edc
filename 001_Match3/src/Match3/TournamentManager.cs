/*
 * Drives tournament score popups on the board. With a model, it subscribes to board events and
 * keeps hit groups; without one, AddCellToGroup, HandleCellHit and OnGridStable return early.
 * Bonus tournaments show a popup when a bonus chip is created. Color tournaments gather cells per
 * hit group, count matching colored chips when a group empties, and clear the groups on
 * OnGridStable. Dispose detaches the static event handler, which otherwise keeps this instance
 * referenced.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.TournamentsGD;

namespace Match3
{
    public class TournamentManager
    {
        readonly private Match3ProcessManager _processManager = null;
        readonly private Match3GameStatistics _gameStatistics = null;
        /// <summary>
        /// Stays null when there is no model, and that null makes the group methods do nothing.
        /// </summary>
        readonly private List<HitGroupInfo> _hitGroups = null;

        readonly public TOModel Model = null;

        private const int Color_GiveScoreForEachAmount = 20;

        public TournamentManager(GameSession gameSession, Match3ProcessManager processManager, Match3GameStatistics gameStatistics, TOModel model)
        {
            _processManager = processManager;
            _gameStatistics = gameStatistics;

            Model = model;
            if (Model != null)
            {
                Match3EventManager.OnEventAction += OnMatch3Event;
                _hitGroups = new List<HitGroupInfo>();
            }
        }

        public void Dispose()
        {
            Match3EventManager.OnEventAction -= OnMatch3Event;
        }

        public void OnPredefeat()
        {
        }

        /// <summary>
        /// Runs only when subscribed, which means Model is set. It reacts only to bonus creation in
        /// bonus tournaments and shows the TOHelper score at the root chip's position.
        /// </summary>
        private void OnMatch3Event(Match3EventBase match3Event)
        {
            if (match3Event is Match3Event_OnChipBonusCreated)
            {
                var chipModel = (match3Event as Match3Event_OnChipBonusCreated).ChipModel;
                var bonusType = chipModel.GetBonusType();
                if (bonusType != BonusType.NONE && Model.TournamentType == TournamentTypes.Bonuses)
                {
                    var icon = $"Sprites/Icons/TO/{Model.Bonus}";
                    var score = Welrafen.MCMU.Managers.OfferManager.TOHelper.GetScoreMultiplierByBonusType(Model, bonusType);
                    _processManager.StartLogicProcess(new TOShowCollectedScoreProcess_LogicProcess(chipModel.rootChip.Pos, score, icon, true));
                }
            }
        }

        /// <summary>
        /// If a registered group at the same position has not yet shown its effect and is a
        /// different object, the incoming group is merged into it and the caller's ref is
        /// repointed. For example, with A registered at a cell and a new B at that cell, B's cells
        /// move into A and hitGroup becomes A. The cell is then added, and the group is registered
        /// only once.
        /// </summary>
        public void AddCellToGroup(Cell cell, ref HitGroupInfo hitGroup)
        {
            if (_hitGroups == null)
                return;
            if (cell == null)
                return;

            var curHitGroupPos = hitGroup.pos;
            var sameGroup = _hitGroups.FirstOrDefault(a => a.pos == curHitGroupPos && !a.CollectEffectShowed);
            if (sameGroup != null && sameGroup != hitGroup)
            {
                hitGroup = MergeGroups(sameGroup, hitGroup);
            }

            hitGroup.AddCell(cell);

            if (!_hitGroups.Contains(hitGroup))
                _hitGroups.Add(hitGroup);
        }

        /// <summary>
        /// Appends all three lists in the same order, keeping types and colors aligned by index for
        /// SpawnCollectedVisual. Then empties the source group.
        /// </summary>
        private HitGroupInfo MergeGroups(HitGroupInfo group_to, HitGroupInfo group_from)
        {
            group_to.cells.AddRange(group_from.cells);
            group_to.destroyedChipsColors.AddRange(group_from.destroyedChipsColors);
            group_to.destroyedChipsTypes.AddRange(group_from.destroyedChipsTypes);

            group_from.cells.Clear();
            group_from.destroyedChipsColors.Clear();
            group_from.destroyedChipsTypes.Clear();

            return group_to;
        }

        public void HandleCellHit(Cell cell, HitGroupInfo hitGroup, bool isDestroyed)
        {
            if (Model == null)
                return;
            if (cell == null || hitGroup == null)
                return;

            hitGroup.CellHitted(cell, isDestroyed);
            if (hitGroup.Count() == 0)
            {
                SpawnCollectedVisual(hitGroup);
            }
        }

        /// <summary>
        /// Color tournaments only. An entry counts when its type is exactly ChipModelColor and its
        /// color equals Model.Color. With types [ChipModelColor, ChipModelColor, other] and colors
        /// [c, d, c], where c is Model.Color, the counter is 1.
        /// </summary>
        private void SpawnCollectedVisual(HitGroupInfo hitGroup)
        {
            if (Model.TournamentType == TournamentTypes.Color)
            {
                var color = Model.Color;
                var icon = $"Sprites/Icons/TO/{color}";
                int counter = 0;
                for (int i = 0; i < hitGroup.destroyedChipsTypes.Count; i++)
                {
                    if (hitGroup.destroyedChipsTypes[i] == typeof(ChipModelColor) && hitGroup.destroyedChipsColors[i] == color)
                        counter++;
                }
                if (counter > 0)
                {
                    _processManager.StartLogicProcess(new TOShowCollectedScoreProcess_LogicProcess(hitGroup.pos, counter, icon, false));
                }

                // Set even when the counter is 0, so AddCellToGroup no longer merges new groups
                // into this one.
                hitGroup.CollectEffectShowed = true;
            }
        }

        public void OnGridStable()
        {
            if (_hitGroups == null)
                return;

            _hitGroups.Clear();
        }
    }
}
