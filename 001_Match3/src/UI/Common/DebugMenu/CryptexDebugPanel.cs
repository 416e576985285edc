/*
 * Debug actions for the Cryptex model fetched from the content manager with a null key. They take
 * a reward, change points, finish the offer, preview the reward window, or reset the saved Cryptex
 * state. Each model-based action does nothing when no model is returned. Changes are saved to
 * player progress, and some actions reload the town scene.
 */
using LoadableContent;
using LoadableContent.Cryptex;
using UI.Common.RewardModule;

namespace UI.Common.DebugMenu
{
	public class CryptexDebugPanel : DebugMenuPanel
	{
		private CryptexModel GetActive()
		{
			return GameSession.ContentManager.GetModel<CryptexModel>(null);
		}
		
		[UIAction]
		public void TakeReward()
		{
			CryptexModel model = GetActive();
			model?.Take();
		}
		
		[UIAction]
		public void AddPoints()
		{
			CryptexModel model = GetActive();
			if (model != null)
			{
				model.AddPoints(1);
				GameSession.PlayerProgress.SavePlayerProgress();
			}
		}
		
		[UIAction]
		public void SetNextRewardPoints()
		{
			CryptexModel model = GetActive();
			if (model != null)
			{
				// Jumps to the current reward's threshold, so a reward costing 10 sets points to
				// 10. With no current reward, points become 0.
				model.SetPoints(model.CurrentReward?.Points ?? 0);
				GameSession.PlayerProgress.SavePlayerProgress();
				ReloadTownScene();
			}
		}
		
		[UIAction]
		public void ClearPoints()
		{
			CryptexModel model = GetActive();
			if (model != null)
			{
				model.SetPoints(0);
				GameSession.PlayerProgress.SavePlayerProgress();
			}
		}

		[UIAction]
		public void Finish()
		{
			CryptexModel model = GetActive();
			if (model != null)
			{
				GameSession.ContentManager.Finish(model, Welrafen.MCMU.GD.OfferFinishReason.Applied);
				GameSession.PlayerProgress.SavePlayerProgress();
				ReloadTownScene();
			}
		}

		[UIAction]
		public void RewardWindow()
		{
			CryptexModel model = GetActive();
			if (model == null) return;
			RewardUI ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
			// The window is only built in PrewarmCamera's next-frame callback. The injected prefab
			// path uses the template id and the taken count, so TakenCount 2 loads
			// RewardTier2.prefab.
			ui.PrewarmCamera(() =>
			{
				ui
					.Initialize(new Components.Module.ModuleInjection($"Assets/Events/Cryptex/{model.TemplateID}/Prefabs/Inject/Reward/RewardTier{model.TakenCount}.prefab", "icon", "icon", int.MaxValue),
						model.CurrentReward.Items)
					.ShowWindow();
			});

			HideWindow();
		}
		
		[UIAction]
		public void Reset()
		{
			GameSession.PlayerProgress.CryptexState.DBG_Reset();
			GameSession.PlayerProgress.SavePlayerProgress();
            // Raised after saving and before the reload, so listeners observe the reset state.
            PlayerProgress.onStateChanged.CallSafe();
			ReloadTownScene();
		}
	}
}
