/*
 * A MonoBehaviour in the keeper scene that holds serialized lists of path-keyed objects, sprite
 * atlases and audio clips. In Awake it hands itself to M3Core.Match3Resources, builds a lowercase
 * path index and then calls OnKeeperInited. If no Match3Resources exists yet, it destroys its own
 * GameObject and does nothing else. Path lookups ignore case because both the stored keys and the
 * queried paths are lowercased.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;
using UnityEngine.U2D;
using Object = UnityEngine.Object;

namespace Match3
{
    public class Match3ResourcesKeeper : MonoBehaviour
    {
        [Serializable]
        public class ResourceInfo
        {
            public string path;
            public Object obj;
        }

        [Serializable]
        public class AudioInfo
        {
            public string key;
            public AudioClip clip;
        }

        public List<ResourceInfo> resources;
        private Dictionary<string, ResourceInfo> resourcesDict;
        public List<SpriteAtlas> atlases;
        public List<AudioInfo> audioClips;

        private void Awake()
        {
            if (M3Core.Match3Resources != null)
            {
                M3Core.Match3Resources.resources = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
            resourcesDict = new Dictionary<string, ResourceInfo>();
            // Paths must be unique ignoring case. Dictionary.Add throws on a duplicate key, and
            // OnKeeperInited below would then not be reached.
            resources.Do(a =>resourcesDict.Add(a.path.ToLowerInvariant(), a));
            M3Core.Match3Resources.OnKeeperInited();
        }

        public void ProcessAtlasRequests(GameSession gameSession)
        {
            atlases.Do(atlas =>
            {
                // Only atlases named in the static GameSession.atlasRequests with a non-null list
                // have their stored callbacks invoked, each with that atlas.
                if(GameSession.atlasRequests.TryGetValue(atlas.name, out var list))
                {
                    if(list != null)
                    {
                        list.Do(callback => callback(atlas));
                    }
                }
            });
        }

        public Object GetObj(string path)
        {
            // Lowercased so that "Prefabs/A" and "prefabs/a" find the same entry. An unknown path
            // yields null.
            path = path.ToLowerInvariant();
            Object result = null;
            if(resourcesDict.TryGetValue(path, out var info))
            {
                result = info.obj;
            }
            return result;
        }

        public SpriteAtlas GetAtlas(string atlasName)
        {
            // Atlas names are compared with ==, which is case-sensitive, unlike the path lookup
            // above.
            return atlases.FirstOrDefault(a => a.name == atlasName);
        }
    }
}
