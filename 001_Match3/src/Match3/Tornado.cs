/*
 * Tracks a tornado's cell, a destroyed flag and the number of moves made since it last moved. From
 * the second counted move onward, CheckNeedMove reports that it must move, and Reset starts the
 * count again.
 */
namespace Match3
{
    public class Tornado : VisualHolder
    {
        public IPoint Pos { get; private set; }
        public bool IsDestroyed { get; private set; }

        private int _movesMade;

        public Tornado(IPoint pos)
        {
            Pos = pos;
        }
        
        public void OnMoveMade()
        {
            _movesMade++;
        }

        public void Reset()
        {
            _movesMade = 0;
        }

        public void SetNewPosition(IPoint pos)
        {
            Pos = pos;
        }
        
        /// <summary>
        /// False after one move and true from the second move on.
        /// </summary>
        public bool CheckNeedMove()
        {
            return _movesMade > 1;
        }

        public void Destroy()
        {
            IsDestroyed = true;
        }
    }
}
