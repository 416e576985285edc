using Town;

namespace Events.UIEvents.Town
{
    // The town's input during a tutorial: buildings and widgets can be clicked, the camera is not dragged.
    public class TutorialTownStateInput : TownStateInputBase
    {
        public TutorialTownStateInput() : base(new SingleClickInput())
        {
        }
    }
}
