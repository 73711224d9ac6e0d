/*
 * Holds the rows of a command's parameter dialog and writes the edited values back to the command.
 * The constructor builds one ParameterRowViewModel per editable input parameter, all using the
 * given value format. UpdateFormat later pushes a new format to every row. GetCommandViewModel
 * copies each row's model value into the input parameter with the matching name, and Release lets
 * each row free its edit model.
 */
using System.Collections.Generic;
using System.Windows;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Controls
{
    public class ParameterListViewModel : UiElementViewModel
    {
        private List<ParameterRowViewModel> _rowViewModelList;
        
        public ParameterListViewModel(AnalyzerCommandViewModel commandViewModel, ValueFormat valueFormat)
            : base("ParameterListViewModel")
        {
            this.CommandViewModel = commandViewModel;
            this.InitParameterRowView(valueFormat);
        }

        public AnalyzerCommandViewModel CommandViewModel { get; set; }

        /// <summary>
        /// The list is created on first read, so the getter does not return null unless a setter
        /// assigns null. The setter raises a change notification only for a different list
        /// reference; adding to the list raises none.
        /// </summary>
        public List<ParameterRowViewModel> RowViewModelsList
        {
            get 
            {
                if (this._rowViewModelList == null)
                {
                    this._rowViewModelList = new List<ParameterRowViewModel>();
                }
                return this._rowViewModelList;
            }
            set 
            {
                if (this._rowViewModelList != value)
                {
                    this._rowViewModelList = value;
                    this.OnPropertyChanged("RowViewModelsList");
                }
            }
        }

        /// <summary>
        /// Each call appends rows without clearing, so a second call adds duplicates. Non-editable
        /// parameters get no row, so GetCommandViewModel leaves their values unchanged.
        /// </summary>
        public void InitParameterRowView(ValueFormat valueFormat)
        {
            if (this.CommandViewModel != null)
            {
                foreach (AnalyzerParameterViewModel parameter in CommandViewModel.InputParameters)
                {
                    if( parameter.IsEditable)
                    {
                        ParameterRowViewModel rowViewModel = new ParameterRowViewModel(parameter, valueFormat);
                        this.RowViewModelsList.Add(rowViewModel);
                    }
                }
            }
        }

        public void UpdateFormat(ValueFormat valueFormat)
        {
            foreach (ParameterRowViewModel parameterRow in this.RowViewModelsList)
            {
                parameterRow.UpdateValueFormat(valueFormat);
            }
        }

        /// <summary>
        /// Compares each row's entry Label with every input parameter Name. Every parameter with
        /// that name receives the value, and a row with no match changes nothing. The same
        /// CommandViewModel instance is updated in place and returned.
        /// </summary>
        public AnalyzerCommandViewModel GetCommandViewModel()
        {
            foreach (ParameterRowViewModel parameterRow in this.RowViewModelsList)
            {
                var entry = parameterRow.CommandParameter;

                //Get parameter from the command parameter list view model and stuff
                //it with the value from the entry.
                foreach (AnalyzerParameterViewModel parameter in 
                        this.CommandViewModel.InputParameters)
                {
                    if (parameter.Name == entry.Label)
                    {
                        parameter.Value = entry.ModelValue;
                    }
                }
            }
            return this.CommandViewModel;
        }
        public void Release()
        {
            foreach (var paraDaltelixTextBox in this.RowViewModelsList)
            {
                paraDaltelixTextBox.ReleaseModel();
            }
        }
    }
}
