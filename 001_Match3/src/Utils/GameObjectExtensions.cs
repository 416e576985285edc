using Match3;
using UnityEngine;

namespace Utils
{
    public static class GameObjectExtensions
    {
        /// <summary>Hands an object taken from the match-3 cache back to it (hidden until taken again).</summary>
        public static void ReturnToCache(this GameObject go)
        {
            go.GetComponent<ReusableObject>().ReturnToCache();
        }

        /// <summary>Plays the effect actions of an object taken from the match-3 cache.</summary>
        public static void PlayReusableFx(this GameObject go, float legacyAnimSpeed = 1)
        {
            go.GetComponent<ReusableFxBase>().Play(legacyAnimSpeed);
        }
    }
}
