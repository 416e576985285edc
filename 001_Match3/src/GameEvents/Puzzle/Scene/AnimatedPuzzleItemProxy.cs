using DG.Tweening;
using Weldavo.Core.ComponentProxy;
using UnityEngine;

namespace GameEvents.Puzzle.Scene
{
    /// <summary>
    /// A picture on the lantern: made from its prefab once the puzzle of its Id is completed, and grown into place
    /// when that puzzle has just been completed.
    /// </summary>
    public class AnimatedPuzzleItemProxy : ComponentProxy<Transform>
    {
        public int Id;

        public void UpdateName()
        {
            gameObject.name = "AnimatedPuzzleItem_" + Id;
        }

        public void AnimateShow(float duration, TweenCallback complete)
        {
            var item = Create();
            if (item == null)
            {
                complete?.Invoke();
                return;
            }

            var scale = item.localScale;
            item.localScale = Vector3.zero;
            item.DOScale(scale, duration).SetEase(Ease.OutBack).OnComplete(complete);
        }
    }
}
