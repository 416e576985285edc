/*
 * Shows one quest row and forwards its clicks. Initialize binds the row to a QuestState and fills
 * its text, icon, completion markers and help button. Later UpdateInfo calls refresh the row, but
 * only for the quest it is bound to. Help and icon clicks go to callbacks set by the owning list,
 * and help clicks are ignored once the quest is complete.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Text;
using Expeditions.Narrative.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LoadableContent.Expeditions.UI.Quests
{
    public class QuestUIElement : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [FormerlySerializedAs("lbl_points")]
        public TextMeshProUGUI Lbl_points;
        [SerializeField] private LocalizedTextModule lbl_description;
        [SerializeField] private TextMeshProUGUI lbl_progress;

        [SerializeField] private Button btn_help;

        [SerializeField] private GameObject status_completed;
        [SerializeField] private GameObject status_unCompleted;
        
        public CanvasGroup CanvasGroup;
        
        [SerializeField] private RectTransform pointsVisualCenter;

        public GameObject UnseenMark;

        public QuestState Quest { get; private set; }
        public Action<QuestState> OnHelpClickCallback;
        public Action<QuestState> DBG_OnIconClickCallback;

        public void Initialize(QuestState quest)
        {
            Quest = quest;
            UpdateInfo(quest);
        }

        public void UpdateInfo(QuestState quest)
        {
            // Owners may offer every quest to every row; this reference check makes a row react
            // only to its own quest.
            if (Quest != quest)
            {
                return;
            }
            
            lbl_description.UpdateKey($"expedition_quest_{quest.id}");

            Lbl_points.text = quest.config.Points.ToString();

            // Progress is clamped to the goal, so 7 actions on a goal of 5 shows 5/5.
            lbl_progress.text = Mathf.Min(quest.progress, quest.config.ActionsCount) + "/" +
                                quest.config.ActionsCount;
            
            // Without a configured icon, the sprite already on the image stays.
            if (quest.config.Icon)
            {
                icon.sprite = quest.config.Icon;
            }

            status_completed.SetActive(quest.IsCompleted);
            status_unCompleted.SetActive(!quest.IsCompleted);

            btn_help.enabled = !quest.IsCompleted;
            
            // The points marker is hidden once the quest's reward has been collected.
            pointsVisualCenter.gameObject.SetActive(!quest.rewardGained);
        }

        public void OnHelpClick()
        {
            if (Quest.IsCompleted)
            {
                return;
            }
            OnHelpClickCallback.CallSafe(Quest);
        }

        public void DBG_OnIconClick()
        {
            DBG_OnIconClickCallback.CallSafe(Quest);
        }

        public RectTransform GetVisualCenter()
        {
            return pointsVisualCenter;
        }
    }
}
