namespace Match3
{
    // ингредиент-пингвин: падает и меняется местами, его нельзя разбить; дойдя до выхода, уходит в цель LowerIngredient
    public class ChipModelIngredient : ChipModelBase
    {
        private PenguinLinker _linker;

        public ChipModelIngredient(Chip rootChip) : base(rootChip)
        {
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Ingredient";
        }

        public string GetUiElementName_FlyToTask_LowerIngredientPenguin()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/IngredientPenguinCollected";
        }

        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.NotApplied;
        }

        public override void OnDestroy(HitReasonBase hitReason)
        {
            throw new System.Exception($"{GetType()} can't be destroyed by hit");
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            throw new System.Exception($"{GetType()} can't be hit");
        }

        // пингвин дошёл до выхода
        public void OnDestroy()
        {
            M3Core.Instance.LowerIngredientManager.OnIngredientDestroyed();
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.penguin_gather);
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasIngredientPenguin = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasIngredientPenguin = false;
        }

        public override void OnVisualCreated()
        {
            _linker = GameObject.GetComponent<PenguinLinker>();
        }

        public override void OnChangedPosition()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new CheckLoweredIngredient_LogicProcess(this));
        }

        public override void OnMoveStart()
        {
            if (_linker != null) _linker.PlayFall();
        }

        public override void OnMoveEnd()
        {
            if (_linker == null) return;
            _linker.PlayLanding();
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.penguin_falls);
        }

        public override bool IsSwapable()
        {
            return true;
        }

        public override bool IsFallable()
        {
            return true;
        }
    }
}
