using UI.UIAnimatorBehavior;

namespace UI
{
    [System.Serializable]
    public class WindowUIBaseAnimators
    {
        public UIAnimatorBehaviorBase ShowAnimatorBehavior;
        public UIAnimatorBehaviorBase HideAnimatorBehavior;
    }
}
