/*
 * Presents one command parameter as a grid row. The constructor wraps the parameter in a
 * CommandParameterEntry and then builds exactly one editor model: a combo for boolean parameters
 * or a text edit for all others, so the other property stays null. The edit model's display format
 * follows UpdateValueFormat, which the list view model calls for every row when the format
 * changes.
 */
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Controls
{
    public class ParameterRowViewModel : UiElementViewModel
    {
        private ParameterComboViewModel _parameterComboViewModel;
        private ParameterEditViewModel _parameterEditViewModel;

		public ParameterRowViewModel(AnalyzerParameterViewModel parameterViewModel, 
            ValueFormat valueFormat)
            : base("ParameterRowViewModel")
		{
		    this.CommandParameter = new CommandParameterEntry(parameterViewModel, valueFormat);
            this.InitModel();
		}

        /// <summary>
        /// Both initializers are guarded by a null check, so calling either again does nothing.
        /// </summary>
        private void InitModel()
        {
            if (this.CommandParameter.IsBoolean)
            {
                this.InitComboViewModel();
            }
            else
            {
                this.InitEditViewModel();
            }
        }
        private void InitComboViewModel()
        {
            if (this._parameterComboViewModel == null)
            {
                this._parameterComboViewModel = new ParameterComboViewModel();
                this._parameterComboViewModel.ShowLabel = false;
                this._parameterComboViewModel.HorizontalContentAlignment =
                    System.Windows.HorizontalAlignment.Right;
            
                this._parameterComboViewModel.StringValueIndex = -1;
                this._parameterComboViewModel.InitModel(CommandParameter);
                this._parameterComboViewModel.InitModelData();
            }
        }

        private void InitEditViewModel()
        {
            if (this._parameterEditViewModel == null)
            {
                this._parameterEditViewModel = new ParameterEditViewModel();
                this._parameterEditViewModel.ShowLabel = false;
                this._parameterEditViewModel.IsSpinnerVisible = false;
                this._parameterEditViewModel.IsWritable = true;

                // This call runs after the edit model is assigned because UpdateValueFormat sets
                // the text box format only when ParameterEditViewModel is non-null; here it
                // re-applies the entry's own default format. The format and the array default are
                // set before InitModel so the model is initialized from the prepared entry.
                this.UpdateValueFormat(this.CommandParameter.DefaultValueFormat);
                this.InitDefaultArrayValue();
                this._parameterEditViewModel.InitModel(this.CommandParameter);
                this._parameterEditViewModel.InitModelData();
            }
        }

        /// <summary>
        /// Array parameters start with the value 0 stored as a long. Other data types keep the
        /// value the entry was built with.
        /// </summary>
        private void InitDefaultArrayValue()
        {
            if (this.CommandParameter != null &&
              this.CommandParameter.DataType == CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType.Array)
            {
                // This sets the default 0 value to the array parameter
                long value = 0;
                this.CommandParameter.SetValue<long>(value);
            }
        }

        /// <summary>
        /// Only edit-based rows release anything; a boolean row has no edit model, so this does
        /// nothing.
        /// </summary>
        public void ReleaseModel()
        {
            if (this.ParameterEditViewModel != null)
            {
                this.ParameterEditViewModel.ReleaseModel(this.CommandParameter);
            }
        }

        public ParameterComboViewModel ParameterComboViewModel
        {
            get { return this._parameterComboViewModel; }
        }
        public ParameterEditViewModel ParameterEditViewModel
        {
            get { return this._parameterEditViewModel; }
        }

        /// <summary>
        /// Assigning a new entry does not rebuild the combo or edit model, which were initialized
        /// from the entry given in the constructor.
        /// </summary>
        public CommandParameterEntry CommandParameter { get; set; }

        /// <summary>
        /// Returns an empty string when no entry is set.
        /// </summary>
        public string DataType
        {
            get
            {
                string dataType = string.Empty;
                if (this.CommandParameter != null)
                {
                    dataType = this.CommandParameter.DataTypeLabel;
                }
                return dataType;
            }
        }

        public string ParameterName
        {
            get
            {
                string name = string.Empty;
                if (this.CommandParameter != null)
                {
                    name = this.CommandParameter.Label;
                }
                return name;
            }
        }
        public bool IsBooleanValue
        {
            get { return this.CommandParameter.IsBoolean; }
        }

        /// <summary>
        /// Every row stores the format on its entry, but only edit rows change their text box: Hex
        /// gives DF_HEX and any other format gives DF_INT. Boolean rows have only a combo model, so
        /// their display stays as it was.
        /// </summary>
        public void UpdateValueFormat(ValueFormat valueFormat)
        {
            if (this.CommandParameter != null)
            {
                this.CommandParameter.DefaultValueFormat = valueFormat;
                if (this.ParameterEditViewModel != null) //some may be combo formats
                {
                    if (valueFormat == ValueFormat.Hex)
                    {
                        this.ParameterEditViewModel.Format = 
                            DaltelixTextBox.EDataFormat.DF_HEX;
                    }
                    else
                    {
                        this.ParameterEditViewModel.Format =
                            DaltelixTextBox.EDataFormat.DF_INT;
                    }
                }
            }
        }
    }
}
