/*
 * Keeps scripted NPCs on the map in step with exploration. Each configured NPC brush has a list of
 * states, and when a state's trigger cell is visible, the NPC is spawned at, moved to or despawned
 * from that state's target cell and turned to its rotation. Init binds the player character's
 * existing map object into the same bookkeeping, then places every other NPC from the cells
 * already visible. After that, OnCellStateChanged reacts to each newly visible cell. Per-NPC
 * runtime data lives in NPCInfo records, found by brush reference internally and by brush virtual
 * hash for public callers, and manual moves can lock an NPC against automatic ones.
 */
using Weldavo.Core.Extensions;
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Palette;
using System.Collections.Generic;
using UnityEngine;

namespace Expeditions.Narrative
{
	public class NPCManager : ExpeditionManagerBase
	{
		public enum MovementControlType
		{
			Auto,
			Manual
		}

		/// <summary>
		/// Runtime record for one NPC brush: its config, its spawned map object (null while it is
		/// off the map), who may move it, and its lazily found character view.
		/// </summary>
		private class NPCInfo
		{
			public NPCBrush Config;
			public EEMapObject MapObject;
			public NPCManager.MovementControlType ControlType;
			public Map.Character.EECharacterView View;

			/// <summary>
			/// Looks the view up only once a map object exists, going through the grid's view for
			/// that object; View stays null if that GameObject has no EECharacterView.
			/// </summary>
			public void InitView(ExpeditionSession expeditionSession)
			{
				if (View == null && MapObject != null)
				{
					View = expeditionSession.MapView.Grid.Get(MapObject).gameObject.GetComponent<Map.Character.EECharacterView>();
				}
			}

			/// <summary>
			/// Only a Manual-controlled NPC refuses an Auto request; Manual requests always pass,
			/// and Auto NPCs accept either kind.
			/// </summary>
			public bool CanMoveByControl(NPCManager.MovementControlType movementControlType)
			{
				return ControlType != MovementControlType.Manual || movementControlType != MovementControlType.Auto;
			}
		}

		private GameSession gameSession;

		private LoadableContent.Expeditions.ExpeditionModel model;

		private ExpeditionSession expeditionSession;

		private List<NPCManager.NPCInfo> npcInfo;

		public NPCManager(ExpeditionSession expeditionSession)
		{
			this.expeditionSession = expeditionSession;
			model = expeditionSession.ExpeditionModel;
			gameSession = model.GameSession;

			npcInfo = new List<NPCManager.NPCInfo>();
			// One record per configured brush, with no map object yet; spawning happens later, in
			// Init or on visibility changes.
			foreach (var brush in model.ExpeditionConfig.NPCConfig.Brushes)
			{
				var ni = new NPCManager.NPCInfo();
				ni.Config = brush;
				npcInfo.Add(ni);
			}
		}

		public void OnCellStateChanged(GridPosition position, Map.Exploration.VisibilityState newState)
		{
			if (!newState.IsVisible())
			{
				return;
			}

			HandleNPCOnCellBecameVisible(position);
		}

		/// <summary>
		/// Needs the character controller's map object to exist already; the character is bound
		/// first so its record is in place before other NPCs are spawned.
		/// </summary>
		public void Init()
		{
			InitCharacter();

			SpawnNPCsToCurrentPositions();
		}

		private void InitCharacter()
		{
			// If the config has no entry for the character brush, a config with no states is made
			// so the character can still be moved and rotated through the public methods.
			var characterConfig = model.ExpeditionConfig.NPCConfig.Brushes.FirstOrDefault(a => a.Brush == expeditionSession.MapResources.CharacterBrush);
			if (characterConfig == null)
			{
				characterConfig = new NPCBrush()
				{
					Brush = expeditionSession.MapResources.CharacterBrush,
					States = new List<NPCState>(),
				};
			}

			var characterNpcInfo = npcInfo.FirstOrDefault(a => a.Config == characterConfig);
			if (characterNpcInfo == null)
			{
				characterNpcInfo = new NPCManager.NPCInfo()
				{
					Config = characterConfig,
				};
				npcInfo.Add(characterNpcInfo);
			}

			// The character is not spawned here; its record just points at the map object the
			// character controller already holds.
			characterNpcInfo.MapObject = expeditionSession.CharacterController.CharacterMapObj;
		}

