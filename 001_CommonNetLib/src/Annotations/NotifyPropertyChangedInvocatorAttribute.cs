using System;

namespace CommonNetLib.Annotations
{
    /// <summary>
    /// Marks a method that raises PropertyChanged for the property named by its parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute()
        {
        }
    }
}
