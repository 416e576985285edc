/*
 * Logic process that spawns a Confectum bonus on a cell. The constructor reads the chip's colour
 * and marks the chip frozen and protected from hits. Entry sets a two-unit timer and adds
 * ReplaceBoosters as a child, passing one second converted to frames, while the visual flies a
 * booster to the cell.
 */
using LoadableContent.Confectum;

namespace Match3.Processes
{
    public class SpawnConfectumBoosterLogicProcess : LogicProcessBase
    {
        public const float DURATION = 2f;

        private readonly ConfectumModel _confectum;
        private readonly Cell _cell;
        private readonly BonusType _bonus;
        private readonly ChipColor _color;
        private readonly string _sound;

        public SpawnConfectumBoosterLogicProcess(ConfectumModel confectum, Cell cell, BonusType bonus,
            string sound)
        {
            _confectum = confectum;
            _bonus = bonus;
            // Accumulated bombs take no colour; other bonuses cast the chip's top model to
            // ChipModelColor, so the cell must hold a coloured chip.
            _color = _bonus == BonusType.ACCUMULATED_BOMB ? ChipColor.NONE : ((ChipModelColor)cell.Chip.TopModel).Color;
            _cell = cell;
            // These states are added at construction and not removed here; the chip is later
            // destroyed by ReplaceBoosters.
            cell.Chip.States.Freezed.Add();
            cell.Chip.States.ProtectedFromHit.Add();
            _sound = sound;
        }

        protected override void DoOnEnter()
        {
            SetTimer(DURATION);
            
            AddChild(new ReplaceBoosters(_confectum, _cell, _bonus, _color), FrameManager.TimeToFrames(1));
        }

        protected override void DoOnExit()
        {
            
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SpawnConfectumBoosterVisualProcess(_confectum, _cell, _bonus, _color, _sound,
                ProcessTimer.Duration);
        }
    }
}
