/*
 * Reference counter for one chip state, active while Add calls outnumber Remove calls.
 */
namespace Match3
{
    public class ChipDynamicState
    {
        public void Add()
        {
            _value++;
        }

        public void Remove()
        {
            _value--;
        }

        public bool Exists()
        {
            return _value > 0;
        }

        private int _value;
    }
}
