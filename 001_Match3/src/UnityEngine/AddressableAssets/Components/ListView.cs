// The studio's Addressables list components (UnityEngine.AddressableAssets.Components): a ListView
// instantiates one view per model from an AssetReference (ElementSource, or the one a source getter picks for the
// model) under its own transform; when all have come, each view is given its key and model (IListViewComponent) in
// the models' order, Instances holds the views, and the AsyncAwait returned is Ready with the instances' GameObjects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AddressableAssets.Components
{
    public interface IListViewComponent
    {
        object AssetKey { get; set; }
        void Initialize(object model);
    }

    /// <summary>A view that can be selected in a list; its members are used by the game's toggle containers.</summary>
    public interface IToggle
    {
        UnityEngine.UI.Toggle GetToggle();
        void OnToggleStateChanged(bool state);
    }

    public class ListView : MonoBehaviour
    {
        public AssetReference ElementSource;

        private int _generation;
        private List<GameObject> _spawned = new List<GameObject>();

        /// <summary>The views of the last spawn, in the models' order (typed as each view's own class).</summary>
        public List<dynamic> Instances { get; private set; } = new List<dynamic>();

        public AsyncAwait<GameObject> Spawn<TModel, TView>(IEnumerable<TModel> models, Func<object, AssetReference> sourceGetter = null)
            where TView : IListViewComponent
        {
            Clear();
            var generation = ++_generation;
            var list = models == null ? new List<TModel>() : models.ToList();
            var sources = new AssetReference[list.Count];
            var objects = new GameObject[list.Count];
            var awaiter = new AsyncAwait<GameObject>();
            for (int i = 0; i < list.Count; i++)
            {
                var index = i;
                sources[i] = sourceGetter != null ? sourceGetter(list[i]) : ElementSource;
                if (sources[i] == null) throw new NullReferenceException("ListView '" + name + "' has no source for model " + list[i]);
                var handle = sources[i].InstantiateAsync(transform, false);
                handle.Completed += h =>
                {
                    if (h.Result == null) return;
                    if (generation != _generation || !this) { Addressables.ReleaseInstance(h.Result); return; }
                    objects[index] = h.Result;
                    _spawned.Add(h.Result);
                };
                awaiter.Add(handle);
            }
            awaiter.Ready += _ =>
            {
                if (generation != _generation) return;
                var views = new List<dynamic>();
                for (int i = 0; i < objects.Length; i++)
                {
                    if (objects[i] == null) continue;
                    var view = objects[i].GetComponent<TView>();
                    if (view == null) continue;
                    view.AssetKey = sources[i].RuntimeKey;
                    view.Initialize(list[i]);
                    views.Add(view);
                }
                Instances = views;
            };
            return awaiter.Await();
        }

        public IEnumerable<GameObject> ActiveInstancies() =>
            Instances.Select(v => ((Component)v).gameObject).Where(g => g != null && g.activeSelf).ToList();

        public bool Any() => Instances.Count > 0;

        public int Count() => Instances.Count;

        private void Clear()
        {
            foreach (var instance in _spawned) Addressables.ReleaseInstance(instance);
            _spawned = new List<GameObject>();
            Instances = new List<dynamic>();
        }
    }
}
