using System;

namespace DigitalRubyShared
{
    /// <summary>
    /// Tells the linker to keep a type
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
    }
}
