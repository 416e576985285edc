/*
 * A base for layered chip models whose level drops by one per hit until a final hit destroys them.
 * A level of -1 means unlimited: the level never changes, and the linker's MaxLevel is shown
 * instead. The MultiLevelObjectLinker is found in OnVisualCreated. DecrementLevel and
 * IncrementLevel in unlimited mode, Reset and CheatSetLevel all call it, so they need that step to
 * have run with visuals enabled.
 */
namespace Match3
{
    public abstract class ChipModelMultiLevelBase : ChipModelBase
    {
        /// <summary>
        /// Set only in OnVisualCreated, and only when visuals are enabled and the subclass has a
        /// visual.
        /// </summary>
        protected MultiLevelObjectLinker _linker;

        public bool IsUnlimited { get; private set; }

        public int Level { get; private set; }

        /// <summary>
        /// Subclasses without a prefab override this to skip linker lookup and destroy effects.
        /// </summary>
        protected virtual bool dontHaveVisual => false;

        protected ChipModelMultiLevelBase(Chip rootChip, int level) : base(rootChip)
        {
            Level = level;
            IsUnlimited = level == -1;
        }

        public int DecrementLevel()
        {
            // In unlimited mode this reports MaxLevel without changing Level, so OnDecrementLevel
            // is not called.
            if (IsUnlimited)
            {
                return _linker.MaxLevel;
            }

            Level--;
            OnDecrementLevel();
            return Level;
        }

        protected virtual void OnDecrementLevel()
        {
        }

        public virtual bool CanIncrementLevel()
        {
            return false;
        }

        public int IncrementLevel()
        {
            if (IsUnlimited)
            {
                return _linker.MaxLevel;
            }

            Level++;
            OnIncrementLevel();
            return Level;
        }

        protected virtual void OnIncrementLevel()
        {
        }

        /// <summary>
        /// Level 2 or more, or unlimited, survives as Hitted. Level 1 or below gives Destroyed. For
        /// example, level 3 gives Hitted, and level 1 gives Destroyed.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            if (Level >= 2 || IsUnlimited)
            {
                return HitResultType.Hitted;
            }
            return HitResultType.Destroyed;
        }

        public override void OnHit(HitReasonBase reason)
        {
            // The level change is queued as a logic process rather than done right away.
            M3Core.Instance.ProcessManager.StartLogicProcess(new DecrementModelLevel_LogicProcess(this));
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            string spriteName = null;

            if (!dontHaveVisual)
            {
                // The effect depends on the level at destruction time. It is skipped for
                // visual-less models, so spriteName stays null.
                spriteName = _linker.GetDestroyFxOfLevel(Level);
            }

            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, spriteName));
            // An ingredient on top is told its position changed, since the layer under it is going
            // away.
            if (rootChip.TopModel != null)
            {
                if (rootChip.TopModel is ChipModelIngredient)
                {
                    ((rootChip.TopModel as ChipModelIngredient)).OnChangedPosition();
                }
            }
        }

        public override void OnVisualCreated()
        {
            if (dontHaveVisual) return;
            if (Utils.Constants.Instance.Match3WithVisual)
            {
                _linker = GameObject.GetComponent<MultiLevelObjectLinker>();
                _linker.RootChip = rootChip;

                // Unlimited layers always display the linker's top level, because Level itself is
                // -1.
                if (IsUnlimited)
                {
                    _linker.SetNewLevel(_linker.MaxLevel);
                }
                else
                {
                    _linker.SetNewLevel(Level);
                }
            }
        }

        /// <summary>
        /// Returns the layer to its empty state: -1 for unlimited, 0 otherwise. It plays the
        /// destroy animation for the current level only when the level actually changes, then
        /// refreshes the linker's displayed level.
        /// </summary>
        public virtual void Reset()
        {
            int resetLevel;

            if (IsUnlimited)
            {
                resetLevel = -1;

                if (resetLevel != Level)
                {
                    _linker.PlayDestroyAnim(Level);
                    Level = resetLevel;
                }
                _linker.SetNewLevel(_linker.MaxLevel);
            }
            else
            {
                resetLevel = 0;

                if (resetLevel != Level)
                {
                    _linker.PlayDestroyAnim(Level);
                    Level = resetLevel;
                }

                _linker.SetNewLevel(Level);
            }
        }

        /// <summary>
        /// Unlimited layers ignore the requested level and fall back to Reset. Otherwise the level
        /// is set directly, with no range check and no OnIncrement or OnDecrement hooks.
        /// </summary>
        public virtual void CheatSetLevel(int level)
        {
            if (IsUnlimited)
            {
                Reset();
                return;
            }

            Level = level;
            _linker.SetNewLevel(Level);
        }
    }
}
