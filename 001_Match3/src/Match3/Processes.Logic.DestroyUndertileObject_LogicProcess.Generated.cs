/*
 * Has the tile manager destroy an undertile object on entry. A visual then destroys the object's
 * game object, given the process timer's duration.
 */
#nullable enable

namespace Match3
{
    public class DestroyUndertileObject_LogicProcess : ImmidiateProcessBase
    {
        private readonly UndertileObject _undertileObject;

        public DestroyUndertileObject_LogicProcess(UndertileObject obj)
        {
            _undertileObject = obj;
        }

        protected override void DoOnEnter()
        {
            M3Core.Instance.TileManager.DestroyUndertile(_undertileObject);
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new DestroyUndertileObject_VisualProcess(_undertileObject, ProcessTimer.Duration);
        }
    }
}
