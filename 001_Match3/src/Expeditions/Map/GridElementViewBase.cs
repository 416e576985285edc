/*
 * A grid element identified only by its Position. ClickedGridElement returns it, and two elements
 * are equal when their positions match.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Map
{
	public class GridElementViewBase : IGridElement, IEquatable<IGridElement>
	{
		[ShowInInspector, ReadOnly]
		public GridPosition Position;

		public GridPosition ClickedGridElement()
		{
			return Position;
		}

		public bool Equals(IGridElement other)
		{
			return other != null && Position.Equals(other.ClickedGridElement());
		}
	}
}
