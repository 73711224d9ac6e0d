/*
 * Data model of the startup wizard: it holds the drive description, the help ids and the
 * connectors, parameter-units and inputs/outputs proxies, and passes them down to its page groups.
 * Drive and help data are stored through their Init methods and given to a group when AddPageGroup
 * adds it. Each proxy Init method stores its proxy and pushes it to the groups already present.
 * Minimized initialization pushes the stored proxies again before the base class runs, so groups
 * added after those calls still receive them.
 */
using System.Windows.Controls;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageGroups;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData
{
    public class StartupWizardPageDataModel : WizardPageDataModel
    {
        /// <summary>
        /// Set only through InitDcsDeviceDrive; a group added before that call keeps a null drive,
        /// because AddPageGroup passes on whatever value is stored at that moment.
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
        /// The three proxies stay null until their Init methods run, and they are passed on
        /// unchanged, null included.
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

        public void InitDcsDeviceDrive(DcsDeviceDrive dcsDeviceDrive)
        {
            _dcsDeviceDrive = dcsDeviceDrive;
        }

        public void InitHelpIdDefinitionsDevice(HelpIdDefinitionsDevice helpIdDefinitionsDevice)
        {
            _helpIdDefinitionsDevice = helpIdDefinitionsDevice;
        }

        /// <summary>
        /// Drive and help data must be set first: a group gets them when it is added, and its pages
        /// get the help data when they are created.
        /// </summary>
        public void CreatePageGroups()
        {
            var pageGroup = new StartupWizardPageGroupViewModel();
            AddPageGroup(pageGroup);
            pageGroup.CreatePages();
        }

        /// <summary>
        /// Only Minimized mode re-sends the stored proxies, and only to startup groups; every mode
        /// then goes on to base initialization.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                foreach (var pageGroup in PageGroupItems)
                {
                    if (pageGroup is StartupWizardPageGroupViewModel startupWizardPageGroupViewModel)
                    {
                        startupWizardPageGroupViewModel.InitConnectors(Connectors);
                        startupWizardPageGroupViewModel.InitParameterUnits(ParameterUnits);
                        startupWizardPageGroupViewModel.InitInputsOutputs(InputsOutputs);
                    }
                }
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Stores the proxy for later Minimized initialization and forwards it at once to each
        /// existing startup group, which forwards it to its own pages; groups of any other type are
        /// skipped.
        /// </summary>
        public void InitConnectors(ConnectorsProxy connectors)
        {
            _connectors = connectors;
            foreach (var pageGroup in PageGroupItems)
            {
                if (pageGroup is StartupWizardPageGroupViewModel viewModel)
                {
                    viewModel.InitConnectors(connectors);
                }
            }
        }

        /// <summary>
        /// Same store-and-forward pattern as InitConnectors, for the parameter-units proxy.
        /// </summary>
        public void InitParameterUnits(ParameterUnitsProxy parameterUnits)
        {
            _parameterUnits = parameterUnits;
            foreach (var pageGroup in PageGroupItems)
            {
                if (pageGroup is StartupWizardPageGroupViewModel viewModel)
                {
                    viewModel.InitParameterUnits(parameterUnits);
                }
            }
        }

        /// <summary>
        /// Same store-and-forward pattern as InitConnectors, for the inputs/outputs proxy.
        /// </summary>
        public void InitInputsOutputs(InputsOutputsProxy inputsOutputs)
        {
            _inputsOutputs = inputsOutputs;
            foreach (var pageGroup in PageGroupItems)
            {
                if (pageGroup is StartupWizardPageGroupViewModel viewModel)
                {
                    viewModel.InitInputsOutputs(inputsOutputs);
                }
            }
        }

        /// <summary>
        /// Startup groups receive the drive and help data before the base class adds them, so
        /// CreatePages can rely on the help data being there; groups of other types are added
        /// without it.
        /// </summary>
        protected override void AddPageGroup(WizardPageGroupViewModel pageGroup)
        {
            if (pageGroup is StartupWizardPageGroupViewModel startupWizardPageGroupViewModel)
            {
                startupWizardPageGroupViewModel.InitDcsDeviceDrive(DcsDeviceDrive);
                startupWizardPageGroupViewModel.InitHelpIdDefinitionsDevice(HelpIdDefinitionsDevice);
            }

            base.AddPageGroup(pageGroup);
        }

        /// <summary>
        /// Supplies the startup-specific device infos, built on this model's Axis.
        /// </summary>
        protected override IWizardDeviceInfos CreateWizardDeviceInfos()
        {
            return new StartupWizardDeviceInfos(Axis);
        }
    }
}
