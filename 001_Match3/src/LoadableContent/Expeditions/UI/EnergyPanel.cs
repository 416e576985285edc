using System;
using System.Linq;
using LoadableContent.Expeditions.Resources;
using TMPro;
using UI.Bank.BundleBankUI;
using UnityEngine;

namespace LoadableContent.Expeditions.UI
{
	/// The HUD's panel that refills the energy: for rubies, or for free (in the tutorial).
	public class EnergyPanel : MonoBehaviour
	{
		public GameObject				PanelGO;
		public GameObject				BuyBtn;
		public GameObject				BuyBtn_Free;
		public TextMeshProUGUI			Price;

		public GameObject TUTORIAL_TEMP_Hand;

		/// While true, a click beside the panel does not close it.
		public bool CloseByMissClickBlocked;

		private ExpeditionModel			_model;
		private EnergyValue				_energy;
		private Action					_onBought;

		public void Initialize(ExpeditionModel model, EnergyValue energy, Action onBought, bool isFree)
		{
			_model							= model;
			_energy							= energy;
			_onBought						= onBought;

			BuyBtn.SetActive(!isFree);
			BuyBtn_Free.SetActive(isFree);
			if (Price != null)
			{
				Price.text = _model.GetRestoreEnergyPrice().ToString();
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide(bool byMissClick)
		{
			if (byMissClick && CloseByMissClickBlocked)
			{
				return;
			}
			gameObject.SetActive(false);
		}

		public bool IsVisible()
		{
			return gameObject.activeSelf;
		}

		[global::UI.UIAction]
		public void OnBuyClick()
		{
			GameSession session = _model.GameSession;
			var command = new RestoreEnergyCommand(_model, session);
			if (command.CheckPreconditions(session.GameData, session.PlayerProgress).Any(r => r == RequirementCheckResult.NotEnoughItems))
			{
				ExpeditionsBundleBankUI.TryOpenBank(session, _model);
				return;
			}
			session.CommandProcessor.Execute(command);
			_onBought?.Invoke();
		}

		[global::UI.UIAction]
		public void OnBuyFreeClick()
		{
			_energy.Restore();
			_onBought?.Invoke();
		}
	}
}
