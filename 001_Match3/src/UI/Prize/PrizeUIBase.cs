using Welrafen.MCMU.GD;
using UnityEngine;

namespace UI.Prize
{
    // A window that reveals one prize; the end of its reveal animation calls OnAnimationComplete, which hands the prize over.
    public abstract class PrizeUIBase : WindowUIBase
    {
        public Animation RevealAnimation;

        protected PrizeData _data;

        public virtual WindowUIBase Initialize(PrizeData data)
        {
            base.Initialize();
            _data = data;
            if (RevealAnimation != null)
                RevealAnimation.Play();
            return this;
        }

        public abstract void OnAnimationComplete();
    }

    public class PrizeData
    {
        public RewardType RewardType;
        public string RewardId;
    }
}
