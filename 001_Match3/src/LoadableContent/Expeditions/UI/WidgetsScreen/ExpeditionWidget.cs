/*
 * Holds one widget's view on the widgets screen: serialized references to its canvas group,
 * transforms, text and state view. It also holds runtime-only fields that Unity does not
 * serialize: a target position provider, a click callback, permanence, id, type and scale. OnClick
 * invokes OnClickCallback only when one is set.
 */
#region

using System;
using DG.Tweening;
using LoadableContent.Core;
using TMPro;
using UI;
using UI.Core.State;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace LoadableContent.Expeditions.UI.WidgetsScreen
{
    public class ExpeditionWidget : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public RectTransform Transform;
        public Transform AnimationRoot;

        [NonSerialized]
        public Func<Vector3> Target;

        [NonSerialized]
        public Action  OnClickCallback;

        [NonSerialized]
        public bool IsPermanent;
        
        public TextMeshProUGUI Text;
        public StateViewContainer StateViewContainer;

        [NonSerialized]
        public int Uid;

        [NonSerialized]
        public WidgetType WidgetType;

        [NonSerialized]
        public float Scale;

        [UIAction]
        public void OnClick()
        {
            OnClickCallback?.Invoke();
        }
    }
}
