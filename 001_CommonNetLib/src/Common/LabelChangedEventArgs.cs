/*
 * Event data carrying one label text, fixed at construction and read-only after.
 */
using System;

namespace CommonNetLib.Common
{
    public class LabelChangedEventArgs : EventArgs
    {
        public LabelChangedEventArgs(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }
}
