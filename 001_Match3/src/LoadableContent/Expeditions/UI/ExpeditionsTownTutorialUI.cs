/*
 * Shows a one-page tutorial popup in the town that points at this expedition's building widget. On
 * Initialize the popup cannot be closed by the user and input is blocked for half a second. After
 * that the block is lifted and page 1 is shown, highlighted over the widget.
 */
using System;
using Expeditions.Narrative;
using LoadableContent.Expeditions.Resources;
using DG.Tweening;
using UI;
using UI.Core.Popup;
using UI.HighlightUI;
using UI.TownMainUI;
using UnityEngine;
using Garrorex.UI;
using Sirenix.OdinInspector;
using UI.Widgets;
using UniRx;

namespace LoadableContent.Expeditions.UI
{
	public class ExpeditionsTownTutorialUI : ExpeditionsPopup, IAlwaysVisibleUI, IExitGameBlocker
	{
		public GameObject					Page;
		public HighlightOperatorBehaviour	Operator;
		public RectTransform				VisualRoot;
		public string						Dialogue;
		public HighlighterComponent			HighlighterComponent;
		public UIHighlighter				UiHighlighter;
		
		public override void Initialize(ExpeditionModel model)
		{
			base.Initialize(model);
			SetPhysicalClosable(false);
			DisablePages();
			
			// Each IncreaseBlockerCount is paired with the DecreaseBlockerCount in the timer
			// callback, so input stays blocked until that callback runs.
			EventSystemController.IncreaseBlockerCount(this);
			Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(l =>
			{
				EventSystemController.DecreaseBlockerCount(this);
				SetPage1();
			});
		}
		
		private void DisablePages()
		{
			Page.SetActive(false);
			UiHighlighter.Release();
			DialoguesManager.HideAll();
		}
		
		/// <summary>
		/// The Button attribute also lets this be invoked from the Odin inspector.
		/// </summary>
		[Button]
		public void SetPage1()
		{
			var buildingWidget = UiManager.GetUI<TownMainUI>().GetWidget(_model.ID);
			SetPage(Page, Operator, Dialogue, VisualRoot, buildingWidget.transform as RectTransform);
			UiHighlighter.Highlight(buildingWidget.gameObject);
		}
		
		/// <summary>
		/// Every page change first hides pages, releases the highlight and hides dialogues. One
		/// frame later it moves the visual root onto the target and draws the operator, and the
		/// dialogue bubble is shown only for a non-empty key.
		/// </summary>
		private void SetPage(GameObject page, HighlightOperatorBehaviour highlightOperator, string dialogue, RectTransform visualRoot, RectTransform targetTransform)
		{
			DisablePages();
			page.SetActive(true);
			Observable.NextFrame().Subscribe(unit =>
			{
				visualRoot.transform.position = targetTransform.position;
				highlightOperator.Draw(GetScale());
			});
			
			if (!string.IsNullOrEmpty(dialogue))
			{
				DialoguesManager.ShowBubble(GameSession, _model, dialogue, null);
			}
		}
		
		protected override void OnClosed()
		{
			base.OnClosed();
			DisablePages();
		}
	}
}
