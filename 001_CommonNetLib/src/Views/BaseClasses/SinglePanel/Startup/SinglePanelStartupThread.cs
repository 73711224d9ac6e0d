/*
 * A UiElementStartupThread for single-panel views that adds no behaviour: it only passes the
 * dispatcher and owner to the base constructor.
 */
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup;

namespace CommonNetLib.Views.BaseClasses.SinglePanel.Startup
{
    public class SinglePanelStartupThread : UiElementStartupThread
    {
        public SinglePanelStartupThread(Dispatcher dispatcher, UiElementViewModel owner) : base(dispatcher, owner)
        {
        }
    }
}
