/*
 * Instantiates story map view prefabs from resource paths under Root, and destroys the view held
 * in Current. Create does not assign Current, so the caller must store the returned view there for
 * Clear and GetCurrent to see it.
 */
using Weldavo.Core;
using Weldavo.Core.Helpers;
using UnityEngine;
using UnityEngine.Animations;

namespace Stories.Map
{
    public class StoryMapController : MonoBehaviour
    {
        public Transform AnimationRoot;
        public Transform Root;

        public StoryMapView Current;

        public StoryMapView Create(global::UI.Stories.StoryConfig.Map map)
        {
            StoryMapView prefab = ResourcesProxy.Load<StoryMapView>(map.Path);

            // A missing prefab is logged with its path and yields null, so callers must handle a
            // null view.
            if (prefab == null)
            {
                Debug.LogError("Map view prefab null, path=" + map.Path);
                return null;
            }

            StoryMapView view = InstantiateProxy.Inst(prefab, Root);
            // DontSave keeps this runtime-spawned view from being saved with the scene.
            view.gameObject.hideFlags = HideFlags.DontSave;
            view.transform.Reset();
            return view;
        }

        public void Clear()
        {
            if (Current != null)
            {
                Current.gameObject.SafeDestroy();
                Current = null;
            }
        }

        public StoryMapView GetCurrent() => Current;
    }
}
