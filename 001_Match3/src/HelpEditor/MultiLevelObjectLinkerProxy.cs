using Weldavo.Core.ComponentProxy;
using Match3;

namespace HelpEditor
{
    /// <summary>Shows a multi-level object of a help screen at the Level its animation sets; a drop in level plays the hit.</summary>
    public class MultiLevelObjectLinkerProxy : ComponentProxy<MultiLevelObjectLinker>
    {
        public int Level = 1;

        private int shownLevel;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!IsComponentExists)
            {
                return;
            }

            Component.SetNewLevel(Level);
            shownLevel = Level;
        }

        void Update()
        {
            if (!IsComponentExists || Level == shownLevel)
            {
                return;
            }

            if (Level < shownLevel)
            {
                OnHit();
            }
            Component.SetNewLevel(Level);
            shownLevel = Level;
        }

        protected virtual void OnHit()
        {
            Component.PlayDestroyAnim(shownLevel);
        }
    }
}
