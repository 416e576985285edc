/*
 * Drives quest progress for an expedition: binds configured quests to saved states, counts create,
 * destroy and cell-exploration actions, and claims points and rewards. Game code reports actions
 * through OnObjectCompleted, OnObjectDestroyed and OnCellStateChanged, and matching started quests
 * advance. Start, quarter and completion steps go to the tracker, and start and end go to the
 * dialogues manager. Each change raises event_QuestsChanged, which the manager handles itself by
 * saving player progress, while quests with a running dialogue are held back from
 * HaveUnseenChanges until the dialogue calls back.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Managers;
using Expeditions.Map;
using Expeditions.Map.Exploration;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Narrative.Quests
{
	public class QuestsManager
	{
		public event Action event_QuestsChanged;

		private GameSession gameSession;

		private ExpeditionSession expeditionSession;

		private LoadableContent.Expeditions.ExpeditionModel model;

		public QuestsManager(ExpeditionSession expeditionSession)
		{
			this.expeditionSession = expeditionSession;
			model = expeditionSession.ExpeditionModel;
			gameSession = model.GameSession;

			// Finds or creates the saved state for each configured quest by id and rebinds its
			// config. Every quest except the exploration ones starts at once; exploration quests
			// wait for their trigger cell.
			model.ExpeditionConfig.QuestConfig.Quests.Do(config =>
			{
				if (config == null)
				{
					Debug.LogError("config == null Expedition/" + model.TemplateID + "/QuestsConfigs");
					return;
				}

				var state = model.ExpeditionData.QuestData.Quests.FirstOrDefault(a =>
				{
					if (a == null)
					{
						Debug.LogError("1 a == null");
						return false;
					}

					return a.id == config.Id;
				});

				if (state == null)
				{
					state = new QuestState
					{
						id = config.Id,
					};
					
					model.ExpeditionData.QuestData.Quests.Add(state);
				}

				state.config = config;
				if (!state.isStarted)
				{
					state.isStarted = state.config.QuestType != QuestType.CellsExploration;
				}
			});

			// States left without a config, such as saved ids no longer in the config, are
			// dropped.
			model.ExpeditionData.QuestData.Quests.RemoveAll(a => a == null || a.config == null);

			event_QuestsChanged += OnQuestsChanged;
		}

		public void Dispose()
		{
			gameSession = null;
			model = null;
			expeditionSession = null;
			event_QuestsChanged = null;

			_questsWithActiveDialogues.Clear();
			_questsWithActiveDialogues = null;
		}

		private void OnQuestsChanged()
		{
			gameSession.PlayerProgress.SavePlayerProgress(false);
		}

		/// <summary>
		/// Claims a finished quest: marking it rewarded stops further actions counting toward it,
		/// and its points are added to the total.
		/// </summary>
		public void CompleteQuest(QuestState quest)
		{
			quest.rewardGained = true;

			model.ExpeditionData.QuestData.Points += quest.config.Points;

			event_QuestsChanged.CallSafe();
		}

		public void GainReward(RewardConfig config)
		{
			// Stored as the tier's index in the config list.
			model.ExpeditionData.QuestData.GainedRewards.Add(model.ExpeditionConfig.QuestConfig.Rewards.IndexOf(config));

			event_QuestsChanged.CallSafe();
		}

		public void OnObjectCompleted(string objId)
		{
			HandleAction(QuestType.CreateObjects, objId, -1);
		}

		public void OnObjectCompleted(int brushHash)
		{
			HandleAction(QuestType.CreateObjects, null, brushHash);
		}

		public void OnObjectDestroyed(string objId)
		{
			HandleAction(QuestType.DestroyObjects, objId, -1);
		}
		public void OnObjectDestroyed(int brushHash)
		{
			HandleAction(QuestType.DestroyObjects, null, brushHash);
		}

		/// <summary>
		/// A brush hash of -1 or an empty object id means that key is not checked. Only started,
		/// unclaimed, unfinished quests of the given type advance, by one per call, and each that
		/// reaches ActionsCount runs its end handling.
		/// </summary>
		private void HandleAction(QuestType questType, string objId, int brushHash)
		{
			bool anyQuestToProgress = false;
			foreach (var curQuest in model.ExpeditionData.QuestData.Quests)
			{
				if (curQuest.isStarted && !curQuest.rewardGained && !curQuest.IsCompleted && curQuest.config.QuestType == questType)
				{
					bool isTarget = (!string.IsNullOrEmpty(objId) && curQuest.config.TargetObjId == objId) ||
									(brushHash != -1 && curQuest.config.TargetBrush != null && curQuest.config.TargetBrush.GetVirtualHashCode() == brushHash);

					if (isTarget)
					{
						curQuest.progress++;
						anyQuestToProgress = true;
						if (curQuest.IsCompleted)
						{
							OnQuestEnd(curQuest);
						}
						else
						{
							OnQuestProgress(curQuest);
						}
					}
				}
			}

			if (anyQuestToProgress)
			{
				event_QuestsChanged.CallSafe();
			}
		}

		public void OnCellStateChanged(GridPosition position, Map.Exploration.VisibilityState newState)
		{
			if (!newState.IsVisible())
			{
				return;
			}

			bool anyQuestToProgress = false;
			foreach (var curQuest in model.ExpeditionData.QuestData.Quests)
			{
				if (curQuest.config.QuestType != QuestType.CellsExploration || curQuest.rewardGained || curQuest.IsCompleted)
				{
					continue;
				}

				// In one call a quest either progresses or starts, never both.
				if (curQuest.isStarted && curQuest.config.TargetCell == position)
				{
					curQuest.progress++;
					anyQuestToProgress = true;
					if (curQuest.IsCompleted)
					{
						OnQuestEnd(curQuest);
					}
					else
					{
						OnQuestProgress(curQuest);
					}
				}
				else if (!curQuest.isStarted && curQuest.config.TriggerCell == position)
				{
					curQuest.isStarted = true;
					anyQuestToProgress = true;

					OnQuestStart(curQuest);
				}
			}

			if (anyQuestToProgress)
			{
				event_QuestsChanged.CallSafe();
			}
		}

		private void OnQuestStart(QuestState quest)
		{
			model.ExpeditionData.QuestData.UnseenStartedQuests.Add(quest.id);
			expeditionSession.ExpeditionModel.Tracker.TrackQuest(quest, QuestState.STARTED);

			// Holding the quest here keeps HaveUnseenChanges from flagging it until its start
			// dialogue finishes.
			_questsWithActiveDialogues.Add(quest);
			event_QuestsChanged.CallSafe();

			expeditionSession.DialoguesManager.OnQuestStarted(quest, () =>
			{
				_questsWithActiveDialogues.Remove(quest);
				event_QuestsChanged.CallSafe();
			});
		}

		private void OnQuestProgress(QuestState quest)
		{
			if (quest.IsQuarterReached())
				expeditionSession.ExpeditionModel.Tracker.TrackQuest(quest, QuestState.PROGRESS);
		}

		private void OnQuestEnd(QuestState quest)
		{
			expeditionSession.ExpeditionModel.Tracker.TrackQuest(quest, QuestState.COMPLETE);

			_questsWithActiveDialogues.Add(quest);
			event_QuestsChanged.CallSafe();

			expeditionSession.DialoguesManager.OnQuestEnded(quest, () =>
			{
				_questsWithActiveDialogues.Remove(quest);
				event_QuestsChanged.CallSafe();
			});
		}

		/// <summary>
		/// Debug helper: raises progress without tracking, dialogues or the completion check.
		/// </summary>
		public void DBG_AddProgress(QuestState quest)
		{
			if (!quest.isStarted || quest.rewardGained)
			{
				return;
			}

			quest.progress++;

			event_QuestsChanged.CallSafe();
		}

		public void Reset()
		{
			// Replaces all quest states, points and claimed rewards with a fresh empty instance.
			model.ExpeditionData.QuestData = new QuestData();
		}

		public bool IsAllQuestsCompletedAndRewardsGained()
		{
			// True when every state is completed and the number of claimed reward indexes equals
			// the number of reward tiers.
			return model.ExpeditionData.QuestData.Quests.All(a => a.IsCompleted) && model.ExpeditionData.QuestData.GainedRewards.Count == model.ExpeditionConfig.QuestConfig.Rewards.Count;
		}

		public bool HaveUnseenChanges()
		{
			// Unseen changes are newly started quests, or completed but unclaimed ones, leaving
			// out quests whose dialogue is still running.
			if (model.ExpeditionData.QuestData.UnseenStartedQuests.Any_iter(a => !_questsWithActiveDialogues.Any_iter(b => a == b.id)))
			{
				return true;
			}

			foreach (var quest in model.ExpeditionData.QuestData.Quests)
			{
				if (quest.IsCompleted && !quest.rewardGained && !_questsWithActiveDialogues.Contains(quest))
				{
					return true;
				}
			}

			return false;
		}

		public void ClearUnseenQuests()
		{
			model.ExpeditionData.QuestData.UnseenStartedQuests.Clear();
			model.GameSession.PlayerProgress.SavePlayerProgress(false);

			event_QuestsChanged.CallSafe();
		}

		/// <summary>
		/// Quests whose start or end dialogue has not yet called back.
		/// </summary>
		private List<QuestState> _questsWithActiveDialogues = new List<QuestState>();
	}
}
