/*
 * Chooses the wide or tight scaler settings from the screen aspect and applies them to a
 * CanvasScaler and to the comics root transform.
 */
using System;
using Weldavo.Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Comics
{
	[Serializable]
	public class ComicsScaler
	{
		public ComicsElementScalerData Wide;
		public ComicsElementScalerData Tight;

		private bool IsWide()
		{
			// An Aspect of 1.78 picks Wide, and an Aspect of 1.33 picks Tight.
			return ScreenHelper.Aspect > 1.6161617f;
		}

		public void Set(CanvasScaler canvasScaler, Transform comicsRoot)
		{
			var w = IsWide();
			var data = w ? Wide : Tight;
			Set(data, canvasScaler, comicsRoot);
		}

		public void Set(ComicsElementScalerData data, CanvasScaler canvasScaler, Transform comicsRoot)
		{
			// A value of 0 matches the canvas to width and 1 matches it to height. RootScale
			// scales the root uniformly on all three axes.
			canvasScaler.matchWidthOrHeight = data.MatchWidthOrHeight;
			comicsRoot.localScale = data.RootScale * Vector3.one;
		}

		[Serializable]
		public class ComicsElementScalerData
		{
			public float MatchWidthOrHeight = 0.5f;
			public float RootScale = 1f;
		}
	}
}
