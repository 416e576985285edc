/*
 * Replaces what a magic ball leaves in a cell with one randomly chosen outcome: a blocker chip, or
 * a chip of the given color that carries a bonus, a time bomb, a petard or wax. The constructor
 * resolves the cell once. DoOnEnter picks an outcome, fills a ChipGenerateData and hands it to the
 * chip generator. CreateVisualProcess then wraps the chip the cell holds in the matching visual
 * process.
 */
using System.Collections.Generic;
using Utils;

namespace Match3
{
    public class GenerateRandomChipByMagicBall_LogicProcess : ImmidiateProcessBase
    {
        /// <summary>
        /// Looked up once in the constructor; DoOnEnter, CreateWax and CreateVisualProcess all work
        /// on this same cell.
        /// </summary>
        private readonly Cell _cell;
        /// <summary>
        /// Used only by the outcomes that keep a normal colored chip; the blocker outcomes ignore
        /// it.
        /// </summary>
        private readonly ChipColor _color;

        public GenerateRandomChipByMagicBall_LogicProcess(IPoint pos, ChipColor color)
        {
            _cell = M3Core.Instance.Grid.GetCell(pos.X, pos.Y);
            _color = color;
        }

        protected override void DoOnEnter()
        {
            // A fresh table is built on each run, and all ten entries carry the same weight of 1;
            // the pick itself is left to GetRandomWithWeight with the core's shared Random, not
            // UnityEngine.Random.
            Dictionary<MagicBallGenerateType, float> weights = new Dictionary<MagicBallGenerateType, float>();
            weights.Add(MagicBallGenerateType.SpiderWebSimple, 1);
            weights.Add(MagicBallGenerateType.Stone1, 1);
            weights.Add(MagicBallGenerateType.Stone2, 1);
            weights.Add(MagicBallGenerateType.Cookie, 1);
            weights.Add(MagicBallGenerateType.TimeBomb, 1);
            weights.Add(MagicBallGenerateType.BonusBlast, 1);
            weights.Add(MagicBallGenerateType.BonusCross, 1);
            weights.Add(MagicBallGenerateType.BonusLightning, 1);
            weights.Add(MagicBallGenerateType.Wax, 1);
            weights.Add(MagicBallGenerateType.Petard, 1);
						
            var type = RandomUtils.GetRandomWithWeight(M3Core.Instance.Random, weights);
            // Starts empty; each case below sets Type and, for colored outcomes, at most one extra
            // flag or bonus.
            ChipGenerateData data = new ChipGenerateData();
            
            switch (type)
            {
                // Blocker outcomes store a ChipType cast to short in Type and leave the color
                // unused.
                case MagicBallGenerateType.SpiderWebSimple:
                   data.Type = (short)ChipType.SPIDER_WEB;

                    break;
                case MagicBallGenerateType.Stone1:
                    data.Type = (short)ChipType.STONE_LEVEL_1;
                    break;
                case MagicBallGenerateType.Stone2:
                    data.Type = (short)ChipType.STONE_LEVEL_2;
                    break;
                case MagicBallGenerateType.Cookie:
                    data.Type = (short)ChipType.COOKIE;
                    break;
                // Colored outcomes store the color itself as Type, so the chip keeps _color and
                // only the flag or bonus differs.
                case MagicBallGenerateType.TimeBomb:
                    data.Type = (short)_color;
                    data.TimeBomb = true;
                    break;
                case MagicBallGenerateType.BonusBlast:
                    data.Type = (short)_color;
                    data.Bonus = BonusType.BLAST;
                    break;
                case MagicBallGenerateType.BonusCross:
                    data.Type = (short)_color;
                    data.Bonus = BonusType.CROSS;
                    break;
                case MagicBallGenerateType.BonusLightning:
                    data.Type = (short)_color;
                    data.Bonus = BonusType.LIGHTNING;
                    break;
                // Wax keeps a plain chip of _color and also starts a separate wax process on the
                // same cell.
                case MagicBallGenerateType.Wax:
                    data.Type = (short)_color;
                    CreateWax();
                    break;
                case MagicBallGenerateType.Petard:
                    data.Type = (short)_color;
                    data.Petard = true;
                    break;
            }
            // Runs after the switch for whichever type was picked, Wax included, so the cell gets
            // a new chip in every outcome.
            M3Core.Instance.ChipGeneratorManager.GenerateChip(M3Core.Instance.Grid, _cell, data);
        }

        private void CreateWax()
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new GenerateNewTunerWax_LogicProcess(_cell.Pos));
        }

        protected override void DoOnExit()
        {
            
        }

        /// <summary>
        /// Reads _cell.Chip when called rather than keeping a chip from earlier, so the visual gets
        /// whatever chip the cell holds at that moment.
        /// </summary>
        protected override VisualProcessBase CreateVisualProcess()
        {
            return new GenerateRandomChipByMagicBall_VisualProcess(_cell.Chip);
        }
    }
    
}
