/*
 * Shows a list of mappable-parameter view models with a text filter and a selection command that
 * looks up help for the picked parameter. Initialize succeeds only in Minimized mode and only when
 * InitializeObjectList, which a subclass must override, returns true; base.Initialize runs after
 * that. FilterViewModel is built once, on first read, from whatever ListOfObjects holds at that
 * moment, so the list should be filled before the filter is first read. PdoConfiguration and
 * CanAssignParameter are plain settable properties that nothing in this class reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Controls.FilterCtrl;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Models;
using CommonNetLib.Common;
using CommonNetLib.Themes;


namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters
{
    /// <summary>
    /// Base list of parameters that can be mapped, with selection help lookup and a text filter.
    /// Subclasses fill the list in InitializeObjectList.
    /// </summary>
    public class PdosParameterListViewModel : UiElementViewModel
    {
        /// <summary>
        /// Starts collapsed; the setter raises a change notification so a bound details panel can
        /// follow it.
        /// </summary>
        private bool _isDetailsExpanded = false;

        /// <summary>
        /// Replacing this list through ListOfObjects does not rebuild an already created
        /// FilterViewModel, because the filter is only built once.
        /// </summary>
        private List<PdoMappableParameterViewModel> _listOfObjects;
        private PdoMappableParameterViewModel _selectedObject;

        private ICommand _selectionChangedCommand;

        private FilterViewModel _filterViewModel;

        #region Properties

        /// <summary>
        /// Get the Pdo Configuration, e.g. all Pdos and the Mappable Parameters
        /// </summary>
        public PdoConfiguration PdoConfiguration { get; set; }

        public ICommand SelectionChangedCommand
        {
            get
            {
                // Created on first read and cached; its can-execute lambda always returns true, so
                // every selection change reaches OnSelectionChanged.
                return _selectionChangedCommand ?? (_selectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSelectionChanged, (e) => { return true; }));
            }
        }

        /// <summary>
        /// Get the Liste of PdoMappableParameter
        /// </summary>
        public List<PdoMappableParameterViewModel> ListOfObjects
        {
            get
            {
                return _listOfObjects;
            }
            set
            {
                _listOfObjects = value;
                OnPropertyChanged("ListOfObjects");
            }
        }

        /// <summary>
        /// Setting this property does not update the help id; that happens only through
        /// SelectionChangedCommand.
        /// </summary>
        public PdoMappableParameterViewModel SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                _selectedObject = value;

                OnPropertyChanged("SelectedObject");
            }
        }

        /// <summary>
        /// Get or set the method which is called to check if a by the user selected parameter can be assigned
        /// to a specific PDO.
        /// </summary>
        public Func<PdoMappableParameter, bool> CanAssignParameter { get; set; }


        /// <summary>
        /// Get or set the expanded mode of the PdoParameterDetails
        /// </summary>
        public bool IsDetailsExpanded
        {
            get { return _isDetailsExpanded; }
            set
            {
                _isDetailsExpanded = value;
                OnPropertyChanged("IsDetailsExpanded");
            }
        }

        public FilterViewModel FilterViewModel
        {
            get
            {
                // Cached after the first read, so later changes to ListOfObjects are not passed to
                // the filter by this class.
                return _filterViewModel ?? (_filterViewModel = CreateFilterViewModel());
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Create an Instance of a PdoParameterListViewModel.
        /// </summary>
        public PdosParameterListViewModel() : base("PdosParameterListViewModel")
        {

        }

        #endregion

        #region Methods

        private void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Only the first added item is used; an event that only removes items leaves the help
            // id unchanged.
            if (e.AddedItems.Count > 0)
            {
                // Items of any other type give null here and are ignored.
                PdoMappableParameterViewModel mappableParameterViewModel = e.AddedItems[0] as PdoMappableParameterViewModel;
                if (mappableParameterViewModel != null)
                {
                    PdoMappableParameter mappableParameter = mappableParameterViewModel.Parameter;
                    if (mappableParameter != null)
                    {
                        // Help is selected by the parameter's index and subindex, the same pair
                        // shown in the row's Index text.
                        SetObjectHelpId(mappableParameter.Index, mappableParameter.SubIndex);
                    }
                }
            }
        }

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool successful = false;

            // Any other mode leaves successful false, so the list is not filled, base.Initialize
            // is skipped and false is returned.
            if (mode == UiElementInitializeMode.Minimized)
            {
                successful = InitializeObjectList();
            }

            if (successful)
            {
                // Base initialization runs only after the list was filled successfully.
                successful = base.Initialize(source, mode);
            }

            return successful;
        }

        /// <summary>
        /// Returning false makes Initialize fail, so a subclass overrides this to fill
        /// ListOfObjects and return true.
        /// </summary>
        protected virtual bool InitializeObjectList()
        {
            return false;
        }

        protected virtual FilterViewModel CreateFilterViewModel()
        {
            FilterViewModel filterViewModel = new FilterViewModel()
            {
                WatermarkText = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelMappableParameterFilterWatermark]
            };
            // Uses ListOfObjects as it is now, which is still null if the filter is read before
            // InitializeObjectList has set it.
            filterViewModel.InitModelItems(ListOfObjects);

            return filterViewModel;
        }

        #endregion
    } 
}
