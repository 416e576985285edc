using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Loads a user's picture from its address into the RawImage. Pictures are kept by user id (or address when no id
/// is given); a cached one is shown at once when asked to. A failed load calls onFailed.
/// </summary>
public class AvatarLoader : MonoBehaviour
{
    private static readonly Dictionary<string, Texture2D> Cache = new Dictionary<string, Texture2D>();

    public RawImage Picture;

    private Coroutine _loading;

    public void LoadAvatarPicture(string userTransform, string url, bool useCache = true, Action onLoaded = null, Action onFailed = null)
    {
        if (_loading != null)
        {
            StopCoroutine(_loading);
            _loading = null;
        }

        var key = string.IsNullOrEmpty(userTransform) ? url : userTransform;
        if (useCache && key != null && Cache.TryGetValue(key, out var cached))
        {
            SetPicture(cached);
            onLoaded?.Invoke();
            return;
        }

        if (string.IsNullOrEmpty(url))
        {
            onFailed?.Invoke();
            return;
        }

        _loading = StartCoroutine(Load(key, url, onLoaded, onFailed));
    }

    private IEnumerator Load(string key, string url, Action onLoaded, Action onFailed)
    {
        using (var request = UnityWebRequestTexture.GetTexture(url))
        {
            yield return request.SendWebRequest();
            _loading = null;

            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogWarningFormat("Avatar {0} not loaded: {1}", url, request.error);
                onFailed?.Invoke();
                yield break;
            }

            var texture = DownloadHandlerTexture.GetContent(request);
            Cache[key] = texture;
            SetPicture(texture);
            onLoaded?.Invoke();
        }
    }

    private void SetPicture(Texture2D texture)
    {
        if (Picture == null)
        {
            Picture = GetComponentInChildren<RawImage>(true);
        }

        if (Picture != null)
        {
            Picture.texture = texture;
        }
    }
}
