using UnityEngine;

namespace Match3
{
    // банка с жвачками: каждый удар выпускает одну жвачку к цели ReleaseGumJar
    public class ChipModelGumJar : ChipModelStaticBlockerBase
    {
        private const int MAX_LEVELS = 5;

        public ChipModelGumJar(Chip rootChip, int level) : base(rootChip, level)
        {
            if (level > MAX_LEVELS)
                throw new System.Exception($"{GetType()} max levels limit = {MAX_LEVELS}");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasGumJar = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasGumJar = false;
        }

        public override void OnHit(HitReasonBase reason)
        {
            M3Core.Instance.LevelTasksProgress.OnGumJarHitted(this);
            base.OnHit(reason);
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.LevelTasksProgress.OnGumJarHitted(this);
            base.OnDestroy(reason);
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_GumJar";
        }

        // по жвачке на каждый уровень банки: GumJarReleased_0 .. GumJarReleased_4
        public string GetUiElementName_FlyToTask_ReleaseGumJar()
        {
            return "Prefabs/UI/Match3MainElements/TaskFly/GumJarReleased_" + Mathf.Clamp(Level - 1, 0, MAX_LEVELS - 1);
        }

        // цветной трюк банку не берёт
        public override bool IsValidForTrickColor()
        {
            return false;
        }

        public override bool IsNeedToProtectFromMultiHit()
        {
            return true;
        }

        public override string GetHitSound()
        {
            return AudioClipName.mechanic_bubble_gum_01.ToString();
        }

        public override string GetDestroySound()
        {
            return AudioClipName.mechanic_bubble_gum_02.ToString();
        }
    }
}
