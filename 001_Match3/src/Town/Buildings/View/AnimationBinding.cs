using System;

namespace Town.Buildings.View
{
    /// <summary>A serialized binding of one animation of an enum (T) to the view that plays it.</summary>
    [Serializable]
    public class AnimationBinding<T> where T : Enum
    {
    }
}
