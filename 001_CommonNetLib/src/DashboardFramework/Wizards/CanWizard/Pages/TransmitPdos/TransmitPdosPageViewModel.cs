/*
 * Transmit PDO page: the constructor sets the label, description and help id, and Initialize in
 * Minimized mode builds the child view models before the base initializes. Child setup first lets
 * the base class prepare the mappable-parameter list from the transmit factory, then creates a
 * transmit tree bound to the same PDO configuration. Tree events keep SelectedPdo and
 * CanDeleteParameter current. Delete removes the selected mapped parameter from the selected PDO.
 */
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Events;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos.Mapping;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos
{
    public class TransmitPdosPageViewModel : CanWizardPageViewModel
    {
        #region ...Constructors...
        public TransmitPdosPageViewModel()
            : base()
		{
            InitLabelDescription();

            SetHelpId(0x30, 0x06, 0x03, 0x00);
        }
        #endregion

        /// <summary>
        /// Deletes only when the selected tree row is a mapped parameter and both a PDO and a PDO
        /// configuration exist.
        /// </summary>
        protected override void OnDeleteObjectClicked()
		{
            var mappedParameterModel = PdosParametersTreeViewModel.SelectedRow as MappedParameterModel;
            if (mappedParameterModel != null && SelectedPdo != null && PdoConfiguration != null)
            {
                PdoConfiguration.DeleteParameter(SelectedPdo, mappedParameterModel.Parameter);
            }
		}

        /// <summary>
        /// Selecting a PDO row records it as the target PDO and disables delete; selecting a
        /// mappable parameter row enables delete.
        /// </summary>
        private void OnPdoParameterChanged(object sender, PdoParameterEventArgs args)
        {
            SelectedPdo = args.Pdo;
            CanDeleteParameter = false;
        }

        private void OnMappableParameterChanged(object sender, MappableParameterEventArgs args)
        {
            CanDeleteParameter = true;
        }

        #region ...Methods... (overrides)
        /// <summary>
        /// Children are built before base initialization, and only in Minimized mode.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
                InitializeChildViewModels(mode);

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// The base list setup runs before the tree is created. The handlers are attached before
        /// the tree's Initialize, so events raised while it initializes already reach them. Each
        /// call creates a new tree.
        /// </summary>
        protected override void InitializeChildViewModels(UiElementInitializeMode mode)
        {           
            CanWizardPageViewModel canWizardPageViewModel = this.Parent as CanWizardPageViewModel;
            if (canWizardPageViewModel != null)
            {
                InitCanConfiguration(canWizardPageViewModel.CanConfiguration);
                if (PdoConfiguration != null)
                {
                    base.InitializeChildViewModels(mode);
                    PdosParametersTreeViewModel = new Mapping.TransmitPdosParametersTreeViewModel { PdoConfiguration = this.PdoConfiguration };
                    PdosParametersTreeViewModel.PdoParameterChanged += OnPdoParameterChanged;
                    PdosParametersTreeViewModel.MappableParameterChanged += OnMappableParameterChanged;
                    PdosParametersTreeViewModel.Initialize(mode);
                }
            }
        }

        /// <summary>
        /// The tree is created only when a PDO configuration was found during initialization, so it
        /// must exist by the time Show or Hide runs.
        /// </summary>
        public override bool Show()
        {
            PdosParametersTreeViewModel.Show();

            return base.Show();
        }

        public override bool Hide()
        {
            PdosParametersTreeViewModel.Hide();

            return base.Hide();
        }
        #endregion
        #region ...Methods... (privates)

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionary[ResourceKeys.LabelTransmitPdos];
            Description = (string)ResourceDictionary[ResourceKeys.DescriptionTransmitPdosPage];
        }
        
        /// <summary>
        /// Supplies the transmit-specific mappable-parameter list that the base class creates
        /// lazily.
        /// </summary>
        protected override PdosParameterListViewModel CreatePdosParameterListViewModel()
        {
            return new MappableParameters.TransmitPdosParameterListViewModel();
        }
        #endregion
    }
}
