/*
 * Provides the base view model for startup wizard pages. It holds the device data that every page
 * shares (connectors, inputs/outputs, parameter units and help id definitions) and passes it down
 * the tree of sub pages. The Init methods set a value on this page and then repeat the call on
 * each startup sub page. AddSubPage gives a newly attached page the values this page already
 * holds, so pages get the data whether they are added before or after initialization. Two
 * description texts also drive a computed height and margin.
 */
using System;
using System.ComponentModel;

using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.HelpFramework;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages
{
    public class StartupWizardPageViewModel : WizardPageViewModel
    {
        private InputsOutputsProxy _inputsOutputs;
        private ConnectorsProxy _connectors;
        private ParameterUnitsProxy _units;
        private string _description;
        private HelpIdDefinitionsDevice _helpIdDefinitionDevice;
        private string _descriptionTwo;
        private bool _sectorTwoVisible;


        #region Properties

        /// <summary>
        /// Returns null when the wizard's device infos are of another type, because the cast uses
        /// as.
        /// </summary>
        protected StartupWizardDeviceInfos StartupWizardDeviceInfos
        {
            get { return WizardDeviceInfos as StartupWizardDeviceInfos; }
        }

        /// <summary>
        /// These plain setters raise no change notice and reach no sub page. The Init methods below
        /// are the path that also hands the value down the page tree.
        /// </summary>
        public InputsOutputsProxy InputsOutputs
        {
            get { return _inputsOutputs; }
            set { _inputsOutputs = value; }
        }

        public ConnectorsProxy Connectors
        {
            get { return _connectors; }
            set { _connectors = value; }
        }

        public ParameterUnitsProxy ParameterUnits
        {
            get { return _units; }
            set { _units = value; }
        }

        public string Description
        {
            get { return _description; }
            // Also announces DescriptionHeight and DescriptionMargin, because both are computed
            // from _description on every read and have no setter of their own.
            set
            {
                _description = value;
                OnPropertyChanged("Description");
                OnPropertyChanged("DescriptionHeight");
                OnPropertyChanged("DescriptionMargin");
            }
        }

        /// <summary>
        /// Example: an empty description gives "0", and a text such as "Move axis" gives "22".
        /// </summary>
        public string DescriptionHeight
        {
            get
            {
                string marginValue = "0"; //no description
                if (_description != String.Empty)
                    marginValue = "22";

                return marginValue;
            }
        }

        /// <summary>
        /// Uses the same empty-string test as DescriptionHeight, so the two values switch together
        /// when Description changes.
        /// </summary>
        public string DescriptionMargin
        {
            get
            {
                string marginValue = "0,0,0,0"; //no description
                if (_description != String.Empty)
                    marginValue = "32,8,0,0";

                return marginValue;
            }
        }

        public string DescriptionTwo
        {
            get { return _descriptionTwo; }
            set
            {
                _descriptionTwo = value;
                OnPropertyChanged("DescriptionTwo");
                OnPropertyChanged("DescriptionHeight");
                OnPropertyChanged("DescriptionMargin");
            }
        }

        public bool IsSectorTwoVisible
        {
            get { return _sectorTwoVisible; }
            set { _sectorTwoVisible = value; OnPropertyChanged("IsSectorTwoVisible"); }
        }


        /// <summary>
        /// Read-only here. InitHelpIdDefinition is its setter, and AddSubPage passes the value on
        /// to startup sub pages.
        /// </summary>
        protected HelpIdDefinitionsDevice HelpIdDefinitionsDevice
        {
            get { return _helpIdDefinitionDevice; }
        }

        #endregion


        #region IUiElementViewModel implementation

        /// <summary>
        /// A null page is ignored. A page of another type is still parented and added, but receives
        /// none of the shared data. A startup page gets this page's help ids, connectors,
        /// inputs/outputs and units before base.AddSubPage runs. Its own Init calls then carry
        /// those values on into any sub pages it already holds.
        /// </summary>
        protected override void AddSubPage(WizardPageViewModel subPage)
        {
            if (subPage != null)
            {
                StartupWizardPageViewModel startupPageViewModel = subPage as StartupWizardPageViewModel;
                if (startupPageViewModel != null)
                {
                    startupPageViewModel.InitHelpIdDefinition(HelpIdDefinitionsDevice);
                    startupPageViewModel.InitConnectors(Connectors);
                    startupPageViewModel.InitInputsOutputs(InputsOutputs);
                    startupPageViewModel.InitParameterUnits(ParameterUnits);
                }
                subPage.InitParent(this, false);
                base.AddSubPage(subPage);
            }
        }

        #endregion

        /// <summary>
        /// Unlike the three Init methods below, this one stores the value without walking
        /// SubPageItems. Sub pages added earlier therefore keep their previous value, and only
        /// pages added afterwards receive it through AddSubPage.
        /// </summary>
        public void InitHelpIdDefinition(HelpIdDefinitionsDevice helpIdDefinitionDevice)
        {
            _helpIdDefinitionDevice = helpIdDefinitionDevice;
        }

        /// <summary>
        /// Sets this page, then recurses: each StartupWizardPageViewModel child calls
        /// InitConnectors on its own children, so the whole subtree ends up with the same proxy. A
        /// child of another page type is skipped, together with everything beneath it.
        /// </summary>
        public void InitConnectors(ConnectorsProxy connectors)
        {
            Connectors = connectors;

            foreach (WizardPageViewModel subPage in SubPageItems)
            {
                StartupWizardPageViewModel deviceMenuLevelPageViewModel = subPage as StartupWizardPageViewModel;
                if (deviceMenuLevelPageViewModel != null)
                {
                    deviceMenuLevelPageViewModel.InitConnectors(connectors);
                }
            }
        }

        /// <summary>
        /// Same depth-first walk as InitConnectors, applied to the inputs/outputs proxy.
        /// </summary>
        public void InitInputsOutputs(InputsOutputsProxy inputsOutputs)
        {
            InputsOutputs = inputsOutputs;

            foreach (WizardPageViewModel subPage in SubPageItems)
            {
                StartupWizardPageViewModel deviceMenuLevelPageViewModel = subPage as StartupWizardPageViewModel;
                if (deviceMenuLevelPageViewModel != null)
                {
                    deviceMenuLevelPageViewModel.InitInputsOutputs(inputsOutputs);
                }
            }
        }

        /// <summary>
        /// Same walk again for the units proxy. AddSubPage relies on these three methods to bring a
        /// new page's own subtree up to date.
        /// </summary>
        public void InitParameterUnits(ParameterUnitsProxy parameterUnits)
        {
            ParameterUnits = parameterUnits;

            foreach (WizardPageViewModel subPage in SubPageItems)
            {
                StartupWizardPageViewModel deviceMenuLevelPageViewModel = subPage as StartupWizardPageViewModel;
                if (deviceMenuLevelPageViewModel != null)
                {
                    deviceMenuLevelPageViewModel.InitParameterUnits(parameterUnits);
                }
            }
        }
    }
}
