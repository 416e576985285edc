/*
 * UI event that carries camera state data from a drag to listeners.
 */
namespace Events.UIEvents
{
    internal class DragInputEvent : UIEventBase
    {
        public global::Town.CameraStateData Data;

        public DragInputEvent(global::Town.CameraStateData data)
        {
            Data = data;
        }
    }
}
