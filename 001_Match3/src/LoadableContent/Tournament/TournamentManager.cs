/*
 * Turns board events during a match into tournament collect processes. When a model is present, it
 * listens to Match3 events and starts a process for each bonus created in bonus mode. It also
 * tracks hit groups, so that in color mode a process starts once a group has been fully hit.
 * OnGridStable empties the tracked groups and Dispose unsubscribes from events.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Match3;
using Match3.Processes;

namespace LoadableContent.Tournament
{
	public class TournamentManager
	{
		private readonly Match3ProcessManager _processManager;
		
		public readonly TournamentModel Model;
		
		/// <summary>
		/// Null when there is no model, which is how AddCellToGroup and OnGridStable know to do
		/// nothing.
		/// </summary>
		private readonly List<HitGroupInfo> _hitGroups;

		public TournamentManager(Match3ProcessManager processManager, TournamentModel model)
		{
			_processManager = processManager;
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

		private void OnMatch3Event(Match3EventBase match3Event)
		{
			if (match3Event is Match3Event_OnChipBonusCreated bonusEvent)
			{
				var chipModel = bonusEvent.ChipModel;
				var type = chipModel.GetBonusType();
				if (type != BonusType.NONE && Model.IsBonusType)
				{
					var m = TOHelper.GetScoreMultiplierByBonusType(Model, type);
					_processManager.StartLogicProcess(new TournamentProcess(Model, m, chipModel.rootChip.Pos));
				}
			}
		}

		public void AddCellToGroup(Cell cell, ref HitGroupInfo hitGroup)
		{
			if (_hitGroups == null) return;
			if (cell == null) return;
			
			var curHitGroupPos = hitGroup.pos;
			// A tracked group at the same position whose effect hasn't shown absorbs the passed
			// group's contents, and the ref is replaced so that the caller then works on the
			// merged group.
			var hitGroupInfo = _hitGroups.FirstOrDefault(a => a.pos == curHitGroupPos && !a.CollectEffectShowed);
			if (hitGroupInfo != null && hitGroupInfo != hitGroup)
			{
				hitGroup = MergeGroups(hitGroupInfo, hitGroup);
			}
			hitGroup.AddCell(cell);
			if(!_hitGroups.Contains(hitGroup))
				_hitGroups.Add(hitGroup);
		}
		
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
			if (Model == null) return;
			if (cell == null || hitGroup == null) return;
			
			hitGroup.CellHitted(cell, isDestroyed);
			
			// When the group's Count drops to zero after this hit, the collect visual runs.
			if (hitGroup.Count() == 0)
			{
				SpawnCollectedVisual(hitGroup);
			}
		}
		
		private void SpawnCollectedVisual(HitGroupInfo hitGroup)
		{
			if (Model.IsColorType)
			{
				var count = 0;
				// destroyedChipsTypes and destroyedChipsColors are read by the same index, so they
				// must stay the same length and order; MergeGroups appends to both together to
				// keep this true.
				for (int i = 0; i < hitGroup.destroyedChipsTypes.Count; i++)
				{
					if (hitGroup.destroyedChipsTypes[i] == typeof(ChipModelColor) &&
					    hitGroup.destroyedChipsColors[i] == Model.Color)
					{
						count++;
					}
				}
				
				if (count > 0)
				{
					_processManager.StartLogicProcess(new TournamentProcess(Model, count, hitGroup.pos));
				}

				hitGroup.CollectEffectShowed = true;
			}
		}

		public void OnGridStable()
		{
			if (_hitGroups == null) return;
			
			_hitGroups.Clear();
		}
	}
}
