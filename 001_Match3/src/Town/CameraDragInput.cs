using System;

namespace Town
{
	// ReSharper disable once ArrangeTypeModifiers
	internal abstract class CameraDragInput : TownInputBase
	{
		/// <summary>
		/// Starts with an empty handler so Invoke never meets a null delegate when nothing is
		/// subscribed.
		/// </summary>
		public static Action<CameraStateData> OnDragInput = (data) => { };
	}
}
