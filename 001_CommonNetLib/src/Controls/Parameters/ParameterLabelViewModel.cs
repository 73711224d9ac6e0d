/*
 * Shows a parameter as display-only text. InitModelData copies the label, derives a display format
 * from the model's default value format, decimal places, size, data type and access type, then
 * loads the read-only state and the string, integer and double values. LabelAlignment is a
 * bindable setting that notifies on every assignment.
 */
using System.Windows;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.Controls.TextBoxCtrl;

namespace CommonNetLib.Controls.Parameters
{
    #region Klasse ParameterLabelViewModel
    public class ParameterLabelViewModel : ParameterViewModelBase
    {
        #region Felder und Properties
        private TextAlignment _labelAlignment;
        public TextAlignment LabelAlignment
        {
            get { return _labelAlignment; }
            set
            {
                _labelAlignment = value;
                OnPropertyChanged("LabelAlignment");
            }
        }
        #endregion

        #region Methoden
        public override bool InitModelData()
        {
            bool success = false;
            // Without an assigned model, nothing is touched and false is returned.
            if (ParameterModel != null)
            {
                // ReSharper disable once LocalizableElement
                Label = ParameterModel.Label;
                Format = ConvertFormat(ParameterModel.DefaultValueFormat, ParameterModel.DecimalPlaces, ParameterModel.SizeInBytes, ParameterModel.DataType, ParameterModel.AccessType);
                DecimalPlaces = ParameterModel.DecimalPlaces;
                InitReadOnly();
                InitStringValues();
                InitIntValues();
                InitDoubleValues();


                success = true;
            }

            return success;
        }
        #endregion
    }
    #endregion
}
