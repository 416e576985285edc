/*
 * Tracks a level goal of releasing gum from jars on the grid. The constructor counts the gum held
 * in jars and may lower the configured target to that count before fixing the progress. Each jar
 * hit starts the jar's own hit process and, while the goal is open, a flight toward the task icon.
 * The remaining-destroy estimate is just the current Amount.
 */
using Weldavo.Core.Extensions;

namespace Match3
{
    public sealed class LevelTaskProgress_ReleaseGumJar : LevelTaskProgress_RequireAmountBase
    {
        public LevelTaskProgress_ReleaseGumJar(Welrafen.MCMU.GD.GameData gameData, ILevelTaskData taskData) : base(gameData,taskData)
        {
            // A result of -1 keeps the configured Amount. Otherwise a smaller field total caps the
            // target: configured 10 with jars of levels 3 and 4 gives 7. The cap is written back
            // into taskData itself, and that value is then used for Initialize and
            // SetRequiredAmount.
            var amountMine = CalculateGumsInJarsOnField();
            
            if (amountMine != -1 && amountMine < taskData.Amount)
                taskData.Amount = amountMine;

            Initialize(taskData.Amount);
            SetRequiredAmount(taskData.Amount); // Need for SpoonHighlightChecker
        }
        
        /// <summary>
        /// Sums the Level of the first gum-jar model on each chip flagged HasGumJar, so an empty
        /// grid gives 0. The first jar with Level -1 ends the loop and returns -1 at once.
        /// </summary>
        private int CalculateGumsInJarsOnField()
        {
            var gumJars = M3Core.Instance.Grid.GetChipsByFunc(a => a.Properties.HasGumJar)
                .Select(a => a.Models.FirstOrDefault(b => b is ChipModelGumJar) as ChipModelGumJar).ToList();
            var amount = 0;

            foreach (var gumJar in gumJars)
            {
                if (gumJar.Level == -1)
                    return -1;
                
                amount += gumJar.Level;
            }
            
            return amount;
        }
        
        // =======================
        // EVENTS
        // =======================
        
        public override void OnGumJarHitted(ChipModelGumJar model)
        {
            // Started before the IsComplete check, so the jar reacts to hits even after the goal
            // is met; only the flight and the sound are skipped.
            M3Core.Instance.ProcessManager.StartLogicProcess(new HitGumJar_LogicProcess(model));
            
            if (IsComplete())
                return;

            var uiElement = model.GetUiElementName_FlyToTask_ReleaseGumJar();
            M3Core.Instance.ProcessManager.StartLogicProcess(new CollectLevelTaskGumJar_Fly_LogicProcess(this, model.rootChip.Pos, uiElement, -1));
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.item_to_target_fly);
        }


        // =======================
        // VIRTUAL
        // =======================

        public override TaskIconType GetTaskIconType()
        {
            return TaskIconType.RELEASE_GUMJAR;
        }

        /// <summary>
        /// Описание у цели
        /// </summary>
        public override string GetTaskTextDescription()
        {
            return "GUMJAR_RELEASED";
        }
        
        // =======================
        // INTERACTIONS
        // =======================

        public override PetardTargetSelectorBase GetPetardTargetSelector()
        {
            return new PetardTargetSelector_ReleaseGumJar();
        }

        public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
        {
            return new SpoonHighlightChecker_ReleaseGumJar(this);
        }

        public override int CalculateDestroyLeft()
        {
			return Amount;
        }
    }
}
