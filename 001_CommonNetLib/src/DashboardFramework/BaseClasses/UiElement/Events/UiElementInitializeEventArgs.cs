/*
 * Event data for a finished UI element initialization. It carries the object that ran the
 * initialization and the mode it ran in, such as Minimized or Maximized.
 */
using System;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events
{
    // EventArgs for UiElement initialisation
    public class UiElementInitializeEventArgs : EventArgs
    {
        public UiElementInitializeEventArgs()
        { }

        public UiElementInitializeEventArgs(object source, UiElementInitializeMode mode)
        {
            Source = source;
            Mode = mode;
        }

        public object Source { get; set; }

        public UiElementInitializeMode Mode { get; set; }
    }
}
