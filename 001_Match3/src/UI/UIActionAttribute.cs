using System;

namespace UI
{
    /// Marks a screen's method as a button action: UiBase.SetupScreen binds the child button of the same name to it.
    [AttributeUsage(AttributeTargets.Method)]
    public class UIActionAttribute : Attribute
    {
    }
}