		public void SpawnNPCsToCurrentPositions()
		{
			// The character's brush is compared by virtual hash and skipped, since its position
			// comes from the character controller.
			int characterHash = expeditionSession.MapResources.CharacterBrush.GetVirtualHashCode();

			for (int i = 0; i < model.ExpeditionConfig.NPCConfig.Brushes.Count; i++)
			{
				var npc = model.ExpeditionConfig.NPCConfig.Brushes[i];
				if (npc.Brush.GetVirtualHashCode() == characterHash)
				{
					continue;
				}

				// Of the states whose trigger cell is already visible, the last one in list order
				// wins. For example, with states triggered at A, B and C where only A and C are
				// visible, the NPC goes to C's target. If no trigger is visible, the NPC is not
				// spawned.
				var lastState = npc.States.LastOrDefault(a => expeditionSession.ExplorationManager.Current.MaskFull.Get(a.TriggerCell).IsVisible());
				if (lastState != null)
				{
					ChangeNPCPosition(npc, lastState.TargetCell, lastState.Rotation.GetRotation(), NPCManager.MovementControlType.Auto);
				}
			}
		}

		private void HandleNPCOnCellBecameVisible(GridPosition position)
		{
			// First shows or hides the views of NPCs already standing on the newly visible cell.
			npcInfo.Do_iter(curInfo =>
			{
				if (curInfo.MapObject != null && curInfo.MapObject.Position == position)
				{
					HandleNPCVisibility(curInfo.MapObject, expeditionSession.VisualManager.GetVisual(curInfo.MapObject), position);
				}
			});

			for (int i = 0; i < model.ExpeditionConfig.NPCConfig.Brushes.Count; i++)
			{
				var npc = model.ExpeditionConfig.NPCConfig.Brushes[i];
				// Then each brush, the character's included, takes its last state triggered by
				// exactly this cell.
				var state = npc.States.LastOrDefault(a => a.TriggerCell == position);
				if (state != null)
				{
					ChangeNPCPosition(npc, state.TargetCell, state.Rotation.GetRotation(), NPCManager.MovementControlType.Auto);
				}
			}
		}

		/// <summary>
		/// A null position despawns the NPC. Otherwise the NPC is spawned on first use or
		/// relocated, with the target shifted to the closest free cell found. Rotation is applied
		/// afterwards, and for the character's brush the final cell is written to the saved current
		/// position.
		/// </summary>
		private void ChangeNPCPosition(NPCBrush npc, GridPosition? position, float? rotation, NPCManager.MovementControlType movementControlType)
		{
			var ni = npcInfo.FirstOrDefault(a => a.Config == npc);
			if (!ni.CanMoveByControl(movementControlType))
			{
				Debug.Log("Can't move " + npc.Brush.name + " by " + movementControlType);
				return;
			}

			if (position == null)
			{
				if (ni != null)
				{
					// Removes the object from the map and tells listeners; clearing the record
					// lets a later state spawn it again.
					expeditionSession.MapView.Map.Despawn(ni.MapObject);
					expeditionSession.SendEvent(new DespawnObjects(ni.MapObject, true));

					ni.MapObject = null;
					ni.View = null;
				}
			}
			else
			{
				if (ni == null)
				{
					ni = new NPCManager.NPCInfo()
					{
						Config = npc,
					};
					npcInfo.Add(ni);
				}

				if (ni.MapObject == null)
				{
					GridPosition closestFreeCell = GetClosestFreeCell((GridPosition)position, null);
					if (closestFreeCell != position)
					{
						Debug.Log("NPCManager try move position: " + position + ", freeCell: " + closestFreeCell);
						position = closestFreeCell;
					}

					// The spawned object's Id is set to the brush name, and spawn listeners are
					// notified before the view is looked up.
					ni.MapObject = expeditionSession.MapView.Map.Spawn(npc.Brush, (GridPosition)position);
					ni.MapObject.Id = npc.Brush.name;
					ni.MapObject.SetBrushAsset(npc.Brush);

					expeditionSession.SendEvent(new SpawnObjects(ni.MapObject, true));
					ni.InitView(expeditionSession);
				}
				else if (ni.MapObject.Position != position)
				{
					GridPosition closestFreeCell = GetClosestFreeCell((GridPosition)position, ni.MapObject);
					if (closestFreeCell != position)
					{
						Debug.Log("NPCManager try move position: " + position + ", freeCell: " + closestFreeCell);
						position = closestFreeCell;
					}
					
					// The move is done by sending a RelocateObject event from the current cell,
					// then re-sorting the NPC layer.
					var evt = new RelocateObject(ni.MapObject, ni.MapObject.Position, (GridPosition)position, true);
					expeditionSession.SendEvent(evt);
					expeditionSession.SortingManager.Sort(MapLayer.NPC);
				}

				if (rotation != null)
				{
					ChangeNPCRotation(ni.Config.Brush, (float)rotation, movementControlType);
				}

				// Compared by virtual hash, so the saved current position follows the character
				// whether it was moved by a state or by a manual call.
				if (ni.MapObject.BrushAsset.GetVirtualHashCode() == expeditionSession.MapResources.CharacterBrush.GetVirtualHashCode())
				{
					expeditionSession.ExpeditionModel.ExpeditionData.CurrentPosition = (GridPosition)position;
				}
			}
		}

