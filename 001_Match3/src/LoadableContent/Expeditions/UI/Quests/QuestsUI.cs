/*
 * Runs the expedition quests popup. It builds one row per started quest and one marker per reward
 * tier. Once the popup has tweened in, it plays a chain that highlights newly started quests,
 * grants tiers whose threshold is reached, moves the progress bar to the stored points and
 * completes finished quests one at a time. The points already shown on the bar are stored in the
 * quest data as animatedPoints, and tiers are judged ready against that value, so rewards appear
 * only as the bar reaches them. Closing and clicks stay blocked until the chain ends; then the
 * rows are re-sorted and a completion event is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using DG.Tweening;
using Expeditions.Managers;
using Expeditions.Map.Events;
using Expeditions.Narrative.Quests;
using LoadableContent.Expeditions.Resources;
using UI.Common;
using UI.Common.ProgressBar;
using UI.Common.RewardModule;
using UI.Common.Timer;
using UI.Common.Tooltip;
using UI.Core.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.U2D;
using UnityEngine.UI;
using Utils.LocaleData;

namespace LoadableContent.Expeditions.UI.Quests
{
    public partial class QuestsUI : ExpeditionsPopup
    {
        private ExpeditionSession session;

        [SerializeField] private ScrollRect scroll;
        [SerializeField] private RectTransform scrollContent;
        [SerializeField] private QuestUIElement prefab_item;

        [SerializeField] private TimerComponentProxy timer;
        [SerializeField] private QuestsUIRewardElement prefab_reward;
        [SerializeField] private QuestsUIRewardElement prefab_reward_last;
        [SerializeField] private RectTransform rewardsParent;
        [SerializeField] private ProgressBarComponent progressBar;
        [SerializeField] private SpriteAtlas dynamitesRewardAtlas;

        public RewardTooltip Tooltip;

        /// <summary>
        /// Rows in StartedQuests order; their on-screen order is set separately through sibling
        /// indices.
        /// </summary>
        private List<QuestUIElement> quests;
        /// <summary>
        /// One element per configured reward tier, at the same index as the config list and as the
        /// indices stored in GainedRewards.
        /// </summary>
        private List<QuestsUIRewardElement> rewards;
        /// <summary>
        /// Saved once so that each tooltip opening can restore the container position after
        /// changing its pivot.
        /// </summary>
        private Vector3 _tooltipContainerDefaultLocalPos;

        /// <summary>
        /// Kept in the quest data rather than on the popup, so points animated in an earlier
        /// opening are not animated again.
        /// </summary>
        private int animatedPoints
        {
            get => _model.ExpeditionData.QuestData.AnimatedPoints;
            set => _model.ExpeditionData.QuestData.AnimatedPoints = value;
        }

        private List<string> _unseenQuestsIDs;

        public override void Initialize(ExpeditionModel model)
        {
            base.Initialize(model);
            session = model.ExpeditionSession;
            
            timer.Formatter = (time) => Utils.TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            timer.Countdown(_model.GetTimer);
            
            // Copied before ClearUnseenQuests runs below, so highlighting and sorting still know
            // which quests were new after the manager clears them.
            _unseenQuestsIDs = new List<string>(model.ExpeditionData.QuestData.UnseenStartedQuests);

            InitQuests();
            InitRewards();
            ShowNotGainedRewards();
            // Called with its defaults (instant, zero points), so the bar just shows the points
            // already animated.
            SetProgressBar();
            
            _tooltipContainerDefaultLocalPos = Tooltip.Container.localPosition;
            
            // The animation chain waits for the popup's tween-in instead of running during it.
            OnTweenIn = OnTweenedIn;
            
            model.ExpeditionSession.QuestsManager.ClearUnseenQuests();
        }

        private void OnTweenedIn()
        {
            // Closing and every click are blocked while the chain runs; both are restored in the
            // final callback.
            SetPhysicalClosable(false);
            SetClickFilter(obj => false);

            HighlightUnseenQuests(() =>
            {
                DoAnimation(() =>
                {
                    ResetClickFilter();
                    ResetPhysicalClosable();
                    
                    // Sorted again because the chain changed quest and reward states.
                    SortQuests();
                    
                    session.SendEvent(new QuestsUIQuestAnimationCompleted());
                });
            });
        }

        /// <summary>
        /// Does one step per call and calls itself again from that step's callback. The priority is
        /// fixed: first grant a tier whose threshold animatedPoints has reached, else move the bar
        /// toward the stored points, else complete the first finished, unrewarded quest. When none
        /// applies, it calls callback. Tiers come first because GetProgress caps the bar at the end
        /// of the current tier's section, so a tier has to be granted before the bar can pass it.
        /// </summary>
        private void DoAnimation(Action callback)
        {
            SortQuests();

            if (GetReadyToGainReward() != null)
            {
                CheckCompletedRewards(() =>
                {
                    ShowNotGainedRewards();
                    DoAnimation(callback);
                });
                return;
            }

            if (animatedPoints < _model.ExpeditionData.QuestData.Points)
            {
                // Example: stored points 45 and animated points 30 give a 15-point tween;
                // afterwards animatedPoints is 45 and this branch is skipped.
                int animatePointsAmount = _model.ExpeditionData.QuestData.Points - animatedPoints;
                SetProgressBar(false,
                    () => { DoAnimation(callback); },
                    animatePointsAmount);
                return;
            }

            if (GetFirstCompletedAndNotRewardedQuest() != null)
            {
                CheckCompletedQuests(() =>
                {
                    DoAnimation(callback);
                });
                return;
            }

            callback.CallSafe();
        }

        /// <summary>
        /// A lazy query, evaluated again on each use against the quests' current completion state.
        /// </summary>
        private IEnumerable<QuestUIElement> GetUnseenQuests() =>
            quests.Where(quest => !quest.Quest.IsCompleted && _unseenQuestsIDs.Contains(quest.Quest.id));

        private void HighlightUnseenQuests(Action callback)
        {
            if (GetUnseenQuests().Any() == false)
            {
                callback.CallSafe();
                return;
            }

            // Blocks input through the event system for the two-second highlight; the matching
            // decrease is in the deferred callback.
            EventSystemController.IncreaseBlockerCount(this);

            var unseenQuests = GetUnseenQuests();

            unseenQuests.Do(quest =>
            {
                // The mark moves under the popup root, keeping its world position, so it is shown
                // outside its row; after two seconds it is moved back and hidden.
                quest.UnseenMark.transform.SetParent(transform);
                quest.UnseenMark.SetActive(true);
            });

            CommonUtils.RunDeffered(2f, () =>
            {
                // unseenQuests is evaluated again here, so it covers the quests that are unseen
                // and still not completed at this moment.
                unseenQuests.Do(quest =>
                {
                    quest.UnseenMark.transform.SetParent(quest.transform);
                    quest.UnseenMark.SetActive(false);
                });

                EventSystemController.DecreaseBlockerCount(this);
                callback.CallSafe();
            });
        }

        /// <summary>
        /// The order of the three moves matters: unseen quests end above the ready-to-reward ones,
        /// and quests whose reward is already gained end at the bottom whatever else applied.
        /// </summary>
        private void SortQuests()
        {
            MoveReadyToGainRewardQuestsToTop();
            MoveUnseenQuestsToTop();
            MoveCompletedQuestsToBottom();
        }

        private void MoveReadyToGainRewardQuestsToTop()
        {
            // Walking backwards with SetAsFirstSibling leaves the moved rows in list order, with
            // the lowest index on top.
            for (int i = quests.Count - 1; i >= 0; i--)
            {
                QuestUIElement item = quests[i];
                if (item.Quest.IsCompleted && item.Quest.rewardGained == false)
                {
                    item.transform.SetAsFirstSibling();
                }
            }
        }

        private void MoveUnseenQuestsToTop()
        {
            GetUnseenQuests().Do(quest => quest.transform.SetAsFirstSibling());
        }

        private void MoveCompletedQuestsToBottom()
        {
            // Walking backwards with SetAsLastSibling puts the lowest-index rewarded quest last.
            for (int i = quests.Count - 1; i >= 0; i--)
            {
                QuestUIElement item = quests[i];
                if (item.Quest.rewardGained)
                {
                    item.transform.SetAsLastSibling();
                    // Undoes the collapse and fade left by AnimateQuestComplete, so a moved row
                    // gets back the prefab's size and full opacity, with its points marker hidden.
                    item.transform.localScale = Vector3.one;
                    item.transform.AsRectTransform().sizeDelta = prefab_item.transform.AsRectTransform().sizeDelta;
                    item.CanvasGroup.alpha = 1;
                    item.GetVisualCenter().gameObject.SetActive(false);
                }
            }
        }

        private void InitQuests()
        {
            // Rows from an earlier call are destroyed before rebuilding.
            if (quests != null)
            {
                quests.Do(a => Destroy(a.gameObject));
            }

            quests = new List<QuestUIElement>();

            foreach (QuestState item in _model.ExpeditionData.QuestData.StartedQuests)
            {
                QuestUIElement questUIElement =
                    InstantiateProxy.Inst<QuestUIElement>(prefab_item).GetComponent<QuestUIElement>();
                questUIElement.transform.SetParent(scrollContent);
                questUIElement.transform.localScale = Vector3.one;
                questUIElement.transform.localPosition = Vector3.zero;
                questUIElement.gameObject.SetActive(true);
                questUIElement.Initialize(item);
                questUIElement.DBG_OnIconClickCallback = DBG_OnItemClicked;
                questUIElement.OnHelpClickCallback = OnQuestHelpClicked;
                quests.Add(questUIElement);
            }

            SortQuests();
            // (1,1) scrolls the list to its top, so the first rows after sorting are in view.
            scroll.normalizedPosition = Vector2.one;
        }

        private void InitRewards()
        {
            if (rewards != null)
            {
                rewards.Do(a => Destroy(a.gameObject));
            }

            rewards = new List<QuestsUIRewardElement>();
            for (int i = 0; i < _model.ExpeditionConfig.QuestConfig.Rewards.Count; i++)
            {
                RewardConfig rewardsConfig = _model.ExpeditionConfig.QuestConfig.Rewards[i];
                // The last tier uses its own prefab and IsLast flag; the flag also sets the
                // tooltip pivot in OnRewardClicked.
                bool last = (i == _model.ExpeditionConfig.QuestConfig.Rewards.Count - 1);
                QuestsUIRewardElement questsUIRewardElement = InstantiateProxy.Inst(last ? prefab_reward_last : prefab_reward).GetComponent<QuestsUIRewardElement>();
                questsUIRewardElement.IsLast = last;
                questsUIRewardElement.transform.SetParent(rewardsParent);
                questsUIRewardElement.transform.localScale = Vector3.one;
                questsUIRewardElement.transform.localPosition = Vector3.zero;
                questsUIRewardElement.gameObject.SetActive(true);
                questsUIRewardElement.Initialize(rewardsConfig);
                questsUIRewardElement.onClick = OnRewardClicked;
                rewards.Add(questsUIRewardElement);
            }

            for (int i = 0; i < rewards.Count; i++)
            {
                QuestsUIRewardElement questsUIRewardElement = rewards[i];
                // Tiers are spaced evenly, with the last one at the right edge: for a width of 300
                // and three tiers, x is -50, 50 and 150.
                float x = rewardsParent.sizeDelta.x * (i + 1) * 1f / rewards.Count;
                x -= rewardsParent.sizeDelta.x / 2f;
                questsUIRewardElement.transform.AsRectTransform().anchoredPosition = new Vector2(x, 0);
            }
        }

        private void DBG_OnItemClicked(QuestState quest)
        {
            // Icon clicks change progress only when cheats are enabled.
            if (GameSession.isCheatsEnabled)
            {
                session.QuestsManager.DBG_AddProgress(quest);
            }
        }

        /// <summary>
        /// Offers every started quest to every row; the guard in QuestUIElement.UpdateInfo makes
        /// each row take only its own quest.
        /// </summary>
        private void UpdateItems()
        {
            foreach (QuestState item in _model.ExpeditionData.QuestData.StartedQuests)
            {
                foreach (QuestUIElement quest in quests)
                {
                    quest.UpdateInfo(item);
                }
            }
        }

        /// Shows the bar at the points already animated; not instant: moves it on by those points first.
        private void SetProgressBar(bool instant = true, Action callback = null, int points = 0)
        {
            // Instant mode adds the points at once; with the default of 0 it only redraws the bar.
            if (instant)
            {
                animatedPoints += points;
                progressBar.SetProgress(GetProgress(animatedPoints));
                callback.CallSafe();
                return;
            }

            int from = animatedPoints;
            // Tweens a float from the animated points to from + points over one second and redraws
            // the bar each frame. animatedPoints is written only when the tween completes, so
            // GetReadyToGainReward sees the new value only then.
            DOTween.To(() => (float)from, value => progressBar.SetProgress(GetProgress(value)), from + points, 1f)
                .OnComplete(() =>
                {
                    animatedPoints = from + points;
                    callback.CallSafe();
                });
        }

        /// <summary>
        /// Maps points to a bar fraction in which every tier gets an equal share, whatever its
        /// point gap. The fraction is the first ungained tier's index share plus the progress
        /// between the previous threshold and its own, capped at the end of its share. Example:
        /// with thresholds 10, 30 and 60, tier 1 not gained and 20 points, prev is 10 and next is
        /// 30, so 1/3 + (10/20)/3 = 0.5, below the cap of 2/3.
        /// </summary>
        private float GetProgress(float? points = null)
        {
            float result;
            QuestsUIRewardElement notGainedReward = GetFirstNotGainedReward();

            if (notGainedReward == null)
            {
                // All tiers gained gives a full bar.
                result = 1;
            }
            else
            {
                int index = rewards.IndexOf(notGainedReward);
                float prevPoints = 0;
                if (index > 0)
                {
                    prevPoints = rewards[index - 1].RewardsConfig.Points;
                }

                float nextPoints = rewards[index].RewardsConfig.Points;
                // Without an argument the stored quest points are used, not animatedPoints.
                float currentPointsOnSection = (points ?? _model.ExpeditionData.QuestData.Points) - prevPoints;
                result = index * (1f / rewards.Count) + currentPointsOnSection / (nextPoints - prevPoints) / rewards.Count;
                
                float maxProgressValue = 1f / rewards.Count * (index + 1);
                result = Mathf.Min(result, maxProgressValue);
            }

            return result;
        }

        /// <summary>
        /// Compares thresholds with animatedPoints, not the stored points, so a tier is offered
        /// only once the bar has reached it; index i is looked up in GainedRewards.
        /// </summary>
        private QuestsUIRewardElement GetReadyToGainReward()
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                QuestsUIRewardElement readyToGainReward = rewards[i];
                if (!_model.ExpeditionData.QuestData.GainedRewards.Contains(i) &&
                    readyToGainReward.RewardsConfig.Points <= animatedPoints)
                {
                    return rewards[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The tier found here defines the bar's current section in GetProgress and the fly target
        /// in AnimateQuestComplete.
        /// </summary>
        private QuestsUIRewardElement GetFirstNotGainedReward()
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                if (!_model.ExpeditionData.QuestData.GainedRewards.Contains(i))
                {
                    return rewards[i];
                }
            }

            return null;
        }

        private QuestUIElement GetFirstCompletedAndNotRewardedQuest()
        {
            foreach (QuestUIElement quest in quests)
            {
                if (quest.Quest.IsCompleted && quest.Quest.rewardGained == false)
                {
                    return quest;
                }
            }

            return null;
        }

        private void CheckCompletedQuests(Action callback)
        {
            // Passes the first completed, unrewarded quest to QuestsManager.CompleteQuest, then
            // animates its row; callback runs after the bar has moved by that quest's points.
            QuestUIElement questReady = GetFirstCompletedAndNotRewardedQuest();
            if (questReady != null)
            {
                session.QuestsManager.CompleteQuest(questReady.Quest);
                AnimateQuestComplete(questReady, callback);
            }
            else
            {
                callback.CallSafe();
            }
        }

        /// <summary>
        /// Builds one sequence: a half-second pause, then over one second the row shrinks to zero
        /// height and fades, and the scroll layout is marked for rebuild each tick so the rows
        /// below move up. If a tier is still to gain, a copy of the points label flies to it and is
        /// destroyed, the bar is stepped by the quest's points, and the tier shakes. Otherwise the
        /// bar is stepped right after the collapse.
        /// </summary>
        private void AnimateQuestComplete(QuestUIElement element, Action callback)
        {
            TweenCallback stepPointsBarCallback = () =>
            {
                SetProgressBar(false, callback,
                    element.Quest.config.Points);
            };

            float time = 1f;

            RectTransform animatedElementTransform = element.transform.AsRectTransform();
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(.5f);
            sequence.Append(animatedElementTransform.DOScaleY(0, time));
            sequence.Join(animatedElementTransform
                .DOSizeDelta(new Vector2(animatedElementTransform.sizeDelta.x, 0), time));
            sequence.Join(element.CanvasGroup.DOFade(0, time));
            sequence.Join(DOTweenExtensions.DOGeneric(time, delegate(float p)
            {
                LayoutRebuilder.MarkLayoutForRebuild(scrollContent);
            }));
            QuestsUIRewardElement reward = GetFirstNotGainedReward();
            if (reward != null)
            {
                RectTransform flyTransform =
                    Instantiate(element.Lbl_points.gameObject, transform, true).transform as RectTransform;
                flyTransform.SetAsLastSibling();
                element.Lbl_points.gameObject.SetActive(false);

                sequence.Join(flyTransform.DOMove(reward.transform.position, time));
                sequence.AppendCallback(() => { Destroy(flyTransform.gameObject); });
                // This callback starts the bar tween; the shake appended after it runs alongside
                // that tween, because the bar tween is not part of the sequence.
                sequence.AppendCallback(stepPointsBarCallback);
                sequence.Append(reward.transform.DOShakeRotation(time, 20, 10, 90));
                sequence.Join(reward.transform.DOShakePosition(time, 1, 10, 90));
            }
            else
            {
                sequence.AppendCallback(stepPointsBarCallback);
            }
        }

        private void ShowNotGainedRewards()
        {
            // For each configured tier, gained tells whether its index is in GainedRewards, and
            // nextToGain is true only for the first tier not gained; both, with the stored points,
            // go to every reward element's UpdateInfo.
            bool first = true;
            for (int i = 0; i < _model.ExpeditionConfig.QuestConfig.Rewards.Count; i++)
            {
                bool gained = _model.ExpeditionData.QuestData.GainedRewards.Contains(i);
                bool nextToGain = (first && !gained);
                if (gained == false)
                {
                    first = false;
                }

                foreach (QuestsUIRewardElement reward in rewards)
                {
                    reward.UpdateInfo(_model.ExpeditionConfig.QuestConfig.Rewards[i],
                        _model.ExpeditionData.QuestData.Points,
                        gained,
                        nextToGain);
                }
            }
        }

        private void CheckCompletedRewards(Action callback)
        {
            var rewardReady = GetReadyToGainReward();
            
            if (rewardReady == null)
            {
                callback.CallSafe();
                return;
            }

            RewardConfig rewardConfig = rewardReady.RewardsConfig;
            // The tier is recorded with the manager before the reward window opens.
            session.QuestsManager.GainReward(rewardConfig);
            GiveReward(callback, rewardConfig);
        }

        private void GiveReward(Action callback, RewardConfig rewardConfig)
        {
            // A reference comparison with the last configured tier picks the window style name.
            bool notIsLast = rewardConfig != _model.ExpeditionConfig.QuestConfig.Rewards.Last();
            
            List<RewardDescription> rewardDescriptions = GetRewardDescriptions(rewardConfig.Items);
            
            RewardUI ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            // The window is set up and shown only after its camera is prewarmed; its close
            // callback tracks SUCCESS when all quests and rewards are done, then continues the
            // chain.
            ui.PrewarmCamera(() =>
            {
                ui.Initialize(new ExpeditionRewardInjection(_model, notIsLast ? "RewardBlue" : "RewardRed"),
                              rewardConfig.Items,
                              rewardDescriptions,
                              () =>
                {
                    if (session.QuestsManager.IsAllQuestsCompletedAndRewardsGained())
                    {
                        _model.TrackAction("SUCCESS");
                    }
                    
                    // Null when reached from the editor shortcut in OnRewardClicked.
                    callback?.Invoke();
                });
            
                ui.DontShowHud = true;
                ui.ShowWindow();
            });

            // Items are applied right away, not when the window closes: expedition rewards go to
            // the game session, others through a StateAdapter over the lives state; progress is
            // then saved.
            if (rewardConfig.ExpeditionReward)
            {
                _model.ResourcesManager.ApplyRewards(GameSession, rewardConfig.Items, "expedition_quest");
            }
            else
            {
                _model.ResourcesManager.ApplyRewards(new StateAdapter(GameSession, GameSession.PlayerProgress.LivesState), rewardConfig.Items, "expedition_quest");
            }
            _model.TrackAction("QUEST_REWARD_" + _model.ExpeditionConfig.QuestConfig.Rewards.IndexOf(rewardConfig));

            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        private List<RewardDescription> GetRewardDescriptions(List<Reward> rewards)
        {
            return rewards.Select(reward =>
            {
                RewardDescription description = RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT);
                // Rewards that IsEEReward accepts take their icon from the dynamites atlas.
                if (LoadableContent.Expeditions.Resources.ResourcesManager.IsEEReward(reward))
                {
                    description.IconAtlas = dynamitesRewardAtlas.name;
                }
                
                return description;
            }).ToList();
        }

        private void OnRewardClicked(QuestsUIRewardElement element)
        {
            // In the editor, holding Left Shift grants the tier directly, with no callback and no
            // tooltip.
            if (Application.isEditor && Input.GetKey(KeyCode.LeftShift))
            {
                GiveReward(null, element.RewardsConfig);
                return;
            }

            OnRewardClicked(element, true);
        }

        /// <summary>
        /// Handles the tooltip by its state. If it is visible for this element, nothing happens; if
        /// it is visible for another element, it is hidden and reopened for this one from the hide
        /// callback. While it tweens out or in, the reopen is queued in the matching callback.
        /// Queued reopens go through the one-argument overload, so they pass auto-hide as true.
        /// </summary>
        public void OnRewardClicked(QuestsUIRewardElement element, bool allowTooltipAutoHide)
        {
            if (Tooltip == null)
            {
                return;
            }

            if (Tooltip.State == UIBaseState.Visible)
            {
                if (Tooltip.TargetElement is QuestsUIRewardElement && Tooltip.TargetElement == element)
                {
                    return;
                }

                Tooltip.HideCallback = (t) => { OnRewardClicked(element); };
                Tooltip.Hide(instant: false);
                return;
            }
            else if (Tooltip.State == UIBaseState.TweenOut)
            {
                Tooltip.HideCallback = (t) => { OnRewardClicked(element); };
                return;
            }
            else if (Tooltip.State == UIBaseState.TweenIn)
            {
                Tooltip.ShowCallback = (t) => { OnRewardClicked(element); };
                return;
            }

            Tooltip.Initialize(GetRewardDescriptions(element.RewardsConfig.Items));
            Tooltip.transform.position = element.tooltipPos.position;
            Tooltip.gameObject.SetActive(true);
            Tooltip.Show(allowTooltipAutoHide);
            Tooltip.TargetElement = element;
            
            if (element.IsLast)
            {
                // The last tier sits at the right edge, so a pivot near the right makes the
                // tooltip extend leftwards; the saved container position is restored after each
                // pivot change.
                Tooltip.Container.pivot = new Vector2(.93f, 0);
            }
            else
            {
                Tooltip.Container.pivot = new Vector2(.5f, 0);
            }
            Tooltip.Container.localPosition = _tooltipContainerDefaultLocalPos;
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            // Cleared first so a queued reopen does not fire after the popup closes.
            Tooltip.HideCallback = null;
            Tooltip.Hide(instant: true);
            
            session.SendEvent(new QuestsUIClosed());
        }
        
        private void OnQuestHelpClicked(QuestState quest)
        {
            PlayButtonSound();

            ExpeditionEvent evt = null;
            
            // Chooses the map search: a cell for exploration quests, else an object id, else the
            // brush's hash; when none applies, the click only plays the sound.
            if (quest.config.QuestType == QuestType.CellsExploration)
            {
                evt = new FindCell(quest.config.TargetCell);
            }
            else if (!string.IsNullOrEmpty(quest.config.TargetObjId))
            {
                evt = new FindObject(quest.config.TargetObjId, quest.config.MultipleFind);
            }
            else if (quest.config.TargetBrush)
            {
                evt = new FindObject(quest.config.TargetBrush.GetVirtualHashCode(), quest.config.MultipleFind);
            }
            
            if (evt != null)
            {
                // The event is sent only after the popup has closed.
                Close(() => session.SendEvent(evt));
            }
        }
        
        
        public QuestsUIRewardElement GetFirstReward()
        {
            return rewards.First();
        }

        public QuestUIElement GetFirstQuest()
        {
            // Walks scrollContent children in sibling order, so it returns the top visible row
            // after sorting, not the first entry in the quests list.
            for (int i = 0; i < scrollContent.childCount; i++)
            {
                GameObject go = scrollContent.GetChild(i).gameObject;

                if (go.activeSelf)
                {
                    return go.GetComponent<QuestUIElement>();
                }
            }

            return null;
        }

        public QuestsUIRewardElement GetLastReward()
        {
            return rewards.Last();
        }
    }
}
