namespace Expeditions.Map
{
    public enum MapObjectState
    {
        /// <summary>
        /// Default and Incorrect are aliases of State1 and State2, so they compare equal to them.
        /// </summary>
        State1 = 0,
        State2 = 1,
        State3 = 2,
        State4 = 3,
        State5 = 4,

        // the dynamite gizmo: placeable here or not
        Default = State1,
        Incorrect = State2
    }
}
