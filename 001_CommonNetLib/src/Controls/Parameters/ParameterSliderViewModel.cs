/*
 * Maps a parameter's value onto a slider scale of 0 to 1000 per mille and back. Integer and hex
 * values are placed linearly between their minimum and maximum, doubles likewise, and text values
 * by their index in StringValueRange. Setting PermilleValue converts the position back into the
 * typed value, and CalculatePermilleValue does the reverse after construction, model load, model
 * change, focus loss, Return and ResetValue. Model writes happen when a drag completes, on slider
 * changes outside a drag, on focus loss or Return while Valid, and on ResetValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.Controls.Parameters.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.MvvmFramework.Commands;
// ReSharper disable RedundantExplicitArrayCreation
// ReSharper disable LocalizableElement
// ReSharper disable UseObjectOrCollectionInitializer


namespace CommonNetLib.Controls.Parameters
{
    #region Klasse ParameterSliderViewModel
    public class ParameterSliderViewModel : ParameterViewModelBase
    {
        #region Felder und Properties
        private double _permilleValue;
        /// <summary>
        /// True between DragStarted and DragCompleted, so the intermediate slider steps of a drag
        /// are not written to the model.
        /// </summary>
        private bool _draggingStarted;
        private ICommand _lostFocusCommand;
        private ICommand _keyUpCommand;
        private ICommand _sliderValueChangedCommand;
        private ICommand _sliderDragStartedCommand;
        private ICommand _sliderDragCompletedCommand;
        private bool _valid = true;

        #region Commands
        public bool Valid
        {
            get { return _valid; }

            set
            {
                if (value != _valid)
                {
                    _valid = value;
                    OnPropertyChanged("Valid");
                }
            }
        }

        public double PermilleValue
        {
            get { return _permilleValue; }
            set
            {
                // The equality check stops repeated recalculation when CalculatePermilleValue
                // returns the position already held.
                if (!_permilleValue.Equals(value))
                {
                    _permilleValue = value;

                    // Each accepted position is converted back into IntValue, DoubleValue or
                    // StringValue, clamped and, for integers, truncated.
                    CalculateValues(_permilleValue);

                    OnPropertyChanged("PermilleValue");
                }
            }
        }


        public ICommand LostFocusCommand => _lostFocusCommand ?? (_lostFocusCommand = new DelegateCommand(OnLostFocus, () => true));
        public ICommand KeyUpCommand => _keyUpCommand ?? (_keyUpCommand = new DelegateCommand<KeyEventArgs>(OnKeyUp, e => true));
        public ICommand SliderValueChangedCommand => _sliderValueChangedCommand ?? (_sliderValueChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderValueChanged, e => true));
        public ICommand SliderDragStartedCommand => _sliderDragStartedCommand ?? (_sliderDragStartedCommand = new DelegateCommand<System.Windows.Controls.Primitives.DragStartedEventArgs>(OnSliderDragStarted, e => true));
        public ICommand SliderDragCompletedCommand => _sliderDragCompletedCommand ?? (_sliderDragCompletedCommand = new DelegateCommand<System.Windows.Controls.Primitives.DragCompletedEventArgs>(OnSliderDragCompleted, e => true));
        #endregion
        #endregion

        #region Konstruktor
        public ParameterSliderViewModel()
        {
            // Computed from whatever format and values exist at construction. InitModelData
            // recomputes it once a model is loaded.
            PermilleValue = CalculatePermilleValue();
        }

        public ParameterSliderViewModel(DaltelixTextBox.EDataFormat format)
        {
            Format = format;
            PermilleValue = CalculatePermilleValue();
        }

        public ParameterSliderViewModel(Classes.EParameterControlFormat format)
        {
            Format = ConvertFormat(format);
            PermilleValue = CalculatePermilleValue();
        }
        #endregion



        #region Methoden
        public override bool InitModelData()
        {
            bool success = false;
            if (ParameterModel != null)
            {
                Label = ParameterModel.Label;
                Format = ConvertFormat(ParameterModel.DefaultValueFormat, ParameterModel.DecimalPlaces, ParameterModel.SizeInBytes, ParameterModel.DataType, ParameterModel.AccessType);
                DecimalPlaces = ParameterModel.DecimalPlaces;
                InitReadOnly();
                InitStringValues();
                InitIntValues();
                InitDoubleValues();

                PermilleValue = CalculatePermilleValue();

                success = true;
            }

            return success;
        }

        private double CalculatePermilleValue()
        {
            double permilleValue = 0;

            // Example: with min 0, max 200 and value 50, the result is 1000 * 50 / 200 = 250. An
            // empty or inverted range leaves 0 and avoids a division by zero.
            if ((Format == DaltelixTextBox.EDataFormat.DF_INT) || (Format == DaltelixTextBox.EDataFormat.DF_HEX))
            {
                if (IntValueMax > IntValueMin)
                {
                    // Both operands are converted to double before subtracting, so the arithmetic
                    // runs in floating point.
                    permilleValue = 1000.0 * ((double)IntValue - IntValueMin) / ((double)IntValueMax - IntValueMin);
                }
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                if (DoubleValueMax > DoubleValueMin)
                {
                    double range = DoubleValueMax - DoubleValueMin;
                    permilleValue = 1000 * (DoubleValue - DoubleValueMin) / range;
                }
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
                // Example: with 4 strings and the current one at index 2, the result is 1000 * 2 /
                // 4 = 500. The last entry maps to 750, not 1000, and an unmatched string maps to
                // 0.
                int count = StringValueRange.Count;
                int selectedIndex = StringValueRange.ToList().FindIndex(x => x.StringValue == StringValue);
                if ((count > 0) && (selectedIndex != -1))
                {
                    permilleValue = 1000.0 * (double)selectedIndex / count;
                }
            }

            return permilleValue;
        }

        private void CalculateValues(double permilleValue)
        {
            // Clamped to 0..1000, so out-of-range slider input cannot push the value past its
            // limits.
            permilleValue = LimitPermilleValue(permilleValue);

            if ((Format == DaltelixTextBox.EDataFormat.DF_INT) || (Format == DaltelixTextBox.EDataFormat.DF_HEX))
            {
                // Example: with min 0, max 200 and per mille 250, the result is 0 + (long)(0.2 *
                // 250) = 50. The cast truncates toward zero.
                double valueMin = IntValueMin / 1000.0;
                double valueMax = IntValueMax / 1000.0;

                IntValue = IntValueMin + (long)((valueMax - valueMin) * permilleValue);
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                double valueMin = DoubleValueMin / 1000.0;
                double valueMax = DoubleValueMax / 1000.0;

                // Same linear mapping as for integers, but without truncation.
                DoubleValue = DoubleValueMin + (valueMax - valueMin) * permilleValue;
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
                int count = StringValueRange.Count;
                if (count > 0)
                {
                    // calculate index
                    int index = Math.Min((int)((count * permilleValue) / 1000), count - 1);

                    if ((index >= 0) && (index < count))
                    {
                        StringValue = StringValueRange[index].StringValue;
                    }
                    else
                    {
                        StringValue = string.Empty;
                    }
                }
                else
                {
                    // Without any strings, the text value is cleared.
                    StringValue = string.Empty;
                }
            }
        }

        private double LimitPermilleValue(double permilleValue)
        {
            // Values inside 0..1000 pass through unchanged.
            double limited = permilleValue;
             if (permilleValue < 0)
            {
                limited = 0;
            }
            else if (permilleValue > 1000)
            {
                limited = 1000;
            }
            return limited;
        }

        public void ResetValue()
        {
            // Numeric formats reset to 0, while text formats keep their current string.
            if ((Format == DaltelixTextBox.EDataFormat.DF_INT) || (Format == DaltelixTextBox.EDataFormat.DF_HEX))
            {
                IntValue = 0;
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
                DoubleValue = 0;
            }

            // Recomputed before writing so the slider position matches the reset value.
            PermilleValue = CalculatePermilleValue();
            WriteModelData();
        }

        public override void OnChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            // After the base class handles the model change, the slider position is resynchronised
            // from the updated values.
            base.OnChanged(sender, e);

            PermilleValue = CalculatePermilleValue();
        }

        protected virtual void OnLostFocus()
        {
            // Invalid input is neither resynchronised nor written.
            if (Valid)
            {
                PermilleValue = CalculatePermilleValue();
                WriteModelData();
            }
        }

        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            if (Valid)
            {
                // Only Return commits. Other keys leave the value unwritten until focus is lost.
                if (e.Key == Key.Return)
                {
                    PermilleValue = CalculatePermilleValue();
                    WriteModelData();
                }
            }
        }

        protected virtual void OnSliderDragStarted(System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            _draggingStarted = true;
        }

        /// <summary>
        /// A whole drag ends in a single model write.
        /// </summary>
        protected virtual void OnSliderDragCompleted(System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            _draggingStarted = false;

            WriteModelData();
        }

        protected virtual void OnSliderValueChanged(RoutedPropertyChangedEventArgs<double> e)
        {
            // Value changes outside a drag are written straight away, while those during a drag
            // wait for DragCompleted.
            if (!_draggingStarted)
            {
                WriteModelData();
            }
        }
        #endregion
    }
    #endregion
}
