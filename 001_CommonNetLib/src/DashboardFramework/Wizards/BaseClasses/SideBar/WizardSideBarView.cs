/*
 * An empty UserControl with only a default constructor.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar
{
    public class WizardSideBarView : UserControl
    {
        public WizardSideBarView()
        {
        }
    }
}
