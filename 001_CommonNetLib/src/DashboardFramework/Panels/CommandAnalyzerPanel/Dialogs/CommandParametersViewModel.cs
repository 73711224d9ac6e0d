/*
 * Runs a dialog for editing a command's parameters before it is executed. The given command is
 * wrapped in a parameter list that is built lazily, and the validity of each editable row sets
 * whether Execute is enabled. Decimal and hexadecimal buttons reformat every row. Cancel and
 * Execute only set DialogResult to false or true. GetCommandViewModel returns the command as
 * rebuilt by the parameter list, and Release passes the release on to that list.
 */
#region << Usings >>

using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Controls;
using CommonNetLib.MvvmFramework.Commands;

#endregion

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs
{
    public class CommandParametersViewModel : CommandParametersWindowViewModel //base class
    {
        #region << private Data >>

        /// <summary>
        /// Stays null until Cancel or Execute is pressed.
        /// </summary>
        private bool? _dialogResult;

        private ICommand _buttonCancelClickedCommand;
        private ICommand _buttonExecuteClickedCommand;
        private ICommand _decimalFormatClickedCommand;
        private ICommand _hexadecimalFormatClickedCommand;

        /// <summary>
        /// Two flags for the format choice: index 0 is decimal and index 1 is hexadecimal.
        /// </summary>
        private ObservableCollection<bool> _valueFormatList;

        private readonly AnalyzerCommandViewModel _commandViewModel;

        private ParameterListViewModel _parameterListViewModel;

        private ValueFormat _valueFormat;
        /// <summary>
        /// Starts enabled, before any row has reported a validity change.
        /// </summary>
        private bool _isEnabledButtonExecute = true;

        #endregion

        #region << Construction and Destruction >>

        public CommandParametersViewModel(AnalyzerCommandViewModel commandViewModel, ValueFormat valueFormat)
            : base("CommandParametersViewModel")
        {
            _commandViewModel = commandViewModel;
            _valueFormat = valueFormat;
            // Must run after _valueFormat is set, because InitList reads ValueFormat to pick which
            // flag is true.
            InitList();
            SetHelpId(32,14,0,0);
        }

        /// <summary>
        /// Builds the list only once. For example, Hex gives { false, true }. The format setter
        /// does not update this list later.
        /// </summary>
        private void InitList()
        {
            if (_valueFormatList == null)
            {
                if (ValueFormat == ValueFormat.Dec)
                {
                    _valueFormatList = new ObservableCollection<bool> { true, false };
                }
                else
                {
                    _valueFormatList = new ObservableCollection<bool> { false, true };
                }
            }
        }

        #endregion

        #region << Properties >>

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// On first access the list is built, and only rows that have an edit view model are
        /// subscribed; rows without an editor never affect Execute.
        /// </summary>
        public ParameterListViewModel ParameterListViewModel
        {
            get
            {
                if (_parameterListViewModel == null)
                {
                    _parameterListViewModel = new ParameterListViewModel(_commandViewModel, ValueFormat);

                    foreach (ParameterRowViewModel rowViewModel in _parameterListViewModel.RowViewModelsList)
                    {
                        if (rowViewModel.ParameterEditViewModel != null)
                        {
                            rowViewModel.ParameterEditViewModel.IsValidChanged += OnIsValidChanged;
                        }
                    }
                }

                return _parameterListViewModel;
            }
        }

        /// <summary>
        /// Rechecks every row on each change, and any single invalid row disables Execute. The
        /// field is non-null here, because handlers are attached only after the list exists.
        /// </summary>
        private void OnIsValidChanged(object sender, EventArgs eventArgs)
        {
            var isAllValid = true;
            foreach (var rowViewModel in _parameterListViewModel.RowViewModelsList)
            {
                if (rowViewModel.ParameterEditViewModel != null)
                {
                    if (rowViewModel.ParameterEditViewModel.IsValid == false)
                    {
                        isAllValid = false;
                        break;
                    }
                }
            }
            IsEnabledButtonExecute = isAllValid;
        }

        /// <summary>
        /// Falls back to a fixed text when no command was given.
        /// </summary>
        public string CommandLabel
        {
            get
            {
                var defaultLabel = "Command name unknown";
                if (_commandViewModel != null)
                {
                    return _commandViewModel.Name;
                }
                return defaultLabel;
            }
        }


        public ObservableCollection<bool> ValueFormatList
        {
            get { return _valueFormatList; }
            set
            {
                _valueFormatList = value;
                OnPropertyChanged("ValueFormatList");
            }
        }

        public bool IsEnabledButtonExecute
        {
            get { return _isEnabledButtonExecute; }
            set
            {
                _isEnabledButtonExecute = value;
                OnPropertyChanged("IsEnabledButtonExecute");
            }
        }

        /// <summary>
        /// No equality check and no PropertyChanged. Each set reformats all rows, and creates the
        /// list if it does not exist yet.
        /// </summary>
        public ValueFormat ValueFormat
        {
            get { return _valueFormat; }
            set
            {
                _valueFormat = value;
                ParameterListViewModel.UpdateFormat(_valueFormat);
            }
        }

        #endregion

        #region << Command Handling >>

        public ICommand DecimalFormatClickedCommand
        {
            get
            {
                return _decimalFormatClickedCommand ?? (_decimalFormatClickedCommand = new DelegateCommand(OnDecimalFormatClicked, () => true));
            }
        }

        public ICommand HexadecimalFormatClickedCommand
        {
            get
            {
                return _hexadecimalFormatClickedCommand ?? (_hexadecimalFormatClickedCommand = new DelegateCommand(OnHexadecimalFormatClicked, () => true));
            }
        }

        public ICommand ButtonClickedCancel
        {
            get
            {
                return _buttonCancelClickedCommand ?? (_buttonCancelClickedCommand = new DelegateCommand(OnButtonCancelClicked, () => true));
            }
        }

        public ICommand ButtonClickedExecute
        {
            get
            {
                return _buttonExecuteClickedCommand ?? (_buttonExecuteClickedCommand = new DelegateCommand(OnButtonExecuteClicked, () => true));
            }
        }

        #endregion

        #region << Methods >>

        /// <summary>
        /// The property getter builds the list on demand, so this returns the list's rebuilt
        /// command.
        /// </summary>
        public AnalyzerCommandViewModel GetCommandViewModel()
        {
            AnalyzerCommandViewModel viewModel = null;

            if (ParameterListViewModel != null)
            {
                viewModel = ParameterListViewModel.GetCommandViewModel();
            }

            return viewModel;
        }

        /// <summary>
        /// Calling this before the list was ever read first builds the list and then releases it.
        /// </summary>
        public void Release()
        {
            if (ParameterListViewModel != null)
            {
                ParameterListViewModel.Release();
            }
        }

        #endregion

        #region << Event Handling >>

        private void OnDecimalFormatClicked()
        {
            ValueFormat = ValueFormat.Dec;
        }

        private void OnHexadecimalFormatClicked()
        {
            ValueFormat = ValueFormat.Hex;
        }

        private void OnButtonCancelClicked()
        {
            DialogResult = false;
        }

        /// <summary>
        /// Its can-execute predicate is always true; the only gate shown is IsEnabledButtonExecute.
        /// </summary>
        private void OnButtonExecuteClicked()
        {
            DialogResult = true;
        }

        #endregion
    }
}
