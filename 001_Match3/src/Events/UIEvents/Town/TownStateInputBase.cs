using System.Collections.Generic;
using Town;

namespace Events.UIEvents.Town
{
    // The set of inputs the town takes in one of its states; the town enables it when set and updates it each frame.
    public abstract class TownStateInputBase
    {
        private readonly List<TownInputBase> _inputs;

        protected TownStateInputBase(params TownInputBase[] inputs)
        {
            _inputs = new List<TownInputBase>(inputs);
        }

        public void OnEnable()
        {
            foreach (var input in _inputs)
            {
                input.OnEnable();
            }
        }

        public void Update()
        {
            foreach (var input in _inputs)
            {
                input.Update();
            }
        }
    }
}
