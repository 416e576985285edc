/*
 * Keeps two tiers of cached prefabs for match-3 visuals: pools of ready, inactive instances
 * (CacheOfReusableObjects) and a dictionary of prefab templates that are instantiated fresh on
 * each request. Every prefab is looked up first through the keeper via M3Core.Match3Resources and
 * then through ResourcesProxy; if neither finds it, an exception is thrown. The constructor builds
 * both tiers up front, so any missing listed prefab makes construction throw. Pooled instances go
 * back to their pool through ReusableObject.ReturnToCache.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using UnityEngine;
using UnityEngine.Assertions;

namespace Match3
{
    public class ResourceManager_test
    {
        /// <summary>
        /// Prefab templates, not instances, keyed by the exact path string. Preloaded entries carry
        /// the "Prefabs/Match3Elements/" prefix.
        /// </summary>
        private readonly Dictionary<string, GameObject> _resourcesCache;
        /// <summary>
        /// Pools keyed by the prefab path, or by the path plus "_" and a level number for leveled
        /// prefabs.
        /// </summary>
        private readonly Dictionary<string, CacheOfReusableObjects> _reusableCaches;

        public ResourceManager_test()
        {
            _reusableCaches = new Dictionary<string, CacheOfReusableObjects>();

            // With levels 6 and the default startLevel 0, this creates seven pools of 20,
            // ChipCollected_0 through ChipCollected_6.
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/ChipCollected", 20, 6);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/IngredientPenguinCollected", 2);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/ArrowCollected", 20, 6);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_1x2",2);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_2x1",2);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_2x4",1);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_3x6",1);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_4x2",1);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_4x8",1);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_6x3",1);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/UndertileObjectCollected_8x4",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Reshuffle",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Hint",1);
            // Arguments 5, 5, 1 create keys PREF_FX_AddMovesFly_1 through _5: five pools of five
            // instances each.
            AddToReusableCache("Prefabs/UI/Match3MainElements/AddMovesFly/PREF_FX_AddMovesFly",5,5, 1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_ExplodeBomb",10);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_ExplodeBlast",10);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_ExplodeCross",10);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_LightningBeam", 20);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_RemoveChip",20,6);
            AddToReusableCache("Prefabs/Match3Fx/Fly/PREF_Fly_Petard",10, 6);
            AddToReusableCache(Utils.Constants.SelectedChipFx, 1);
            AddToReusableCache(Utils.Constants.AccumulatedBombChargeFlyFx, 20);
            AddToReusableCache(Utils.Constants.AccumulatedBombSpawnFlyFx, 4);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_DestroyTile", 40,2,1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Honey_1",40);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Honey",20, 6,3);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Chocolate",20, 5, 1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Block",20,2,1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Gum",20,2,1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_GumJar",5);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Cookie",20,3,1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Text_Creamtastic",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Text_Omnomnom",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Text_Sweetilicious",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Text_Yum_yum",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb",5);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb_Particles",5);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Accumulated_Bomb_TotalDestroy",2);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Licorice",20,2,1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Licorice_Static",20,2,1);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/GumJarReleased",5,4);
            AddToReusableCache("Prefabs/UI/Match3MainElements/TaskFly/IngredientBeeCollected",5);
            AddToReusableCache("Prefabs/UI/Match3MainElements/PREF_FX_HighlightTask",3);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Accumulated_Bomb_Destroy_Chip",20);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Trick_Spoon",1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Box_Close_Flash",5);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_StartBooster_Appear",5);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_TOCollectedScore",5);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Destroy_Dough",10,2,1);
            AddToReusableCache("Prefabs/Match3Fx/PREF_FX_Chip_Swipe", 2);
            
            _resourcesCache = new Dictionary<string, GameObject>();
            
            AddObjectsToCache("PREF_Cell_Highlight");
            AddObjectsToCache("PREF_CellBg_Even");
            AddObjectsToCache("PREF_CellBg_Odd");
            AddObjectsToCache("PREF_CellBorder");
            AddObjectsToCache("PREF_Chip_Model_ACCUMULATED_BOMB");
            // Levels 5 from start 1 caches PREF_Chip_Model_AddMoves_1 through _5. The calls with a
            // single 6 below cover suffixes _0 through _6.
            AddObjectsToCache("PREF_Chip_Model_AddMoves", 5, 1);
            AddObjectsToCache("PREF_Chip_Model_ARROW", 6);
            AddObjectsToCache("PREF_Chip_Model_BLAST", 6);
            AddObjectsToCache("PREF_Chip_Model_Block");
            AddObjectsToCache("PREF_Chip_Model_BOMB", 6);
            AddObjectsToCache("PREF_Chip_Model_Chocolate");
            AddObjectsToCache("PREF_Chip_Model_Cookie");
            AddObjectsToCache("PREF_Chip_Model_CROSS", 6);
            AddObjectsToCache("PREF_Chip_Model_Flowerbed", 6);
            AddObjectsToCache("PREF_Chip_Model_Gum");
            AddObjectsToCache("PREF_Chip_Model_GumJar");
            AddObjectsToCache("PREF_Chip_Model_Honey");
            AddObjectsToCache("PREF_Chip_Model_Ingredient");
            AddObjectsToCache("PREF_Chip_Model_Ingredient_Bee");
            AddObjectsToCache("PREF_Chip_Model_Jar");
            AddObjectsToCache("PREF_Chip_Model_Licorice");
            AddObjectsToCache("PREF_Chip_Model_Licorice_Static");
            AddObjectsToCache("PREF_Chip_Model_Normal", 6);
            AddObjectsToCache("PREF_Chip_Model_Petard", 6);
            AddObjectsToCache("PREF_Empty");
            AddObjectsToCache("PREF_Ingredient_Out");
            AddObjectsToCache("PREF_SpriteMask");
            AddObjectsToCache("PREF_Tuner_Blanket");
            AddObjectsToCache("PREF_Tuner_Born");
            AddObjectsToCache("PREF_Tuner_Jam");
            AddObjectsToCache("PREF_Tuner_TeleportIn");
            AddObjectsToCache("PREF_Tuner_TeleportOut");
            AddObjectsToCache("PREF_Tuner_Tile");
            AddObjectsToCache("PREF_Tuner_Tile_WithUndertile");
            AddObjectsToCache("PREF_UndertileObject_1x2");
            AddObjectsToCache("PREF_UndertileObject_2x1");
            AddObjectsToCache("PREF_UndertileObject_2x4");
            AddObjectsToCache("PREF_UndertileObject_3x6");
            AddObjectsToCache("PREF_UndertileObject_4x2");
            AddObjectsToCache("PREF_UndertileObject_4x8");
            AddObjectsToCache("PREF_UndertileObject_6x3");
            AddObjectsToCache("PREF_UndertileObject_8x4");
            AddObjectsToCache("PREF_Wall_Horizontal");
            AddObjectsToCache("PREF_Wall_Vertical");
            AddObjectsToCache("PREF_Chip_Model_Dough");
        }
       

        /// <summary>
        /// The upper bound is inclusive, and levels 0 means one unsuffixed pool with startLevel
        /// ignored. The indexer assignment replaces any existing pool under the same key instead of
        /// throwing.
        /// </summary>
        private void AddToReusableCache(string prefabPath, int amount, int levels = 0, int startLevel = 0)
        {
            if(levels == 0)
            {
                _reusableCaches[prefabPath] = new CacheOfReusableObjects(prefabPath, amount);
            }
            else
            {
                for (int i = startLevel; i <= levels; i++)
                {
                    string key = prefabPath + "_" + i;
                    _reusableCaches[key] = new CacheOfReusableObjects(key, amount);
                }
            }
        }

        /// <summary>
        /// Unlike the pool builder, this adds through AddToCache, so registering the same name
        /// twice throws on the duplicate dictionary key.
        /// </summary>
        private void AddObjectsToCache(string prefabPath, int levels = 0, int startLevel = 0)
        {
            prefabPath = "Prefabs/Match3Elements/" + prefabPath;
            if (levels == 0)
            {
                AddToCache(prefabPath);
            }
            else
            {
                for (int i = startLevel; i <= levels; i++)
                {
                    AddToCache(prefabPath + "_" + i);
                }
            }
        }

        /// <summary>
        /// Each call returns a new, unpooled instance. The key must match exactly: a bare name like
        /// "PREF_Empty" without the prefix misses the preloaded entry and is loaded and cached
        /// under the bare path.
        /// </summary>
        public GameObject InstantiatePrefab(string prefabPath)
        {
            GameObject prefab;
            if (_resourcesCache.TryGetValue(prefabPath, out prefab))
            {
                return InstantiateByResource(prefab);
            }

            prefab = AddToCache(prefabPath);
            Debug.Log(prefabPath);
            return InstantiateByResource(prefab);
        }

        /// <summary>
        /// Loads a prefab into the template cache and returns it. Callers check for the key first,
        /// because the Add at the end throws if the path is already cached.
        /// </summary>
        public GameObject AddToCache(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Can't instantiate prefab for empty path.");
            }
            GameObject resourcePrefab = null;
            if (M3Core.Match3Resources != null)
            {
                resourcePrefab = M3Core.Match3Resources.Load<GameObject>(path);
            }
            if (resourcePrefab == null)
            {
                resourcePrefab = ResourcesProxy.Load<GameObject>(path);
            }
            if (resourcePrefab == null)
            {
                throw new Exception(String.Format("Prefab resource not found in directory: \"{0}\" ", path));
            }

            // A throwaway copy is prewarmed and then destroyed. Object.Destroy takes effect at the
            // end of the frame, so the copy remains until then.
            var temp = UnityEngine.Object.Instantiate(resourcePrefab);
            PrewarmGO(temp);
            UnityEngine.Object.Destroy(temp);
            
            // The cached value is the loaded asset, not the temporary copy.
            _resourcesCache.Add(path, resourcePrefab);
            return resourcePrefab;
        }

        /// <summary>
        /// Returns the template itself, not an instance; the caller instantiates it.
        /// </summary>
        public GameObject GetFromCache(string path)
        {
            if (!_resourcesCache.ContainsKey(path))
            {
                return AddToCache(path);
            }
            
            return _resourcesCache[path];
        }

        /// <summary>
        /// Clearing only drops the references; pooled instances are destroyed only by
        /// CacheOfReusableObjects.Free. UnloadUnusedAssets then lets Unity release assets that
        /// nothing references any more.
        /// </summary>
        public void Dispose()
        {
            _resourcesCache.Clear();
            _reusableCaches.Clear();
            Resources.UnloadUnusedAssets();
        }

        private GameObject InstantiateByResource(GameObject go)
        {
            return UnityEngine.Object.Instantiate(go);
        }

        /// <summary>
        /// Keys are pool keys, so leveled effects need their suffix, e.g.
        /// "Prefabs/Match3Fx/PREF_FX_RemoveChip_3". An unknown key logs a warning and creates a
        /// two-instance pool on demand, which throws if the key is not a loadable prefab path.
        /// </summary>
        public GameObject GetInstanceFromCache(string key)
        {
            if (!_reusableCaches.TryGetValue(key, out var cache))
            {
                Debug.LogWarning("No cache for: <" + key + ">");
                _reusableCaches[key] = new CacheOfReusableObjects(key, 2);
            }

            return _reusableCaches[key].GetInstanceFromCache();
        }

        /// <summary>
        /// The loop bodies are empty. The work is the querying itself: layer-0 clip info for every
        /// Animator and the enumeration of every AnimationState on every Animation in the
        /// hierarchy.
        /// </summary>
        public static void PrewarmGO(GameObject go)
        {
            foreach (var comp in go.GetComponentsInChildren<Animator>()) 
            {
                foreach (var cInfo in comp.GetCurrentAnimatorClipInfo(0)) {}
            }

            foreach (var comp in go.GetComponentsInChildren<Animation>()) 
            {
                foreach (AnimationState state in comp) { }
            }
        }
    }

    /// <summary>
    /// A FIFO pool of inactive instances of one prefab, kept under a dedicated inactive root. When
    /// the pool runs empty it grows by two instances at a time.
    /// </summary>
    public class CacheOfReusableObjects
    {
        private readonly Queue<GameObject> _cache;
        private readonly GameObject _resourceTemplate;
        private readonly Transform _rootTransform;

        /// <summary>
        /// Resolves the template in the same order as AddToCache, then creates `count` instances up
        /// front.
        /// </summary>
        public CacheOfReusableObjects(string path, int count)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Can't instantiate prefab for empty path.");
            }

            _resourceTemplate = null;
            if (M3Core.Match3Resources != null)
            {
                _resourceTemplate = M3Core.Match3Resources.Load<GameObject>(path);
            }
            if (_resourceTemplate == null)
            {
                _resourceTemplate = ResourcesProxy.Load<GameObject>(path);
            }
            if (_resourceTemplate == null)
            {
                throw new Exception("Prefab resource not found in directory: \"" + path + "\" ");
            }

            // Each pool gets its own root. Because the root is inactive, its children stay hidden
            // whatever their own active flag. The root also sits far off the origin and is marked
            // static.
            _rootTransform = new GameObject("ResusableCache").transform;
            _rootTransform.position = new Vector3(-100,-100, -100);
            _rootTransform.gameObject.isStatic = true;
            _rootTransform.gameObject.SetActive(false);

            _cache = new Queue<GameObject>();
            FillCache(count);
        }

        /// <summary>
        /// Every pooled prefab must carry a ReusableObject on its root. Initialize links that
        /// component back to this pool, so ReturnToCache can re-enqueue the instance.
        /// </summary>
        private void FillCache(int count)
        {
            for (var i = 0; i < count; i++)
            {
                var instanceGo = UnityEngine.Object.Instantiate(_resourceTemplate);
                // Renaming drops the "(Clone)" suffix Unity adds, so instances carry the
                // template's name, which the warnings and logs use.
                instanceGo.name = _resourceTemplate.name;
                var reusableInstance = instanceGo.GetComponent<ReusableObject>();
                if (reusableInstance == null)
                {
                    Debug.LogError("Try use caching for not reusable object: " + _resourceTemplate.name);
                }

                reusableInstance.Initialize(this);
                ResourceManager_test.PrewarmGO(instanceGo);
                // New instances take the same path as returned ones: they are deactivated,
                // reparented under the root, reset to a local position of zero and enqueued.
                ReturnInstanceToCache(instanceGo);
            }
        }

        /// <summary>
        /// Callers must return each instance only once. An instance returned twice is enqueued
        /// twice and could then be handed to two users at the same time.
        /// </summary>
        public void ReturnInstanceToCache(GameObject instanceGo)
        {
            instanceGo.SetActive(false);
            instanceGo.transform.SetParent(_rootTransform);
            instanceGo.transform.localPosition = Vector3.zero;
            _cache.Enqueue(instanceGo);
        }

        /// <summary>
        /// The instance is detached to the scene root and activated, and the caller positions it.
        /// If the queue is empty, two more instances are made and the call recurses. For example, a
        /// pool of 20 with all 20 out grows to 22 in total.
        /// </summary>
        public GameObject GetInstanceFromCache()
        {
            if (_cache.Count > 0)
            {
                var instanceGo = _cache.Dequeue();
                instanceGo.transform.SetParent(null);
                instanceGo.SetActive(true);
                return instanceGo;
            }

            Debug.LogWarning("Not enough instances in cache: " + _resourceTemplate.name);
            FillCache(2);
            return GetInstanceFromCache();
        }

        /// <summary>
        /// Only the instances sitting in the queue are destroyed; instances currently handed out
        /// are left alone.
        /// </summary>
        public void Free()
        {
            foreach (var instanceGo in _cache)
            {
                UnityEngine.Object.Destroy(instanceGo);
            }
        }
    }
}
