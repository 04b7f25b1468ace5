using System;

namespace Peltalix.DI
{
    /// <summary>
    /// Marks a field the container fills from its registrations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }
}
