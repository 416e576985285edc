/*
 * Quests button on the expedition map. Initialize binds it to the session and runs CheckQuests,
 * then runs it again on every QuestsChanged event. The widget hides itself once all quests are
 * complete with rewards gained, and shows the unseen mark while there are unseen changes. A click
 * loads the quests popup prefab from the model's template folder, initializes and shows it, then
 * sends QuestWidgetClicked.
 */
using DG.Tweening;
using Expeditions.Map.Events;
using LoadableContent.Expeditions.UI.Quests;
using UI;
using UI.Components.Module;
using UI.Widgets;
using UnityEngine;
using Utils;

namespace LoadableContent.Expeditions.UI
{
	public class QuestsWidget : Widget
	{
		[SerializeField] private GameObject _mark_Unseen;
		public GameObject TUTORIAL_TEMP_Hand;

		private global::Expeditions.Managers.ExpeditionSession expeditionSession;
		private ExpeditionModel                        model;
		
		public void Initialize(GameSession session,global::Expeditions.Managers.ExpeditionSession expeditionSession)
		{
			// The base widget gets no injection; the session supplies everything else.
			base.Initialize(session,null);
			this.expeditionSession = expeditionSession;
			model = expeditionSession.ExpeditionModel;
			CheckQuests();

			expeditionSession.QuestsManager.event_QuestsChanged += CheckQuests;

			Sequence seq = DOTween.Sequence();
			
			// A loop count of -1 makes the DOTween sequence repeat forever: a one-second shake of
			// the mark followed by a five-second pause.
			seq.SetLoops(-1);
			
			seq.Append(_mark_Unseen.transform.DOShakeRotation(1, 20, 10));
			seq.AppendInterval(5);
		}

		private void CheckQuests()
		{
			gameObject.SetActive(!expeditionSession.QuestsManager.IsAllQuestsCompletedAndRewardsGained());
			_mark_Unseen.SetActive(expeditionSession.QuestsManager.HaveUnseenChanges());
		}

		private void OnDestroy()
		{
			// Guarded because the widget can be destroyed before Initialize has set the session.
			if (expeditionSession != null && expeditionSession.QuestsManager != null)
			{
				expeditionSession.QuestsManager.event_QuestsChanged -= CheckQuests;
			}
		}

		[UIAction]
		public override void OnClick()
		{
			base.OnClick();
			UiManager.CreateUI<QuestsUI>(GameSession, Utils.UIPath.FromPath<QuestsUI>(
				
				@$"Assets/Events/Expedition/{model.TemplateID}/Prefabs/UI/PREF_UI_QuestsUI.prefab"), ui =>
			{
				ui.Initialize(model);
				ui.ShowWindow();
				
				expeditionSession.SendEvent(new QuestWidgetClicked());
			});
		}
	}
}
