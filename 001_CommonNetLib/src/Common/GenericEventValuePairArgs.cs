using System;

namespace CommonNetLib.Common
{
    /// <summary>
    /// Carries a value change: the old value first, then the new one.
    /// </summary>
    public class GenericEventValuePairArgs<T1, T2> : EventArgs
    {
        public GenericEventValuePairArgs(T1 oldValue, T2 newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T1 OldValue { get; }

        public T2 NewValue { get; }
    }
}
