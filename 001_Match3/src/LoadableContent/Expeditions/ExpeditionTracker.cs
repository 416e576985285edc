/*
 * Sends expedition analytics rows through a stat session wrapper, with one method per event kind:
 * tutorial steps, quest progress, energy spent on map objects, and dynamite blasts. Every row
 * carries the user field and the model's expedition ID. The table name is the shared prefix joined
 * to a kind suffix, and the quest row also uses its suffix as the column name for the quest id.
 * Each method sends nothing when the tracker was built with a null wrapper.
 */
using System.Collections.Generic;
using System.Linq;
using Expeditions.Map.Dynamite;
using Expeditions.Narrative.Quests;
using Expeditions.Map;
using Expeditions.Map.Exploration;
using Expeditions.Managers;
using LoadableContent.Expeditions;

namespace LoadableContent.Expeditions
{
	public class ExpeditionTracker
	{
		/// <summary>
		/// A table name is the prefix plus a suffix, so TABLE_PREFIX + TABLE_ENERGY gives
		/// "exp_energy".
		/// </summary>
		private const string TABLE_PREFIX						= "exp_";
		private const string TABLE_TUTORIAL						= "tutorial";
		private const string TABLE_QUEST						= "quest";
		private const string TABLE_ENERGY						= "energy";
		private const string TABLE_DYNAMITE						= "dynamite";
		
		private readonly ExpeditionModel _model;
		private readonly Analytics.StatSessionWrapper _bgs;
		
		public ExpeditionTracker(ExpeditionModel model, Analytics.StatSessionWrapper bgs)
		{
			_model								= model;
			_bgs								= bgs;
		}

		public void TrackTutorial(string checkpoint, string step)
		{
			if (_bgs == null)
			{
				return;
			}
			
			// The step value is written to both the step column and the state column.
			_bgs.CreateExtended(
				new Dictionary<string, string>
				{
					{"user_fk",					"$userID$"},
					{"expedition",				_model.ID},
					{"checkpoint",				checkpoint},
					{"step",					step},
					{"state",					step}
				},
				TABLE_PREFIX + TABLE_TUTORIAL);
		}
		
		public void TrackQuest(QuestState quest, string status)
		{
			if (_bgs == null)
			{
				return;
			}
			
			// Progress is sent as a percentage of the quest's action count, so 3 of 4 actions
			// gives 75. ActionsCount must be nonzero for this division.
			_bgs.CreateExtended(
				new Dictionary<string, string>
				{
					{"user_fk",					"$userID$"},
					{"expedition",				_model.ID},
					{TABLE_QUEST,				quest.id},
					{"progress",				(quest.progress * 100 / quest.config.ActionsCount).ToString()},
					{"status",					status}
				},
				TABLE_PREFIX + TABLE_QUEST
			);
		}
		
		public void TrackEnergy(EEMapObject target, int energy, bool partial, string source)
		{
			// One row is sent for each metacell the target covers, and the given energy is spread
			// across them as a percentage share: energy 7 over 2 metacells gives 350 in each row.
			// With no positions, nothing is sent and no division happens.
			List<GridPosition> positions = _model.ExpeditionSession.MapView.Map.GetMetaPosition(target, 4);
			foreach (GridPosition position in positions)
			{
				// The null check sits inside the loop, so a missing session ends the loop before
				// the first row is sent.
				if (_bgs == null)
				{
					break;
				}
				
				_bgs.CreateExtended(
					new Dictionary<string, string>
					{
						{"user_fk",				"$userID$"},
						{"expedition",			_model.ID},
						{"target_id",			target.Id},
						{"target_type",			target.BrushAsset.name},
						{"position_x",			target.Position.X.ToString()},
						{"position_y",			target.Position.Y.ToString()},
						{"size_x",				target.BrushAsset.Size.X.ToString()},
						{"size_y",				target.BrushAsset.Size.Y.ToString()},
						{"metacell_x",			position.X.ToString()},
						{"metacell_y",			position.Y.ToString()},
						{"state",				_model.ExpeditionSession.ExplorationManager.Current.Mask.Get(position).ToString()},
						{TABLE_ENERGY,			(energy * 100 / positions.Count).ToString()},
						{"partial",				partial.ToString().ToLower()},
						{"source",				source},
					},
					TABLE_PREFIX + TABLE_ENERGY
				);
			}
		}

		public void TrackDynamite(DynamiteType type, GridPosition position, IEnumerable<Dynamite.Destruction> objects)
		{
			// The blast position is mapped to its metacell before the session check. The energy
			// column is the sum of the energy consumed by all destroyed objects.
			GridPosition metaPosition = _model.ExpeditionSession.MapView.Map.GetMetaPosition(position, 4);
			if (_bgs == null)
			{
				return;
			}
			
			_bgs.CreateExtended(
				new Dictionary<string, string>
				{
					{"user_fk",						"$userID$"},
					{"expedition",					_model.ID},		
					{"dynamite_type",				type.ToString()},
					{"position_x",					position.X.ToString()},
					{"position_y",					position.Y.ToString()},
					{"metacell_x",					metaPosition.X.ToString()},
					{"metacell_y",					metaPosition.Y.ToString()},
					{TABLE_ENERGY,					objects.Sum(o => o.ConsumedEnergy).ToString()},
				},
				TABLE_PREFIX + TABLE_DYNAMITE
			);
		}
	}
}
