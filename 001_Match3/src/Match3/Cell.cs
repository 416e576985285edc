using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// Клетка поля: позиция, фишка в ней и счётчики блокировок (несколько процессов могут держать одно состояние).
    /// </summary>
    public class Cell : VisualHolder
    {
        public readonly IPoint Pos;
        public Chip Chip;
        public readonly CellProperties Properties = new CellProperties();

        private readonly Dictionary<CellState, int> _states = new Dictionary<CellState, int>();

        public Cell(IPoint pos, Chip chip)
        {
            Pos = pos;
            Chip = chip;
        }

        public void AddState(CellState state)
        {
            _states.TryGetValue(state, out int count);
            _states[state] = count + 1;
        }

        public void RemoveState(CellState state)
        {
            if (_states.TryGetValue(state, out int count) && count > 0)
            {
                _states[state] = count - 1;
            }
        }

        // пустая клетка, в которую сейчас не запрещено падать
        public bool CanFallInMeNow()
        {
            return Chip == null && !ContainsState(CellState.LOCK_FROM_FALL_IN_ME);
        }

        // фишка клетки может сейчас упасть из неё
        public bool CanFallFromMeNow()
        {
            return Chip != null && Chip.CanFallNow() && !ContainsState(CellState.LOCK_FROM_FALL_FROM_ME);
        }

        public bool ContainsState(CellState state)
        {
            return _states.TryGetValue(state, out int count) && count > 0;
        }
    }

    public class CellProperties
    {
        public bool HasSlowFallFromMeNow;
    }
}
