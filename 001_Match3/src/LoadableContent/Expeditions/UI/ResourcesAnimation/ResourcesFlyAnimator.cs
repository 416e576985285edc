/*
 * Spawns a pooled image for each exported resource entry. Each image jumps from a start point to a
 * spot on an ellipse, pauses, and then flies into a target transform chosen for its entry. Every
 * item's tweens form their own sequence, inserted at time 0 of one group sequence, so items run in
 * parallel with random delays. When the longest item ends, all images go back to the pool and the
 * caller's callback runs. Images, entries and ellipse positions are matched by index.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Common;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace LoadableContent.Expeditions.UI.ResourcesAnimation
{
    public class ResourcesFlyAnimator : MonoBehaviour
    {
        public Transform Target;
        [InlineEditor]
        public ResourcesFlyAnimationData Data;

        [SerializeField]
        private List<Resources.ExpeditionResource> _expeditionResources;
        public GameObject Prefab;
        
        /// <summary>
        /// Editor button that builds a container with one of each serialized resource and plays it
        /// from the screen centre into Target.
        /// </summary>
        [Button]
        public void Test()
        {
            var container = new global::Expeditions.Map.Events.AnimateGiveResources.ResourcesContainer();
            foreach (var resource in this._expeditionResources)
            {
                container.Append(resource, resource.ToString(), 1);
            }
            this.Play(new Vector2(ScreenHelper.width / 2f, ScreenHelper.height / 2f), container, s => this.Target, () => Debug.Log("Complete"));
        }
        
        public void Play(Vector3 position, global::Expeditions.Map.Events.AnimateGiveResources.ResourcesContainer container, Func<string, Transform> targetGetter, TweenCallback callback)
        {
            // Keeps the images in this transform's z plane; the out tween uses the same z.
            position.z = transform.position.z;
            
            var resources = container.Export();

            var instancies = new List<ImageView>();

            foreach (var resourceCount in resources)
            {
                // The sprite is cleared first, so a null after the main atlas lookup means a miss,
                // which then falls back to SubAtlas.
                var instance = SimplePool.Spawn(Prefab, transform, false).GetComponent<ImageView>();
                instance.Image.sprite = null;
                instance.SetImageFromAtlas(resourceCount.Item1, Data.Atlas);
                if (instance.Image.sprite == null)
                {
                    instance.SetImageFromAtlas(resourceCount.Item1, Data.SubAtlas);
                }

                instance.transform.position = position;
                instancies.Add(instance);
            }

            var positions = Data.GetTargetPositions(resources.Count);

            Sequence tweenGoupSequence = DOTween.Sequence();

            for (int i = 0; i < resources.Count; i++)
            {
                var imageView = instancies[i];
                // Item1 of the entry picks the sprite, and Item2 is handed to targetGetter to
                // choose the destination.
                var targetPosition = targetGetter.Invoke(resources[i].Item2);
                var targetOffset = positions[i];
                var jumpPosition =  position + (Vector3) Data.ScalePosition(targetOffset, 1f);

                imageView.transform.localScale = Vector3.one * Data.StartScale;
                
                // NormalSize is read as a min-max range, and the picked value becomes a uniform
                // scale.
                var normalSize = UnityEngine.Random.Range(Data.NormalSize.x, Data.NormalSize.y);
                
                imageView.Image.color = Color.white.WithAlpha(Data.StartAlpha);
                
                Sequence tweenInSequence = DOTween.Sequence();
                var delay = UnityEngine.Random.Range(Data.PerItemDelayRange.x, Data.PerItemDelayRange.y);
                // All three in-tweens share one random delay, so scale, fade and jump start
                // together.
                tweenInSequence.Insert(delay, imageView.transform.DOScale(normalSize, Data.TweenInDuration).SetEase(Data.TweenInEase));
                tweenInSequence.Insert(delay, imageView.Image.DOFade(1f, Data.TweenInDuration).SetEase(Data.TweenInEase));
                tweenInSequence.Insert(delay, imageView.transform.DOJump(jumpPosition, Data.JumpPower,
                    Data.JumpCount,
                    Data.TweenInDuration).SetEase(Data.TweenInEase));

                Sequence tweenOutSequence = DOTween.Sequence();
                var tweenOutDelay = UnityEngine.Random.Range(Data.TweenOutDelayRange.x, Data.TweenOutDelayRange.y);

                tweenOutSequence.Insert(tweenOutDelay,  imageView.transform.DOScale(Data.CompleteSize, Data.TweenOutDuration).SetEase(Data.TweenOutEase));
                tweenOutSequence.Insert(tweenOutDelay, imageView.Image.DOFade(Data.CompleteAlpha, Data.TweenOutDuration).SetEase(Data.TweenOutEase));
                // The end point is read from the target while the sequence is built, so later
                // movement of the target does not change where the item lands.
                tweenOutSequence.Insert(tweenOutDelay, imageView.transform.DOMove(targetPosition.position.WithZ(transform.position.z), Data.TweenOutDuration).SetEase(Data.TweenOutEase));

                // For each item: the in-tweens, a fixed 0.25 s pause, then the out-tweens.
                Sequence tweenSubSequence = DOTween.Sequence();
                tweenSubSequence.Append(tweenInSequence);
                tweenSubSequence.AppendInterval(0.25f);
                tweenSubSequence.Append(tweenOutSequence);
                
                tweenGoupSequence.Insert(0f, tweenSubSequence);
            }
            
            // Callbacks appended to the group run after its longest item. The images are despawned
            // before the caller's callback runs.
            tweenGoupSequence.AppendCallback(() =>
            {
                foreach (var imageView in instancies)
                {
                    SimplePool.Despawn(imageView.gameObject, false);
                }
            }).AppendCallback(callback);
        }

        private List<string> Reformat(List<string> resources)
        {
            return resources;
        }
    }
}
