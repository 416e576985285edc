/*
 * Places one dynamite. Begin spawns a gizmo at OverrideSpawnPosition or the screen centre,
 * switches input to DynamiteInput and highlights the objects it would hit. Relocate moves the
 * gizmo and refreshes its validity and highlight. Submit swaps the gizmo for the real object and
 * blocks the event system. Two seconds later it calls Complete, which despawns the real object and
 * sends DynamiteObjects for what lies in range; Cancel only removes the gizmo. _active holds
 * whichever of the two objects currently exists.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Dynamite;
using Expeditions.Map.Events;
using LoadableContent.Expeditions;
using Expeditions.Palette;
using LoadableContent.Expeditions.UI.WidgetsScreen;
using UniRx;

namespace Expeditions.Managers
{

    public class DynamiteManager : ExpeditionManagerBase
	{
		/// <summary>
		/// Id stamped on every object that Create spawns.
		/// </summary>
		public const string DYNAMITE_OBJECT_ID = "dynamite";


		private ExpeditionSession _expeditionSession;
		private EEMapObject _active;
		public DynamiteType _type;
		private Map.Dynamite.Dynamite _dynamite;
		private Map.Dynamite.Selection _selection;

		/// <summary>
		/// When set, Begin places the gizmo here instead of at the screen centre.
		/// </summary>
		public GridPosition? OverrideSpawnPosition = null;

		/// <summary>
		/// While true, Relocate ignores moves.
		/// </summary>
		public bool IsDynamiteMoveBlocked;

		public DynamiteManager(ExpeditionSession expeditionSession)
		{
			_expeditionSession = expeditionSession;
			_selection = new Map.Dynamite.Selection(expeditionSession, ObjectSelectionStateChanged.SelectionType.Standard);
		}

		/// <summary>
		/// Returning true lets the session keep passing the event to later managers.
		/// </summary>
		public override bool OnEvent(ExpeditionEvent expeditionEvent)
		{
			return true;
		}

		public override void Dispose()
		{
			_expeditionSession = null;
			_active = null;

			if (_dynamite != null)
			{
				_dynamite.Dispose();
				_dynamite = null;
			}

			if (_selection != null)
			{
				_selection.Dispose();
				_selection = null;
			}

			OverrideSpawnPosition = default;
		}

		public void Init()
		{
		}

		/// <summary>
		/// False until Begin has created a Dynamite.
		/// </summary>
		public bool IsValid()
		{
			return _dynamite?.IsValid ?? false;
		}
		
		public void Begin(DynamiteType type)
		{
			var position = OverrideSpawnPosition ?? _expeditionSession.InputManager.GetScreenCenterPosition();

			Begin(type, position);
		}

		private void Begin(DynamiteType type, GridPosition position)
		{
			_type = type;

			_active = Create(position, _type, true);
			_dynamite = new Map.Dynamite.Dynamite(_expeditionSession, Power(type), _expeditionSession.MapResources.DynamiteMinimumPower);

			UpdateState(position);

			_dynamite.UpdateSelectedObjects(position);
			// Highlights the objects the gizmo would hit at its start position.
			_selection.Add(_dynamite.CurrentSelectedObjects.Select(destruction => destruction.MapObject).ToList());

			_expeditionSession.InputManager.Set(new DynamiteInput(_expeditionSession));
		}

		private int Power(DynamiteType type)
		{
			return type == DynamiteType.Normal ? _expeditionSession.MapResources.DynamitePower : _expeditionSession.MapResources.ChargeableDynamitePower;
		}

		private void UpdateState(GridPosition position)
		{
			_dynamite.UpdateValid(position);
			_dynamite.UpdateValid(position);
			_expeditionSession.SendEvent(new ObjectStateChanged(_active, _dynamite.IsValid ? MapObjectState.Default : MapObjectState.Incorrect, false, false));
		}

		private void Destroy(EEMapObject mapObject)
		{
			// Hands input back before despawning, so Submit, Complete and Cancel all end
			// DynamiteInput through here.
			_expeditionSession.InputManager.Restore(false);
			_expeditionSession.SendEvent(new DespawnObjects(new List<EEMapObject>() { mapObject }, false));
			_expeditionSession.SendEvent(new DynamiteDestroyed(_type, mapObject));
		}

		public void Submit()
		{
			var position = _active.Position;
			
			Destroy(_active);
			SetupReal(position, _type);
			// Raised here and lowered in the timer callback after Complete, so the event system
			// stays blocked for the two-second fuse.
			EventSystemController.IncreaseBlockerCount();
			_expeditionSession.SendEvent(new PlaySound(ExpeditionsSound.dynamite_installation));
			_expeditionSession.SendEvent(new PlaySound(ExpeditionsSound.dynamite_timer));
			// _active now refers to the real object from SetupReal, so the timer widget sits on
			// it.
			_expeditionSession.SendEvent(new ShowWidget(_active.Uid, _active, _active.Position, WidgetType.Timer));

			// Fires once after two seconds and reads _active and _type at that time.
			Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(l =>
			{
				_expeditionSession.SendEvent(new PlaySound(_type == DynamiteType.Normal ? ExpeditionsSound.explosion_dynamite : ExpeditionsSound.explosion_chargeable));

				_expeditionSession.SendEvent(new HideWidget(_active.Uid, WidgetType.Timer));

				_selection.Deselect();
				Complete();

				EventSystemController.DecreaseBlockerCount();
			});
		}

		public void Relocate(GridPosition position)
		{
			// Validity is updated before the gizmo moves. At an invalid position the highlight is
			// cleared instead of recomputed.
			if (position.Equals(_active.Position))
			{
				return;
			}
			
			if (IsDynamiteMoveBlocked)
			{
				return;
			}

			UpdateState(position);
			_expeditionSession.SendEvent(new RelocateObject(_active, _active.Position, position, true));

			if (!_dynamite.IsValid)
			{
				_selection.Deselect();
				return;
			}
			
			_dynamite.UpdateSelectedObjects(position);
			
			_selection.UpdateSelection(_dynamite.CurrentSelectedObjects.Select(destruction => destruction.MapObject).ToList());
		}

		public void SetupReal(GridPosition position, DynamiteType type)
		{
			_active = Create(position, type, false);
		}

		public void Complete()
		{
			Destroy(_active);

			// Hit objects are computed anew at the real object's position. They are tracked even
			// when the list is empty, but DynamiteObjects is sent only if there is at least one.
			var dynamite = new Map.Dynamite.Dynamite(_expeditionSession, Power(_type), _expeditionSession.MapResources.DynamiteMinimumPower);
			
			dynamite.UpdateSelectedObjects(_active.Position);
			
			_expeditionSession.ExpeditionModel.Tracker.TrackDynamite(_type, _active.Position, dynamite.CurrentSelectedObjects);
			
			if (dynamite.CurrentSelectedObjects != null && dynamite.CurrentSelectedObjects.Count > 0)
			{
				_expeditionSession.SendEvent(new DynamiteObjects(Power(_type), _type, dynamite.CurrentSelectedObjects));
			}
			
			_active = null;
		}

		public void Cancel()
		{
			_selection.Deselect();
			Destroy(_active);
			_active = null;
		}

		/// <summary>
		/// gizmo picks the placement brush or the real one through ToBrush, and BrushAsset is
		/// reloaded from the palette by the spawned object's brush hash.
		/// </summary>
		private EEMapObject Create(GridPosition position, DynamiteType type, bool gizmo)
		{
			var brush = ToBrush(type, gizmo);
			var mapObject = _expeditionSession.ObjectsManager.CurrentObjects.Spawn(brush, position);
			mapObject.BrushAsset = _expeditionSession.PaletteTable.GetBrush(mapObject.GetBrushHash());
			mapObject.Id = DYNAMITE_OBJECT_ID;

			_expeditionSession.SendEvent(new SpawnObjects(new List<EEMapObject>() { mapObject }, false));
			_expeditionSession.SendEvent(new DynamiteCreated(type, mapObject, gizmo));

			return mapObject;
		}

		public EEBrush ToBrush(DynamiteType type, bool gizmo)
		{
			switch (type)
			{
				case DynamiteType.Normal:
					return gizmo ? _expeditionSession.MapResources.DynamiteGizmos : _expeditionSession.MapResources.Dynamite;
				case DynamiteType.Chargeable:
					return gizmo ? _expeditionSession.MapResources.ChargeableDynamiteGizmos : _expeditionSession.MapResources.ChargeableDynamite;
				default:
					// Any type other than Normal or Chargeable throws.
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}
	}

}
