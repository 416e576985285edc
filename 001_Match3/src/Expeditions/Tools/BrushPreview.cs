/*
 * Holds one translucent copy of a brush's view that works as a cursor ghost: it is built hidden in
 * the constructor, shown, hidden and moved by Brush each frame, and destroyed by Dispose.
 */
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Expeditions.Commands;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Tools
{
	public class BrushPreview
	{
		private readonly EEMapHolder _map;
		private readonly EEBrush _brush;
		
		private GameObject _preview;

		public BrushPreview(EEMapHolder map, EEBrush brush)
		{
			_map = map;
			_brush = brush;

			Initialize();
		}

		private void Initialize()
		{
			_preview = MapTools.CreateBrushView(_brush.GetView(), _brush, false);
			_preview.gameObject.SetActive(false);

			_preview.GetComponentsInChildren<SpriteRenderer>().Do(renderer =>
			{
				// 75% opacity marks the copy as a preview.
				renderer.color = renderer.color.WithAlpha(0.75f);
			});
			
			_preview.GetComponentsInChildren<Transform>().Do(transform =>
			{
				// Unity raycasts skip the Ignore Raycast layer by default, so the copy does not
				// catch cursor hits.
				transform.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			});
		}

		public void Show()
		{
			_preview.gameObject.SetActive(true);
		}

		public void Hide()
		{
			_preview.gameObject.SetActive(false);
		}

		public void SetToPosition(GridPosition position, Vector3 offset)
		{
			_map.Grid.SetPosition(position, _preview, offset);
			// Z of -10 is set after positioning, so the grid's placement cannot change it.
			_preview.transform.SetZ(-10);
		}

		public void Dispose()
		{
			_preview.SafeDestroy();
		}
	}
}
