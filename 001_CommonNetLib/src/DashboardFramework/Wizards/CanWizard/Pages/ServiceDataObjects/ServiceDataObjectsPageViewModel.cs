/*
 * View model for the service-data-object wizard page. It shows two COB-ID parameters,
 * client-to-server (editable) and server-to-client (read-only), each through a lazily created
 * ParameterEditViewModel. In Minimized initialization it looks both parameters up by the index and
 * sub-index taken from AxisInfo.DcsCanOpenCommunication and binds each to its editor; the base
 * initialization runs only if both succeed. Show loads the current values into the editors, sets
 * them to a 16-bit unsigned type, and then shows the base page.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ServiceDataObjects
{
    using static CommonNetLib.Common.ResourceDictionaries;
    using CommonNetLib.CommunicationModel.Definitions;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.Themes;
    using System;
    using System.Windows;
    using CommonNetLib.Controls.TextBoxCtrl;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using System.Windows.Controls.Primitives;

    public class ServiceDataObjectsPageViewModel : CanWizardPageViewModel 
    {
        #region Constructors and Destructors

        public ServiceDataObjectsPageViewModel()
        {
            this.InitLabelDescription();
            this.InitControls();

            /* Set Online Help Topic ID for the current page */
            this.SetHelpId(bookID : 48, chapter : 6, section : 1, subsection : 0);
        }

        #endregion

        #region Declarations

        /// <summary>
        /// Editors are created on first access through their properties.
        /// </summary>
        private ParameterEditViewModel _cobIdClientToServerViewModel;
        private ParameterEditViewModel _cobIdServerToClientViewModel;
        /// <summary>
        /// Filled by SearchParameter in the Connect methods; these stay null until then, and the
        /// label properties depend on them.
        /// </summary>
        private ParameterEntryProxy _cobIdClientToServerParameterEntry;
        private ParameterEntryProxy _cobIdServerToClientParameterEntry;
        
        #endregion

        #region Properties

        /// <summary>
        /// Created on first read with this page as parent; the constructor's InitControls is the
        /// first reader, so the editor exists before Initialize.
        /// </summary>
        public ParameterEditViewModel CobIdClientToServerViewModel
        {
            get
            {
                return _cobIdClientToServerViewModel ?? (_cobIdClientToServerViewModel = this.CreateParameterEditViewModel());
            }
        }
        
        public ParameterEditViewModel CobIdServerToClientViewModel
        {
            get
            {
                return _cobIdServerToClientViewModel ?? (_cobIdServerToClientViewModel = this.CreateParameterEditViewModel());
            }
        }

        /// <summary>
        /// Empty until ConnectCobIdClientToServer has found the parameter entry; after that, the
        /// entry's own label.
        /// </summary>
        public string CobIdClientToServerLabel
        {
            get 
            {
                string label = string.Empty;
                
                if (_cobIdClientToServerParameterEntry != null)
                {
                    label = _cobIdClientToServerParameterEntry.Label;
                }
                
                return label;
            }
        }

        /// <summary>
        /// Empty until ConnectCobIdServerToClient has found the parameter entry; after that, the
        /// entry's own label.
        /// </summary>
        public string CobIdServerToClientLabel
        {
            get 
            {
                string label = string.Empty;
                
                if (_cobIdServerToClientParameterEntry != null)
                {
                    label = _cobIdServerToClientParameterEntry.Label;
                }
                
                return label;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Both COB-ID editors come from here, so both get this page as parent through
        /// InitParent(this, false).
        /// </summary>
        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            ParameterEditViewModel editViewModel = new ParameterEditViewModel();
            editViewModel.InitParent(this, false);
            
            return editViewModel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false without calling the base for any mode other than Minimized, and also when
        /// either COB-ID parameter cannot be connected.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool rc = false;
            if (mode == UiElementInitializeMode.Minimized)
            {
                rc = this.ConnectViewModelsWithParameters();
            }
            
            if (rc)
            {
                rc = base.Initialize(source, mode);
            }
            
            return rc;
        }

        /// <summary>
        /// Initializes ViewModels with parameters from EDD
        /// </summary>
        private bool ConnectViewModelsWithParameters()
        {
            // The non-short-circuit & runs both Connect methods even if the first fails, so the
            // second entry and its label are still filled. The result is true only when both
            // succeed.
            return (this.ConnectCobIdClientToServer()
                    & this.ConnectCobIdServerToClient());
        }

        private bool ConnectCobIdClientToServer()
        {
            bool rc = false;
            DcsCanOpenCommunication communicationInfo = this.AxisInfo.DcsCanOpenCommunication;

            // SearchParameter writes the entry straight into the field through out. InitModel is
            // tried only when the search reports success; otherwise the method returns false.
            if (this.SearchParameter(communicationInfo.CobIdClientToServer.Index, communicationInfo.CobIdClientToServer.SubIndex, out _cobIdClientToServerParameterEntry))
            {
                rc = this.CobIdClientToServerViewModel.InitModel(_cobIdClientToServerParameterEntry);
            }

            return rc;
        }

        private bool ConnectCobIdServerToClient()
        {
            bool rc = false;
            DcsCanOpenCommunication communicationInfo = this.AxisInfo.DcsCanOpenCommunication;

            if (this.SearchParameter(communicationInfo.CobIdServerToClient.Index, communicationInfo.CobIdServerToClient.SubIndex, out _cobIdServerToClientParameterEntry))
            {
                rc = this.CobIdServerToClientViewModel.InitModel(_cobIdServerToClientParameterEntry);
            }

            return rc;
        }

        /// <summary>
        /// Each editor loads its data only when IsValid. The second editor is attempted only after
        /// the first succeeded, and the base Show runs only if rc is still true. For example, an
        /// invalid client-to-server editor leaves rc false, skips the server-to-client editor and
        /// returns false.
        /// </summary>
        public override bool Show()
        {
            bool rc = false;
            if (this.CobIdClientToServerViewModel.IsValid)
            {
                rc = this.CobIdClientToServerViewModel.InitModelData();
                // The data type is set after InitModelData, and again on every Show.
                this.CobIdClientToServerViewModel.Type = DaltelixTextBox.EDataType.DT_UINT16;
            }

            if (rc && this.CobIdServerToClientViewModel.IsValid)
            {
                rc = this.CobIdServerToClientViewModel.InitModelData();
                this.CobIdServerToClientViewModel.Type = DaltelixTextBox.EDataType.DT_UINT16;
            }

            return (rc && base.Show());
         }

        #endregion

        #region Private methods

        /// <summary>
        /// Neither editor shows its own label or spinner, because the page supplies the labels
        /// through CobIdClientToServerLabel and CobIdServerToClientLabel; only the server-to-client
        /// editor is read-only.
        /// </summary>
        private void InitControls()
        {
            this.CobIdClientToServerViewModel.ShowLabel = false;
            this.CobIdClientToServerViewModel.IsReadOnly = false;
            this.CobIdClientToServerViewModel.IsSpinnerVisible = false;

            this.CobIdServerToClientViewModel.ShowLabel = false;
            this.CobIdServerToClientViewModel.IsReadOnly = true;
            this.CobIdServerToClientViewModel.IsSpinnerVisible = false;
        }

        private void InitLabelDescription()
        {
            this.Label = (string)ResourceDictionary[ResourceKeys.LabelServiceDataObjects];
            this.Description = (string)ResourceDictionary[ResourceKeys.DescriptionServiceDataObjectsPage];
        }

        #endregion
    }
}
