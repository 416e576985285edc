/*
 * Drives the dynamite buttons on the expedition map. Initialize binds a widget to each dynamite
 * kind with a click handler that plays a sound and, when that kind can be used, switches the panel
 * to Submit and starts placement in the session's DynamiteManager. Submit and cancel clicks finish
 * or abort placement and return to Visible. While in Submit, the valid and invalid indicators are
 * refreshed every frame from the manager.
 */
using Expeditions.Map;
using Expeditions.Map.Dynamite;
using LoadableContent.Expeditions;
using Expeditions.Managers;
using LoadableContent.Expeditions.Resources;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
	public class DynamitesPanel : MonoBehaviour
	{
		/// <summary>
		/// Disabled hides both panels, Visible shows the selection panel, and Submit shows the
		/// submit panel.
		/// </summary>
		public enum State
		{
			Disabled,
			Visible,
			Submit
		}

		public GameObject				SelectionPanel;
		public GameObject				SubmitPanel;
		public GameObject				SubmitValid;
		public GameObject				SubmitInvalid;
		public GameObject				Cancel;

		public ExpeditionValueWidget	Dymamite;
		public ExpeditionValueWidget	DymamiteChargeable;

		private ExpeditionSession		_expeditionSession;
		private State					_state;
		
		public GameObject TUTORIAL_TEMP_Hand;
		
		public void Initialize(ExpeditionSession expeditionSession)
		{
			_expeditionSession					= expeditionSession;
			// The chargeable widget is bound to the DynamiteState object itself, so it follows
			// every change to that state.
			DynamiteState chargeableDynamite	= _expeditionSession.ExpeditionModel.ExpeditionData.ChargeableDynamite;
			
			DymamiteChargeable.Initialize(chargeableDynamite, () => {
				_expeditionSession.SendEvent(new global::Expeditions.Map.Events.PlaySound(ExpeditionsSound.button_click));
				// With no usable chargeable charge, the click does nothing beyond playing the
				// sound.
				if (!chargeableDynamite.CanUse())
				{
					return;
				}
				SetState(State.Submit);
				_expeditionSession.DynamiteManager.Begin(DynamiteType.Chargeable);
				_expeditionSession.SendEvent(new global::Expeditions.Map.Events.DynamiteButtonClicked(DynamiteType.Chargeable));
			});
			
			// Normal dynamite comes from GetResourceValue, which returns the stored list entry, so
			// the widget sees later spending.
			ResourceValue dynamite						= _expeditionSession.ExpeditionModel.ResourcesManager.GetResourceValue(ExpeditionResource.Dynamite);
			Dymamite.Initialize(dynamite, () => {
				_expeditionSession.SendEvent(new global::Expeditions.Map.Events.PlaySound(ExpeditionsSound.button_click));
				// With no normal dynamite, the click opens the dynamite bank window instead of
				// starting placement.
				if (!dynamite.CanUse())
				{
					_expeditionSession.ExpeditionModel.UIHelper.GetDynamiteBankUI(ui =>
					{
						ui.Initialize(expeditionSession.ExpeditionModel, expeditionSession.ExpeditionModel.ExpeditionConfig.DynamiteBank);
						ui.ShowWindow();
					});
					return;
				}
				SetState(State.Submit);
				_expeditionSession.DynamiteManager.Begin(DynamiteType.Normal);
				_expeditionSession.SendEvent(new global::Expeditions.Map.Events.DynamiteButtonClicked(DynamiteType.Normal));
			});
		}
		
		public void SetState(State state)
		{
			_state							= state;
			SelectionPanel.SetActive(state == State.Visible);
			SubmitPanel.SetActive(state == State.Submit);
		}
		
		[global::UI.UIAction]
		public void OnCancelClick()
		{
			_expeditionSession.SendEvent(new global::Expeditions.Map.Events.PlaySound(ExpeditionsSound.button_click));
			SetState(State.Visible);
			_expeditionSession.DynamiteManager.Cancel();
		}

		[global::UI.UIAction]
		public void OnSubmitClick()
		{
			_expeditionSession.SendEvent(new global::Expeditions.Map.Events.PlaySound(ExpeditionsSound.button_click));
			// Placement is submitted before one item is spent, and the kind spent is read from the
			// manager's current type. Any other type throws after the submit has already run.
			_expeditionSession.DynamiteManager.Submit();
			SetState(State.Visible);

			switch (_expeditionSession.DynamiteManager._type)
			{
				case DynamiteType.Normal:
					_expeditionSession.ExpeditionModel.ResourcesManager.SpendResource(ExpeditionResource.Dynamite, 1, "expedition_spend");
					break;
				case DynamiteType.Chargeable:
					_expeditionSession.ExpeditionModel.ResourcesManager.SpendResource(ExpeditionResource.ChargeableDynamite, 1, "expedition_spend");
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}

		private void Update()
		{
			// The indicators are optional and are refreshed each frame only during Submit.
			if (_state != State.Submit)
			{
				return;
			}

			bool valid = _expeditionSession.DynamiteManager.IsValid();
			if (SubmitValid != null)
			{
				SubmitValid.SetActive(valid);
			}
			if (SubmitInvalid != null)
			{
				SubmitInvalid.SetActive(!valid);
			}
		}
	}
}
