/*
 * View model for a startup-wizard page group: it creates the pages in a fixed order and passes
 * down the data it receives from the data model. Drive and help data are stored through their Init
 * methods. AddPage hands each startup page the help data, the three proxies and this group as its
 * parent before the base class adds it. The proxy Init methods store a proxy and push it to pages
 * already added, and Minimized initialization pushes all three again before the base
 * initialization runs.
 */
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DeviceControl;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Navigation;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.SafetyInstructions;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageGroups
{
    public class StartupWizardPageGroupViewModel : WizardPageGroupViewModel
    {
        /// <summary>
        /// Exposed to derived classes through the protected property; the data model sets it when
        /// it adds the group.
        /// </summary>
        private DcsDeviceDrive _dcsDeviceDrive;
        protected DcsDeviceDrive DcsDeviceDrive
        {
            get { return _dcsDeviceDrive; }
        }

        private HelpIdDefinitionsDevice _helpIdDefinitionsDevice;
        protected HelpIdDefinitionsDevice HelpIdDefinitionsDevice
        {
            get { return _helpIdDefinitionsDevice; }
        }

        /// <summary>
        /// The proxies stay null until their Init methods run. AddPage passes the current values,
        /// so a page added before those calls receives null and is updated later by the Init loops
        /// or by Minimized initialization.
        /// </summary>
        private ConnectorsProxy _connectors;
        private ConnectorsProxy Connectors
        {
            get
            {
                return _connectors;
            }
        }
        private ParameterUnitsProxy _parameterUnits;
        private ParameterUnitsProxy ParameterUnits
        {
            get
            {
                return _parameterUnits;
            }
        }
        private InputsOutputsProxy _inputsOutputs;
        private InputsOutputsProxy InputsOutputs
        {
            get
            {
                return _inputsOutputs;
            }
        }


        /// <summary>
        /// In Minimized mode every startup page gets the stored proxies again, null included,
        /// before the base initialization runs; other modes go straight to the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                foreach (var page in PageItems)
                {
                    if (page is StartupWizardPageViewModel startupWizardPageViewModel)
                    {
                        startupWizardPageViewModel.InitConnectors(Connectors);
                        startupWizardPageViewModel.InitParameterUnits(ParameterUnits);
                        startupWizardPageViewModel.InitInputsOutputs(InputsOutputs);
                    }
                }
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// The help data, the proxies and the parent are set before the base class adds the page.
        /// Pages of other types are added without any of this data.
        /// </summary>
        protected override void AddPage(WizardPageViewModel page)
        {
            if (page is StartupWizardPageViewModel startupWizardPageViewModel)
            {
                startupWizardPageViewModel.InitHelpIdDefinition(HelpIdDefinitionsDevice);
                startupWizardPageViewModel.InitConnectors(Connectors);
                startupWizardPageViewModel.InitParameterUnits(ParameterUnits);
                startupWizardPageViewModel.InitInputsOutputs(InputsOutputs);
                startupWizardPageViewModel.InitParent(this);
            }

            base.AddPage(page);
        }

        /// <summary>
        /// Page order follows the calls below; the navigation entries create their sub pages when
        /// they are initialized. Called once the group has its help data, which AddPage hands on.
        /// </summary>
        public void CreatePages()
        {
            AddPage(new SafetyInstructionsPageViewModel());
            AddPage(new DeviceControlPageViewModel());
            AddNavigationPage(new DriveSystemNavigationViewModel());
            AddNavigationPage(new ControllerNavigationViewModel());
            AddNavigationPage(new InputsOutputsNavigationViewModel());
        }

        /// <summary>
        /// Navigation entries use the same AddPage path as ordinary pages, so they receive the same
        /// help data, proxies and parent.
        /// </summary>
        private void AddNavigationPage(StartupWizardNavigationViewModel navigationViewModel)
        {
            // A navigation entry only groups its sub pages and cannot be selected itself.
            navigationViewModel.IsSelectable = false;
            AddPage(navigationViewModel);
        }

        /// <summary>
        /// Only stores the drive; unlike the proxies, it is not pushed to pages.
        /// </summary>
        public void InitDcsDeviceDrive(DcsDeviceDrive dcsDeviceDrive)
        {
            _dcsDeviceDrive = dcsDeviceDrive;
        }

        /// <summary>
        /// Must be set before CreatePages, because AddPage reads it as each page is added; a later
        /// call does not reach pages that are already added.
        /// </summary>
        public void InitHelpIdDefinitionsDevice(HelpIdDefinitionsDevice helpIdDefinitionsDevice)
        {
            _helpIdDefinitionsDevice = helpIdDefinitionsDevice;
        }


        /// <summary>
        /// Stores the proxy for the next Minimized initialization and forwards it at once to every
        /// startup page already added.
        /// </summary>
        public void InitConnectors(ConnectorsProxy connectors)
        {
            _connectors = connectors;
            foreach (var page in PageItems)
            {
                if (page is StartupWizardPageViewModel pageViewModel)
                {
                    pageViewModel.InitConnectors(connectors);
                }
            }
        }

        /// <summary>
        /// Same store-and-forward pattern as InitConnectors, for the parameter-units proxy.
        /// </summary>
        public void InitParameterUnits(ParameterUnitsProxy parameterUnits)
        {
            _parameterUnits = parameterUnits;
            foreach (var page in PageItems)
            {
                if (page is StartupWizardPageViewModel pageViewModel)
                {
                    pageViewModel.InitParameterUnits(parameterUnits);
                }
            }
        }

        /// <summary>
        /// Same store-and-forward pattern as InitConnectors, for the inputs/outputs proxy.
        /// </summary>
        public void InitInputsOutputs(InputsOutputsProxy inputsOutputs)
        {
            _inputsOutputs = inputsOutputs;
            foreach (var page in PageItems)
            {
                if (page is StartupWizardPageViewModel pageViewModel)
                {
                    pageViewModel.InitInputsOutputs(inputsOutputs);
                }
            }
        }
    }
}
