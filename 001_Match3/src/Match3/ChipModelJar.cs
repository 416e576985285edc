/*
 * A jar model that cannot be hit or destroyed. It carries the list of jar generate types given at
 * construction and hands them to its JarLinker once the visual exists. While attached it marks the
 * chip with IsJar. It also blocks both kinds of bonus jam spread.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    public class ChipModelJar : ChipModelBase
    {
        /// <summary>
        /// Kept only so it can be passed to the linker in OnVisualCreated.
        /// </summary>
        private readonly List<JarGenerateType> _jarGenerateTypes;
        private JarLinker _linker;

        public ChipModelJar(Chip rootChip, List<JarGenerateType> jarGenerateTypes) : base(rootChip)
        {
            this._jarGenerateTypes = jarGenerateTypes;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Jar";
        }

        public override void OnDestroy(HitReasonBase hitReason)
        {
            // IsUndestroyable returns true, so reaching this or OnHit is treated as an error.
            throw new Exception("Jar can'tbe hit or destroyed");
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            throw new Exception("Jar can'tbe hit or destroyed");
        }

        /// <summary>
        /// Must run before PlayGenerateAnim has any effect. Until then _linker is null.
        /// </summary>
        public override void OnVisualCreated()
        {
            _linker = GameObject.GetComponent<JarLinker>();
            _linker.Initialize();
            _linker.SetTypesToGenerateSprites(_jarGenerateTypes);
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsJar = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsJar = false;
        }

        public override bool IsUndestroyable()
        {
            return true;
        }

        public override bool DoStopBonusJamSpread()
        {
            return true;
        }

        public override bool DoStopBonusLinkedJamSpread()
        {
            return true;
        }

        public void PlayGenerateAnim()
        {
            // Makes the call a silent no-op when no visual has been created.
            if (_linker == null) return;
            _linker.PlayGenerate();
        }
    }
}
