/*
 * Event data for filter changes that carries only the affected filter's name, set once at
 * construction and read-only afterward.
 */
namespace CommonNetLib.ManagedProxy.ParameterFilterManager.Events
{
    using System;

    public class ParameterFilterManagerChangedEventArgs : EventArgs
    {
        public ParameterFilterManagerChangedEventArgs(string filterName)
        {
            this.FilterName = filterName;
        }

        public string FilterName
        {
            get;
            private set;
        }
    }
}
