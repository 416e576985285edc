/*
 * Makes a brush view clickable as a grid element. SetGridPosition records the view's cell and
 * gives each listed collider's object a GridElementProxy that points back to this view. A hit on
 * any child collider then reports this view's root and position. Equality between grid elements
 * compares only the grid positions they report.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using UnityEngine;
using IEquatable = System.IEquatable<Expeditions.Map.IGridElement>;

namespace Expeditions.Palette
{
	public class EEBrushView : MonoBehaviour, IGridElement
	{
		public List<Collider2D> Colliders;
		public List<SpriteRenderer> Renderers;

		private GridElementProxy[] _gridElementProxies;
		
		#region ProxyInterface
		
		GridPosition IGridElement.ClickedGridElement()
		{
			return _gridPosition;
		}

		public GameObject GetRoot()
		{
			return gameObject;
		}

		public void SetColliderState(bool state)
		{
			foreach (var col in Colliders)
			{
				col.enabled = state;
			}
		}

		private GridPosition _gridPosition;
		public void SetGridPosition(GridPosition value)
		{
			_gridPosition = value;

			foreach (var col in Colliders)
			{
				var proxy = col.gameObject.GetOrAddComponent<GridElementProxy>();
				proxy.Set(this, GetRoot());
			}
		}

		/// <summary>
		/// Two elements are equal when they report the same position, even if they are different
		/// objects.
		/// </summary>
		public bool Equals(IGridElement other)
		{
			return other != null && _gridPosition.Equals(other.ClickedGridElement());
		}

		#endregion
		
		private class GridElementProxy : MonoBehaviour, IGridElement
		{
			private IGridElement _gridElement;
			private GameObject _root;

			/// <summary>
			/// Delegates on every call, so it reports the view's latest position.
			/// </summary>
			public GridPosition ClickedGridElement()
			{
				return _gridElement.ClickedGridElement();
			}

			public GameObject GetRoot()
			{
				return _root;
			}

			public void Set(IGridElement gridElement, GameObject root)
			{
				_root = root;
				_gridElement = gridElement;
			}

			public bool Equals(IGridElement other)
			{
				return other != null && _gridElement.ClickedGridElement() == other.ClickedGridElement();
			}
		}

		

	}
}
