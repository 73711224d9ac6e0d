/*
 * Base view model for CAN wizard pages that edit PDO mappings: it holds the CAN configuration,
 * exposes its PDO configuration, and wires a tree of PDOs with mapped parameters to a side list of
 * mappable parameters. The tree view model is assigned by subclasses, and the side list comes from
 * an overridable factory that returns null here. Add, move-up and move-down commands combine
 * SelectedPdo, the tree's selected row and the list's selected object, and pass the edit on to the
 * PDO configuration. InitializeChildViewModels takes the configuration from a parent page, and
 * only with a PDO configuration does it set up the list.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages
{
    public class CanWizardPageViewModel : WizardPageViewModel
    {
        /// <summary>
        /// Raises a change notification so a view rebinds when a subclass replaces the tree.
        /// </summary>
        public PdosParametersTreeViewModel PdosParametersTreeViewModel
        {
            get
            {
                return _pdoParametersTreeViewModel; 
            }
            set
            {
                _pdoParametersTreeViewModel = value;
                OnPropertyChanged("PdosParametersTreeViewModel");
            }
        }
        
        public string Description
        {
            get
            {
                return _description; 
            }
            set
            {
                _description = value; 
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Read-only here; it is set once through InitCanConfiguration.
        /// </summary>
        public CanConfiguration CanConfiguration
        {
            get
            {
                return _canConfiguration;
            }
        }

        /// <summary>
        /// Null while no CAN configuration has been set, so callers' null checks skip the work.
        /// </summary>
        public PdoConfiguration PdoConfiguration
        {
            get
            {
                return _canConfiguration?.PdoConfiguration;
            }
        }

        public bool SideBarVisible
        {
            get
            {
                return _sideBarVisible;
            }
            set
            {
                _sideBarVisible = value;
                OnPropertyChanged("SideBarVisible");
            }
        }

        public bool CanDeleteParameter
        {
            get
            {
                return _canDeleteParameter;
            }
            set
            {
                _canDeleteParameter = value;
                OnPropertyChanged("CanDeleteParameter");
            }
        }

        /// <summary>
        /// The setter raises no change notification; the value is read by the command handlers and
        /// by CanAssignParameter.
        /// </summary>
        public Pdo SelectedPdo
        {
            get 
            { 
                return _selectedPdo; 
            }
            set 
            { 
                _selectedPdo = value; 
            }
        }

        /// <summary>
        /// Created lazily by the factory on first read. With the base factory returning null the
        /// getter keeps returning null and retries on every read, so subclasses override
        /// CreatePdosParameterListViewModel.
        /// </summary>
        public PdosParameterListViewModel PdosParameterListViewModel
        {
            get 
            {
                return _pdosParameterListViewModel ?? (_pdosParameterListViewModel = CreatePdosParameterListViewModel());
            }
            set 
            { 
                _pdosParameterListViewModel = value; 
                OnPropertyChanged("PdosParameterListViewModel"); 
            }
        }
        
        public string MappableObjectLabel
        {
            // A fixed string, not taken from the resource dictionary.
            get { return "Mappable Objects"; }
        }

        public ICommand ToggleSideBarVisibility
        {
            get { return _toggleSideBarVisibility ?? (_toggleSideBarVisibility = new MvvmFramework.Commands.DelegateCommand(OnToggleSideBarVisibility, () => true)); }
        }

        public ICommand ButtonAddObjectClickedCommand
        {
            // Add is enabled only when a tree row, a PDO and a mappable object are all selected;
            // both the tree and the list view model must exist before the command is queried.
            get { return _buttonAddObjectClickedCommand ?? (_buttonAddObjectClickedCommand = new MvvmFramework.Commands.DelegateCommand(OnAddObjectClicked, CanAddObject)); }
        }

        private bool CanAddObject()
        {
            return (PdosParametersTreeViewModel.SelectedRow != null && _selectedPdo != null && PdosParameterListViewModel.SelectedObject != null);
        }

        public ICommand ButtonDeleteObjectClickedCommand
        {
            // Always enabled; the work lives in OnDeleteObjectClicked, which does nothing in this
            // class.
            get { return _buttonDeleteObjectClickedCommand ?? (_buttonDeleteObjectClickedCommand = new MvvmFramework.Commands.DelegateCommand(OnDeleteObjectClicked, () => true)); }
        }

        public ICommand ButtonMoveUpClickedCommand
        {
            get { return _buttonMoveUpClickedCommand ?? (_buttonMoveUpClickedCommand = new MvvmFramework.Commands.DelegateCommand(OnMoveUpClicked, CanMoveUp)); }
        }

        public ICommand ButtonMoveDownClickedCommand
        {
            get { return _buttonMoveDownClickedCommand ?? (_buttonMoveDownClickedCommand = new MvvmFramework.Commands.DelegateCommand(OnMoveDownClicked, CanMoveDown)); }
        }

        /// <summary>
        /// Acts only when the selected tree row is a mapped parameter rather than a PDO row; the
        /// reordering itself is done by the PDO configuration.
        /// </summary>
        protected virtual void OnMoveUpClicked()
        {
            MappedParameterModel mappedParameterModel = PdosParametersTreeViewModel.SelectedRow as MappedParameterModel;
            if (SelectedPdo != null && mappedParameterModel != null)
            {
                PdoConfiguration.MoveParameterUp(SelectedPdo, mappedParameterModel.Parameter);
            }
        }

        /// <summary>
        /// The selected PDO decides whether the parameter can move; a PDO row or no selected PDO
        /// gives false.
        /// </summary>
        protected virtual bool CanMoveUp()
        {
            bool canMove = false;
            MappedParameterModel mappedParameterModel = PdosParametersTreeViewModel.SelectedRow as MappedParameterModel;
            if (SelectedPdo != null && mappedParameterModel != null)
            {
                canMove = SelectedPdo.IsPossibleMoveUp(mappedParameterModel.Parameter);
            }
            return canMove;
        }

        protected virtual void OnMoveDownClicked()
        {
            MappedParameterModel mappedParameterModel = PdosParametersTreeViewModel.SelectedRow as MappedParameterModel;
            if (SelectedPdo != null && mappedParameterModel != null)
            {
                PdoConfiguration.MoveParameterDown(SelectedPdo, mappedParameterModel.Parameter);
            }
        }

        /// <summary>
        /// Mirror of CanMoveUp, asking the selected PDO about a downward move.
        /// </summary>
        protected virtual bool CanMoveDown()
        {
            bool canMove = false;
            MappedParameterModel mappedParameterModel = PdosParametersTreeViewModel.SelectedRow as MappedParameterModel;
            if (SelectedPdo != null && mappedParameterModel != null)
            {
                canMove = SelectedPdo.IsPossibleMoveDown(mappedParameterModel.Parameter);
            }
            return canMove;
        }
        
        /// <summary>
        /// The flag is read back from the list after the toggle, so SideBarVisible reflects the
        /// list's actual state rather than just being inverted.
        /// </summary>
        private void OnToggleSideBarVisibility()
        {
            if (SideBarVisible) 
                PdosParameterListViewModel.Hide();
            else 
                PdosParameterListViewModel.Show();
            
            SideBarVisible = PdosParameterListViewModel.IsVisible;
        }

		/// <summary>
		/// Maps the list's selected parameter into the selected PDO; nothing happens when any of
		/// the three is missing.
		/// </summary>
		protected virtual void OnAddObjectClicked()
		{
            PdoMappableParameterViewModel pdoMappableParameterViewModel = PdosParameterListViewModel.SelectedObject;
            if (pdoMappableParameterViewModel != null && _selectedPdo != null && PdoConfiguration != null)
            {
                PdoConfiguration.AssignParameter(_selectedPdo, pdoMappableParameterViewModel.Parameter);
            }
		}

		/// <summary>
		/// Empty here; pages that support deleting override it.
		/// </summary>
		protected virtual void OnDeleteObjectClicked()
		{}

        /// <summary>
        /// The first non-null configuration wins and later calls are ignored; a null argument
        /// leaves the field unset, so a later call can still set it.
        /// </summary>
        public void InitCanConfiguration(CanConfiguration canConfiguration)
        {
            if (_canConfiguration == null)
            {
                _canConfiguration = canConfiguration;
            }
        }

        /// <summary>
        /// Works only when Parent is itself a CAN wizard page. The list gets the PDO configuration
        /// before Initialize, receives CanAssignParameter as its filter, and the change
        /// notification lets the view pick up the list. Without a PDO configuration the list is
        /// left untouched.
        /// </summary>
        protected virtual void InitializeChildViewModels(UiElementInitializeMode mode)
        {
            CanWizardPageViewModel canWizardPageViewModel = Parent as CanWizardPageViewModel;
            if (canWizardPageViewModel != null)
            {
                InitCanConfiguration(canWizardPageViewModel.CanConfiguration);
                if (PdoConfiguration != null)
                {
                    PdosParameterListViewModel.PdoConfiguration = PdoConfiguration;
                    PdosParameterListViewModel.Initialize(this, mode);
                    PdosParameterListViewModel.CanAssignParameter = CanAssignParameter;
                    OnPropertyChanged("PdosParameterListViewModel"); 
                }
            }
        }

        /// <summary>
        /// Factory for the side list; the null returned here leaves the page without one.
        /// </summary>
        protected virtual PdosParameterListViewModel CreatePdosParameterListViewModel()
        {
            return null;
        }

        /// <summary>
        /// Shows the side list only if it has already been created, then the page itself.
        /// </summary>
        public override bool Show()
        {
            if (_pdosParameterListViewModel != null)
                _pdosParameterListViewModel.Show();

            return base.Show();
        }

        /// <summary>
        /// Filter handed to the list: false without a selected PDO or a PDO configuration,
        /// otherwise the configuration decides.
        /// </summary>
        private bool CanAssignParameter(PdoMappableParameter parameter)
        {
            bool canAssign = false;
            if (PdoConfiguration != null && _selectedPdo != null)
            {
                canAssign = PdoConfiguration.CanAssignParameter(_selectedPdo, parameter);
            }
            return canAssign;
        }

        private string _description;
        private CanConfiguration _canConfiguration;
        /// <summary>
        /// Starts true, so the first toggle hides the side list.
        /// </summary>
        private bool _sideBarVisible = true;
        private Pdo _selectedPdo;
        private bool _canDeleteParameter = false;
        private PdosParameterListViewModel _pdosParameterListViewModel;
        private PdosParametersTreeViewModel _pdoParametersTreeViewModel;
        private ICommand _toggleSideBarVisibility;
        private ICommand _buttonAddObjectClickedCommand;
        private ICommand _buttonDeleteObjectClickedCommand;
        private ICommand _buttonMoveUpClickedCommand;
        private ICommand _buttonMoveDownClickedCommand;
    }
}
