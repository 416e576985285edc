/*
 * Carries the town input that SetTownInputHandler passes on to TownSupreme.
 */
namespace Events.UIEvents.Town
{
    public class SetTownInputEvent : UIEventBase
    {
        public readonly TownStateInputBase Input;

        public SetTownInputEvent(TownStateInputBase input)
        {
            Input = input;
        }
    }
}