		private GridPosition GetClosestFreeCell(GridPosition targetCell, EEMapObject npcObj)
		{
			var cell = CharacterController.GetClosestFreeCell(expeditionSession, npcObj, npcObj?.Position, targetCell, true);
			return cell.Value;
		}

		/// <summary>
		/// Rotates instantly through the character view, finding the view on demand; an NPC with no
		/// view is left unrotated.
		/// </summary>
		public void ChangeNPCRotation(EEBrush npc, float rotation, NPCManager.MovementControlType movementControlType)
		{
			var ni = GetNPCInfo(npc);
			if (!ni.CanMoveByControl(movementControlType))
			{
				Debug.Log("Can't move " + ni.Config.Brush.name + " by " + movementControlType);
				return;
			}

			if (ni.View == null)
			{
				ni.InitView(expeditionSession);
			}

			if (ni.View != null)
			{
				ni.View.RotateInstant(rotation);
			}
		}

		/// <summary>
		/// Entry point for manual moves. The brush is matched by virtual hash, unknown brushes are
		/// ignored, and Manual control always passes the lock check.
		/// </summary>
		public void ChangeNPCPosition(EEBrush npcBrush, GridPosition pos, float? rotation = null)
		{
			var ni = GetNPCInfo(npcBrush);
			if (ni != null)
			{
				ChangeNPCPosition(ni.Config, pos, rotation, NPCManager.MovementControlType.Manual);
			}
		}

		/// <summary>
		/// Matches by virtual hash rather than by reference, so an equal brush instance finds the
		/// same record; the first match wins.
		/// </summary>
		private NPCManager.NPCInfo GetNPCInfo(EEBrush brush)
		{
			return npcInfo.FirstOrDefault(a => a.Config.Brush.GetVirtualHashCode() == brush.GetVirtualHashCode());
		}

		public EEMapObject GetNPCMapObject(EEBrush npcBrush)
		{
			var ni = GetNPCInfo(npcBrush);
			if (ni != null)
			{
				return ni.MapObject;
			}
			return null;
		}

		public bool IsNPC(EEBrush brush)
		{
			var ni = GetNPCInfo(brush);
			return ni != null;
		}

		/// <summary>
		/// Setting Manual blocks later automatic state moves and rotations for this NPC until Auto
		/// is set again; unknown brushes are ignored.
		/// </summary>
		public void SetMovementControl(EEBrush npcBrush, NPCManager.MovementControlType movementControlType)
		{
			var ni = GetNPCInfo(npcBrush);
			if (ni != null)
			{
				ni.ControlType = movementControlType;
			}
		}

		public override bool OnEvent(ExpeditionEvent evt)
		{
			return true;
		}

		public override void Dispose()
		{
			gameSession = null;
			expeditionSession = null;
			model = null;
			npcInfo.Clear();
			npcInfo = null;
		}

		/// <summary>
		/// Only NPC-type objects other than the player character are toggled; the view is active
		/// exactly when its cell is visible in the full exploration mask.
		/// </summary>
		public void HandleNPCVisibility(EEMapObject mapObject, GameObject view, GridPosition position)
		{
			if (mapObject.Specific != ObjectSpecificType.NPC)
			{
				return;
			}

			if (mapObject == expeditionSession.CharacterController.CharacterMapObj)
			{
				return;
			}

			bool isVisible = expeditionSession.ExplorationManager.Current.MaskFull[position.X, position.Y].IsVisible();
			view.gameObject.SetActive(isVisible);
		}
	}
}
