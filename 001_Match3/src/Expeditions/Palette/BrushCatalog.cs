using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Expeditions.Palette
{
	/// <summary>The view prefabs of the expedition's brushes, loaded once per expedition and looked up by brush hash.</summary>
	public class BrushCatalog
	{
		public static BrushCatalog Instance { get; } = new BrushCatalog();

		private readonly Dictionary<int, GameObject> _views = new Dictionary<int, GameObject>();

		public AsyncAwait<GameObject> Register(IList<EEBrush> brushes)
		{
			var all = new AsyncAwait<GameObject>();
			foreach (var brush in brushes)
			{
				if (brush == null || brush.AssetReference == null) continue;
				var hash = brush.Hash;
				var handle = brush.AssetReference.LoadAssetAsync<GameObject>();
				handle.Completed += h => _views[hash] = h.Result;
				all.Add(handle);
			}
			return all.Await();
		}

		public GameObject GetBrush(int hash)
		{
			return _views.TryGetValue(hash, out var view) ? view : null;
		}

		public void Clear()
		{
			_views.Clear();
		}
	}
}
