/*
 * Event arguments carrying one typed value, fixed when constructed and read-only afterwards.
 */
using System;

namespace CommonNetLib.Common
{
    public class GenericEventArgs<T> : EventArgs
    {
        public GenericEventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; }
    }
}
