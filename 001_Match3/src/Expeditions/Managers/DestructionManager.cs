/*
 * Turns clicks on destructible map objects into one selected object plus up to two nearby
 * candidates, each with an energy widget. Confirmed objects go into a queue that the character
 * works through one at a time. A first click selects an object. Clicking it again queues it and
 * promotes the next candidate, while clicking a candidate swaps it with the current selection.
 * CompleteObjects and CompleteObjectFailed events from the session advance or abort the queue.
 * _selected, _group and _queue are mirrored into two Selection objects for highlighting.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Map.Events;
using Expeditions.Map.Exploration;
using Expeditions.Narrative;
using LoadableContent.Expeditions.UI.WidgetsScreen;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace Expeditions.Managers
{

    public class DestructionManager : ExpeditionManagerBase
	{
        /// <summary>
        /// Side of the square block that GetDestructionGroup scans from each snapped position, so
        /// each block covers 4 × 4 = 16 cells; Map.Snap gets the same value.
        /// </summary>
        private const int Scale = 4;
        private const int MaxGroupCount = 2;


        private ExpeditionSession _expeditionSession;
		private EEMapObject _selected;
		/// <summary>
		/// Objects confirmed for destruction, in handling order; NextQueue reads the head without
		/// removing it.
		/// </summary>
		private List<EEMapObject> _queue = new List<EEMapObject>();
		/// <summary>
		/// Nearby candidates shown with inactive energy widgets beside the active one on _selected.
		/// </summary>
		private List<EEMapObject> _group = new List<EEMapObject>();

		/// <summary>
		/// Object the character is walking to or using; CompleteObjects compares against it to know
		/// when to move on.
		/// </summary>
		private EEMapObject _active;
		
		private Map.Dynamite.Selection _selectedObjectSelection;
		private Map.Dynamite.Selection _queueSelection;
		/// <summary>
		/// Count of queued objects not yet completed. ClearQueue resets it to zero, and
		/// InProgressDown never takes it below zero.
		/// </summary>
		private int _inProgress;

		public int QueueCount => _queue.Count;
		
		public DestructionManager(ExpeditionSession expeditionSession)
		{
			_expeditionSession = expeditionSession;
			_selectedObjectSelection = new Map.Dynamite.Selection(_expeditionSession, ObjectSelectionStateChanged.SelectionType.Standard);
			_queueSelection = new Map.Dynamite.Selection(_expeditionSession, ObjectSelectionStateChanged.SelectionType.SubVisible);
		}

		private void AddToQueue(EEMapObject mapObject)
		{
			_queue.Add(mapObject);
			_queueSelection.Add(mapObject);
			_inProgress++;

			// Only the first pending object starts NextQueue. If the count goes from 1 to 2, the
			// new object waits until CompleteObjects calls NextQueue again.
			if (_inProgress == 1)
			{
				NextQueue();
			}
		}

		private void RemoveFromQueue(EEMapObject mapObject)
		{
			_queueSelection.Remove(mapObject);
			_queue.Remove(mapObject);
		}

		private void ClearQueue()
		{
			_queueSelection.Remove(_queue);
			_queue.Clear();
			_inProgress = 0;
		}

		private void NextQueue()
		{
			// The whole queue is cleared when energy runs out or nothing is left.
			if (!_expeditionSession.ResourcesManager.AnyEnergy())
			{
				OnFinishQueue();
				return;
			}
			
			if (!_queue.Any())
			{
				OnFinishQueue();
				return;
			}
			
			_active = _queue.First();

			// In the editor, holding left Shift skips the walk and uses the object at once.
			if (Application.isEditor && Input.GetKey(KeyCode.LeftShift))
			{
				UseObject(_active);
				return;
			}
			
			// The first callback plays the destruction-begin sound; the second runs UseObject on
			// arrival, reading _active at that moment.
			_expeditionSession.CharacterController.MoveCharacterOnUseObject(_active, () =>
			{
				_expeditionSession.SendEvent(new PlaySound(_active.BrushAsset.DestructionBeginSound));
			}, () =>
			{
				UseObject(_active);
			});
		}

		/// <summary>
		/// Looks for one fresh candidate (count 1) and selects it with its group, so the player can
		/// keep chaining after the group runs dry.
		/// </summary>
		void Restart(EEMapObject previous)
		{
			var firstOrDefault = GetDestructionGroup(previous, 1).FirstOrDefault();
			if (firstOrDefault != null)
			{
				Select(firstOrDefault, true);
			}
		}

		private void UseObject(EEMapObject mapObject)
		{
			// The head may have left the queue while the character walked, through CompleteObjects
			// or ClearQueue; in that case the whole queue is finished.
			if (!_queue.Contains(mapObject))
			{
				OnFinishQueue();
				return;
			}
			
			// This is only logged; the object is still removed and UseObject is still sent.
			if (mapObject.Despawned)
			{
				Debug.LogError($"Already despawned {mapObject}");
			}
			
			RemoveFromQueue(mapObject);
			_expeditionSession.SendEvent(new UseObject(mapObject));
		}

		void OnFinishQueue()
		{
			ClearQueue();
			_expeditionSession.CharacterController.ResetRotation();
		}

		void InProgressDown()
		{
			_inProgress--;
			if (_inProgress < 0)
			{
				_inProgress = 0;
			}
		}
		

		public override bool OnEvent(ExpeditionEvent expeditionEvent)
		{
			switch (expeditionEvent)
			{
				case OnInput onInput:
				{
					// Both halves need ObjectClicked to be false, so any input that hit no object
					// deselects, whatever MissClicked is.
					if (onInput.MissClicked && !onInput.ObjectClicked || !onInput.MissClicked && !onInput.ObjectClicked)
					{
						Deselect();
					}
					break;
				}
				case ClickObject clickObject:
				{
					OnSelectObject(clickObject.MapObject, clickObject.ByUser);
					break;
				}
				case CompleteObjects completeObjects:
				{
					// Every completed object leaves the queue, but only the active one lowers the
					// counter and triggers the next step.
					if (_inProgress > 0)
					{
						foreach (var mapObject in completeObjects.MapObjects)
						{
							RemoveFromQueue(mapObject);
							
							if (_active == mapObject)
							{
								_active = null;
								InProgressDown();
								NextQueue();
							}
						}
					}
					break;
				}
				case CompleteObjectFailed completeObjectFailed:
				{
					// The whole queue is dropped and the failed object is selected again with its
					// group.
					if (_inProgress > 0)
					{
						Deselect();
						InProgressDown();
						OnFinishQueue();
						Select(completeObjectFailed.MapObject, true);
					}
					break;
				}
			}

			return true;
		}

		public override void Dispose()
		{
			_expeditionSession = null;
			_queue.Clear();
			_queue = null;
			_group.Clear();
			_group = null;
			_selected = null;
			_active = null;
			_selectedObjectSelection.Dispose();
			_queueSelection.Dispose();
		}

		private void OnSelectObject(EEMapObject mapObject, bool useGroup)
		{
			if (mapObject.Specific != Palette.ObjectSpecificType.Destructible)
			{
				Deselect();
				return;
			}

			if (_queue.Contains(mapObject))
			{
				Debug.LogError("Select object in the queue");
				return;
			}
			 
			if (_selected == null)
			{
				Select(mapObject, useGroup);
				return;
			}
			
			// A second click on the selected object confirms it.
			if (_selected == mapObject)
			{
				if (!_expeditionSession.ResourcesManager.AnyEnergy())
				{
					_expeditionSession.SendEvent(new UseEnergyFailed());
					Deselect();
					return;
				}

				if (_queue.Contains(mapObject))
				{
					return;
				}

				// The order matters here. With A selected and group [B, C], A is hidden and
				// queued, then B becomes selected and the group is [C].
				DisableSelected();
				AddToQueue(mapObject);
				CompleteSelected();

				if (_selected == null && !_group.Any())
				{
					Restart(mapObject);
				}
			}
			else if(_group.Contains(mapObject))
			{
				// The clicked member leaves the group, the old selection joins it, and their
				// widget states flip; then Select rebuilds the group around the new choice.
				OnSelectFromGroup(mapObject);
				Select(mapObject, useGroup);
			}
			else
			{
				Deselect();
				Select(mapObject, useGroup);
			}
		}

		private void Deselect()
		{
			if (_selected == null)
			{
				return;
			}

			DestroyWidget(_selected);

			foreach (var groupObject in _group)
			{
				DestroyWidget(groupObject);
			}
			
			SetSelected(null);
			_group.Clear();
		}

		void DestroyWidget(EEMapObject groupObject)
		{
			_expeditionSession.SendEvent(new HideWidget(groupObject.Uid, WidgetType.Energy));
		}

		private void OnSelectFromGroup(EEMapObject mapObject)
		{
			_group.Remove(mapObject);
			_group.Add(_selected);
			SetWidgetState(mapObject, true);
			SetWidgetState(_selected, false);
		}

		private void Select(EEMapObject mapObject, bool useGroup)
		{
			SetSelected(mapObject);
			CreateWidget(mapObject, true);
			
			// Members missing from the new group get their widgets hidden. ShowWidget is then sent
			// for every member of the new group.
			if (useGroup)
			{
				var group = GetDestructionGroup(mapObject, MaxGroupCount);
				foreach (var groupObject in _group)
				{
					if (!group.Contains(groupObject))
					{
						DestroyWidget(groupObject);
					}
				}
				
				_group = group;
				CreateGroupWidgets(group);
			}
		}

		/// <summary>
		/// Keeps _selectedObjectSelection in step with _selected; setting the same object again
		/// does nothing.
		/// </summary>
		private void SetSelected(EEMapObject mapObject)
		{
			if (_selected == mapObject)
			{
				return;
			}
			
			if ((_selected != null && mapObject == null) || _selected != mapObject)
			{
				_selectedObjectSelection.Remove(_selected);
			}

			if (mapObject != null)
			{
				_selectedObjectSelection.Add(mapObject);
			}
			
			_selected = mapObject;
		}
		
		private int GetEnergy(EEMapObject mapObject)
		{
			return _expeditionSession.ResourcesManager.CurrentEnergyForObject(mapObject);
		}

		private void CreateGroupWidgets(List<EEMapObject> group)
		{
			foreach (var mapObject in group)
			{
				CreateWidget(mapObject, false);
			}
		}
		
		/// <summary>
		/// Only logs for a queued object and still shows the widget. state true marks the active
		/// widget, and the label is ResourcesManager.CurrentEnergyForObject.
		/// </summary>
		private void CreateWidget(EEMapObject mapObject, bool state)
		{
			if (_queue.Contains(mapObject))
			{
				Debug.LogError($"Create widget for object in the queue {mapObject}");
			}
			_expeditionSession.SendEvent(new ShowWidget(mapObject.Uid, mapObject, mapObject.Position, WidgetType.Energy));
			SetWidgetState(mapObject, state);
		}

		private void SetWidgetState(EEMapObject mapObject, bool state)
		{
			_expeditionSession.SendEvent(new SetWidgetState(mapObject.Uid, WidgetType.Energy, state, GetEnergy(mapObject).ToString()));
		}

		/// <summary>
		/// Promotes the first group member to selected and activates its widget. Does nothing on an
		/// empty group, which leaves the case to Restart.
		/// </summary>
		void CompleteSelected()
		{
			var groupObject = _group.FirstOrDefault();

			if (groupObject == null)
			{
				return;
			}

			SetSelected(groupObject);
			_expeditionSession.SendEvent(new SetWidgetState(groupObject.Uid, WidgetType.Energy, true, GetEnergy(groupObject).ToString()));
			_group.RemoveAt(0);
		}

		private void DisableSelected()
		{
			_expeditionSession.SendEvent(new HideWidget(_selected.Uid, WidgetType.Energy));
			SetSelected(null);
		}

		/// <summary>
		/// Converts the target's position to a global one through its brush, snaps it, and scans a
		/// Scale × Scale block from each snapped position, x outer and y inner. A cell's object is
		/// kept only if it is destructible, not the target, visible in the full exploration mask,
		/// not yet collected and not queued. Returns as soon as count objects are found (count 2
		/// stops at the second hit); otherwise it returns what it found, possibly an empty list.
		/// </summary>
		private List<EEMapObject> GetDestructionGroup(EEMapObject target, int count)
		{
			List<EEMapObject> result = new List<EEMapObject>();
			var targetBrush = target.BrushAsset;
			
			var globalPosition = _expeditionSession.MapView.Map.Get(target.Position, targetBrush);
			var snap = _expeditionSession.MapView.Map.Snap(globalPosition, Scale);
			var grid = _expeditionSession.ObjectsManager.CurrentObjects.GetLayer(MapLayer.Main);

			foreach (var localPosition in snap)
			{
				for (int x = 0; x < Scale; x++)
				{
					for (int y = 0; y < Scale; y++)
					{
						var position = localPosition + new GridPosition(x, y);
						var mapObject = _expeditionSession.ObjectsManager.CurrentObjects.Get(grid, position);

						if (mapObject == null)
						{
							continue;
						}

						if (mapObject.Specific != Palette.ObjectSpecificType.Destructible)
						{
							continue;
						}

						if (mapObject == target)
						{
							continue;
						}

						if (!_expeditionSession.ExplorationManager.Current.MaskFull.Get(position).IsVisible())
						{
							continue;
						}

						if (result.Contains(mapObject))
						{
							continue;
						}

						if (_queue.Contains(mapObject))
						{
							continue;
						}

						result.Add(mapObject);

						if (result.Count >= count)
						{
							return result;
						}
					}
				}
			}

			return result;
		}

		public void Init()
		{
		}
	}

}
