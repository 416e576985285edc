using System;
using Weldavo.Core;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.ComponentProxy.Common.Text;
using TMPro;
using UI.Components.Tooltip;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Stories.LoadingUI.Items
{
    /// <summary>
    /// One quest item's scene references, filled in by StoriesQuestItemsView. SetAsCurrent scales
    /// ScalableRoot to 1.06 on x and y, or back to one. OnClick forwards to OnClickCallback, which
    /// is NonSerialized, so it exists only after code assigns it and does nothing while null.
    /// </summary>
    public class StoriesQuestItemView : MonoBehaviour
    {
        public Image Background;
        public Image Frame;
        public GameObject CompletedMark;
        public GameObject AvailableMark;
        public Image Icon;
        public TextMeshProUGUI Count;
        [NonSerialized]
        public Action OnClickCallback;
        public LocalizedTextModule LocalizedTextModule;
        public TooltipComponentProxy Tooltip;
        public Transform VisualPivot;
        public StoriesQuestState State;
        public CanvasGroup CanvasGroup;
        public Animator Animator;
        public Transform ScalableRoot;
        public TransformComponentProxy FrameEffect;

        public void SetAsCurrent(bool state)
        {
            ScalableRoot.localScale = state ? new Vector3(1.06f, 1.06f, 1f) : Vector3.one;
        }

        [UIAction]
        public void OnClick()
        {
            OnClickCallback?.Invoke();
        }
    }
}
