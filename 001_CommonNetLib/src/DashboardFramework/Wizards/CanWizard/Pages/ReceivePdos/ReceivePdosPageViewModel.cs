/*
 * View model for the receive-PDO wizard page. It sets its label, description and help topic at
 * construction. In Minimized initialization it builds a ReceivePdosParametersTreeViewModel over
 * the parent's PDO configuration before the base initialization runs. The tree's
 * PdoParameterChanged and MappableParameterChanged events drive SelectedPdo and
 * CanDeleteParameter, which OnDeleteObjectClicked relies on to remove a mapped parameter from the
 * configuration. Show and Hide forward to the tree before the base page.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos
{
    using static CommonNetLib.Common.ResourceDictionaries;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.Mapping;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.MappableParameters;
    using CommonNetLib.Themes;
    using System.Windows;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Events;

    public class ReceivePdosPageViewModel : CanWizardPageViewModel 
    {
        #region Constructors and Destructors

        public ReceivePdosPageViewModel()
        {
            this.InitLabelDescription();

            /* Set Online Help Topic ID for the current page */
            this.SetHelpId(bookID : 48, chapter : 6, section : 2, subsection : 0);
        }

        #endregion

        #region Protected methods 

        /// <summary>
        /// Deletes only when the selected tree row is a mapped parameter rather than a PDO row, and
        /// both a selected PDO and a configuration exist; otherwise the click does nothing.
        /// </summary>
        protected override void OnDeleteObjectClicked()
        {
            MappedParameterModel mappedParameterModel = PdosParametersTreeViewModel.SelectedRow as MappedParameterModel;
            if ((mappedParameterModel != null) 
                && (SelectedPdo != null)
                && (PdoConfiguration != null))
            {
                PdoConfiguration.DeleteParameter(SelectedPdo, mappedParameterModel.Parameter);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Choosing a PDO row records it as the PDO that later deletions act on, and turns deletion
        /// off until a mappable parameter is chosen.
        /// </summary>
        private void OnPdoParameterChanged(object sender, PdoParameterEventArgs args)
        {
            SelectedPdo = args.Pdo;

            CanDeleteParameter = false;
        }

        /// <summary>
        /// A mappable-parameter change re-enables deletion; SelectedPdo keeps the value set by the
        /// last PDO change.
        /// </summary>
        private void OnMappableParameterChanged(object sender, MappableParameterEventArgs args)
        {
            CanDeleteParameter = true;
        }

        #endregion
        
        #region Public methods
        
        /// <summary>
        /// Child view models are built only in Minimized mode; in every mode the result is whatever
        /// the base initialization returns.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                /* Initialize child ViewModels (e.g. Mapping Tree Viewmodel).
                 * Needs to be done before "main" initialisation in order to
                 * ensure, that ViewModels are available, e.g. inside the implemented
                 * Dependent UiElement -> OnSourceParameterChanged().
                 */
                this.InitializeChildViewModels(mode);
            }
            
            return base.Initialize(source, mode);
        }

        private void InitLabelDescription()
        {
            this.Label = (string)ResourceDictionary[ResourceKeys.LabelReceivePdos];
            this.Description = (string)ResourceDictionary[ResourceKeys.DescriptionReceivePdosPage];
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Builds nothing unless the parent is a CanWizardPageViewModel and InitCanConfiguration
        /// leaves a PdoConfiguration. When it does, the base children come first, then the tree,
        /// which receives the configuration and this page's event handlers before its own
        /// Initialize runs.
        /// </summary>
        protected override void InitializeChildViewModels(UiElementInitializeMode mode)
        {

            var canWizardViewModel = this.Parent as CanWizardPageViewModel;
            if (canWizardViewModel != null)
            {
                this.InitCanConfiguration(canWizardViewModel.CanConfiguration);
                if (this.PdoConfiguration != null)
                {
                    base.InitializeChildViewModels(mode);
                    this.PdosParametersTreeViewModel = new ReceivePdosParametersTreeViewModel
                                                       {
                                                           PdoConfiguration = this.PdoConfiguration
                                                       };
                    this.PdosParametersTreeViewModel.PdoParameterChanged += this.OnPdoParameterChanged;
                    this.PdosParametersTreeViewModel.MappableParameterChanged += this.OnMappableParameterChanged;
                    this.PdosParametersTreeViewModel.Initialize(mode);
                }
             }
        }

        /// <summary>
        /// Uses PdosParametersTreeViewModel without a null check, so InitializeChildViewModels must
        /// have created the tree before the page is shown or hidden.
        /// </summary>
        public override bool Show()
        {
            this.PdosParametersTreeViewModel.Show();
            return base.Show();
        }

        public override bool Hide()
        {
            this.PdosParametersTreeViewModel.Hide();
            return base.Hide();
        }

        /// <summary>
        /// Override that makes this page's parameter list the receive-PDO variant.
        /// </summary>
        protected override PdosParameterListViewModel CreatePdosParameterListViewModel()
        {
            return new ReceivePdosParameterListViewModel();
        }

        #endregion
    }
}
