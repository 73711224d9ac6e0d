/*
 * Hosts one dashboard, either a generic one or a wizard one, and brings it up when the container
 * is initialized. Initialize collects the dashboard, its header, footer, content and the content's
 * panel container, then handles only the parts that have no parent. Each such part is initialized
 * if it is not yet initialized for the mode, and shown if it is not visible. After that the
 * container initializes and shows itself. Both dashboard properties raise change notifications so
 * bindings follow a swap, and either may be null.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Dashboards.BaseClasses.Content;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard;
using CommonNetLib.DashboardFramework.Dashboards.WizardDashboard;

namespace CommonNetLib.DashboardFramework.DashboardContainers.SingleDashboardContainer
{
    /// <summary>
    /// Holds the one dashboard of a tool (generic dashboard) or of a wizard dialog (wizard
    /// dashboard).
    /// </summary>
    public class SingleDashboardContainerViewModel : UiElementViewModel
    {
        private GenericDashboardViewModel _genericDashboardViewModel;
        private WizardDashboardViewModel _wizardDashboardViewModel;

        public SingleDashboardContainerViewModel()
            : base("SingleDashboardContainerViewModel")
        {
        }

        public GenericDashboardViewModel GenericDashboardViewModel
        {
            get { return _genericDashboardViewModel; }
            set
            {
                _genericDashboardViewModel = value;
                OnPropertyChanged("GenericDashboardViewModel");
            }
        }

        public WizardDashboardViewModel WizardDashboardViewModel
        {
            get { return _wizardDashboardViewModel; }
            set
            {
                _wizardDashboardViewModel = value;
                OnPropertyChanged("WizardDashboardViewModel");
            }
        }

        /// <summary>
        /// Initializes and shows the dashboard with its header, content, footer and panel
        /// container, then the container itself. Parts that have joined an element tree are left
        /// to that tree's startup thread.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool result = true;
            foreach (UiElementViewModel element in GetDashboardElements().Where(e => e.Parent == null))
            {
                if (!element.IsInitialized(mode))
                {
                    // The &= operator does not short-circuit, so later elements still get
                    // Initialize even after an earlier one has failed.
                    result &= element.Initialize(source, mode);
                }
                // Once result is false, no further element is shown, although Initialize keeps
                // running for the rest.
                if (result && !element.IsVisible)
                {
                    result &= element.Show();
                }
            }

            // The && chain short-circuits: if any element failed, base.Initialize and Show are
            // skipped, and the container is shown only after the base initialization succeeds.
            return result && base.Initialize(source, mode) && Show();
        }

        private IEnumerable<UiElementViewModel> GetDashboardElements()
        {
            // Content comes from the generic dashboard when it has one, otherwise from the wizard
            // dashboard; only the generic dashboard contributes a header and a footer.
            DashboardContentViewModel content = GenericDashboardViewModel?.ContentViewModel ?? WizardDashboardViewModel?.ContentViewModel;
            // Initialize walks this array in order, so each dashboard comes before its parts and
            // the content comes before its panel container. With only a wizard dashboard set, the
            // list is the wizard dashboard, its content and that content's panel container.
            UiElementViewModel[] elements =
            {
                GenericDashboardViewModel, GenericDashboardViewModel?.HeaderViewModel, GenericDashboardViewModel?.FooterViewModel,
                WizardDashboardViewModel, content, content?.PanelContainerViewModel
            };
            // Unset dashboards and missing parts are dropped, so an empty container yields no
            // elements and Initialize goes straight to the base.
            return elements.Where(e => e != null);
        }
    }
}
