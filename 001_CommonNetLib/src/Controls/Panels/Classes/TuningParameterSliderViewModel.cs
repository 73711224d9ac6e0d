/*
 * Keeps a parameter value and a slider position in step, where the position runs from 0 to Maximum
 * (1000 by default). CalculatePermilleValue maps the current integer, double or text value onto
 * that scale. The PermilleValue setter runs CalculateValues to map a new position back into
 * IntValue, DoubleValue or StringValue. InitModelData loads format and ranges; it must run after
 * ParameterModel is set and after any InitStep call whose Step should shape the ticks. Writes to
 * the model go through WriteModelData on lost focus, Enter, drag completion, or a value change
 * outside a drag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Panels.Classes;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.Parameters.Classes;
using CommonNetLib.MvvmFramework.Commands;


namespace CommonNetLib.Controls.Panels.Classes
{
   public class TuningParameterSliderViewModel : ParameterViewModelBase
   {
      #region Fields

      /// <summary>
      /// Slider position on the 0..Maximum scale. It can hold a number outside that range, since
      /// only CalculateValues clamps it.
      /// </summary>
      private double _permilleValue;
      /// <summary>
      /// True between drag start and drag completion. While set, slider value changes do not write
      /// to the model, so a drag produces a single write at its end.
      /// </summary>
      private bool _draggingStarted;
      private int _maximum;
      private int _tickFrequency;
      private double _step;
      private bool _discreteValue;
      private string _tickPlacement;
      private bool _valid = true;

      private ICommand _lostFocusCommand;
      private ICommand _keyUpCommand;
      private ICommand _sliderValueChangedCommand;
      private ICommand _sliderDragStartedCommand;
      private ICommand _sliderDragCompletedCommand;
      #endregion

      #region Construction and Initializing

      /// <summary>
      /// If the computed position is 0, the setter sees no change from the initial 0, and
      /// CalculateValues does not run.
      /// </summary>
      public TuningParameterSliderViewModel()
      {
         InitDefaultValues();

         PermilleValue = CalculatePermilleValue();
      }


      public TuningParameterSliderViewModel(TextBoxCtrl.DaltelixTextBox.EDataFormat format)
      {
         // Format is set before the position is computed because CalculatePermilleValue branches
         // on it.
         Format = format;
         
         InitDefaultValues();

         PermilleValue = CalculatePermilleValue();
      }


      /// <summary>
      /// Default slider shape: discrete steps of 1 on a 0..1000 scale, with a tick every 250, which
      /// gives four intervals.
      /// </summary>
      private void InitDefaultValues()
      {
         TickPlacement = "BottomRight";
         DiscreteValue = true;
         Step = 1d;
         Maximum = 1000;
         TickFrequency = 250;
      }


      /// <summary>
      /// Returns false without touching any state when no ParameterModel is set. Format comes first
      /// because the Init calls and the position calculation branch on it. The position is computed
      /// only once the ranges are loaded, and TickFrequency comes last because it reads those
      /// ranges and Step.
      /// </summary>
      public override bool InitModelData()
      {
         if (ParameterModel == null)
         {
            return false;
         }

         Label = ParameterModel.Label;
         Format = ConvertFormat(ParameterModel.DefaultValueFormat, ParameterModel.DecimalPlaces, ParameterModel.SizeInBytes,
                                ParameterModel.DataType, ParameterModel.AccessType);
         DecimalPlaces = ParameterModel.DecimalPlaces;

         InitReadOnly();
         InitStringValues();
         InitIntValues();
         InitDoubleValues();

         PermilleValue = CalculatePermilleValue();
        
         TickFrequency = CalculateTickFrequency();

         return true;
      }


      /// <summary>
      /// Sets Step so the parameter range splits into numberOfSteps equal parts; for example, range
      /// 0..100 with 4 steps gives 25. A non-positive count, a missing model, a text format or a
      /// failed GetRange returns false and leaves Step unchanged. TickFrequency is not recomputed
      /// here, only in InitModelData.
      /// </summary>
      public bool InitStep(int numberOfSteps)
      {
         if (ParameterModel == null || numberOfSteps <= 0)
         {
            return false;
         }

         Format = ConvertFormat(ParameterModel.DefaultValueFormat, ParameterModel.DecimalPlaces, ParameterModel.SizeInBytes,
                                ParameterModel.DataType, ParameterModel.AccessType);

         if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_HEX || Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)
         {
            long minValue = 0;
            long maxValue = 0;
            string defaultValue = string.Empty;
            string minMaxValueStr = string.Empty;

            if (ParameterModel.GetRange(ref minValue, ref maxValue, ref defaultValue, ref minMaxValueStr))
            {
               // The cast comes before the division so the step keeps its fraction: range 0..10 in
               // 4 steps gives 2.5, not 2.
               Step = (double)(maxValue - minValue) / numberOfSteps;
               return true;
            }
         }
         else if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE)
         {
            double minValue = 0;
            double maxValue = 0;
            string defaultValue = string.Empty;
            string minMaxValueStr = string.Empty;

            if (ParameterModel.GetRange(ref minValue, ref maxValue, ref defaultValue, ref minMaxValueStr))
            {
               Step = (maxValue - minValue) / numberOfSteps;
               return true;
            }
         }

         return false;
      }
      #endregion Construction and Initializing


      #region Properties

      public bool DiscreteValue
      {
         get { return _discreteValue; }
         set
         {
            _discreteValue = value;
            OnPropertyChanged("DiscreteValue");
         }
      }


      public int Maximum
      {
         get { return _maximum; }
         set
         {
            _maximum = value;
            OnPropertyChanged("Maximum");
         }
      }


      public int TickFrequency
      {
         get { return _tickFrequency; }
         // Set only within this class, by the defaults and by InitModelData.
         private set
         {
            _tickFrequency = value;
            OnPropertyChanged("TickFrequency");
         }
      }


      public double Step
      {
         get { return _step; }
         set
         {
            _step = value;
            OnPropertyChanged("Step");
         }
      }


      /// <summary>
      /// Raises PropertyChanged only on an actual change. While false, lost focus and Enter leave
      /// the model unwritten.
      /// </summary>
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
         // Stores the raw value, then converts it back into the parameter value. Equals skips both
         // the conversion and the notification when the value is unchanged.
         set
         {
            if (!_permilleValue.Equals(value))
            {
               _permilleValue = value;

               CalculateValues(_permilleValue);

               OnPropertyChanged("PermilleValue");
            }
         }
      }


      public string MinLabel { get; set; }
      public string MaxLabel { get; set; }


      public string TickPlacement
      {
         get { return _tickPlacement; }
         set
         {
            _tickPlacement = value;
            OnPropertyChanged("TickPlacement");
         }
      }


      public ICommand LostFocusCommand
      {
         get
         {
            // Created on first access and cached afterwards; every command here reports that it
            // can always execute.
            return _lostFocusCommand ?? (_lostFocusCommand = new DelegateCommand(OnLostFocus, () => true));
         }
      }


      public ICommand KeyUpCommand
      {
         get
         {
            return _keyUpCommand ?? (_keyUpCommand = new DelegateCommand<KeyEventArgs>(OnKeyUp, e => true));
         }
      }


      public ICommand SliderValueChangedCommand
      {
         get
         {
            return _sliderValueChangedCommand ?? (_sliderValueChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnSliderValueChanged, e => true));
         }
      }


      public ICommand SliderDragStartedCommand
      {
         get
         {
            return _sliderDragStartedCommand ?? (_sliderDragStartedCommand = new DelegateCommand<DragStartedEventArgs>(OnSliderDragStarted, 
               e => true));
         }
      }


      public ICommand SliderDragCompletedCommand
      {
         get
         {
            return _sliderDragCompletedCommand ?? (_sliderDragCompletedCommand = new DelegateCommand<DragCompletedEventArgs>(OnSliderDragCompleted, e => true));
         }
      }
      #endregion Properties


      #region Methods

      /// <summary>
      /// Is called, if the the parameter was changed from outside eg. an other GUI element.
      /// </summary>
      /// <param name="sender">object which raised the event</param>
      /// <param name="e">Changed parameter</param>
      public override void OnChanged(object sender, GenericEventArgs<IParameterModel> e)
      {
         base.OnChanged(sender, e);
         // After an outside change the position is recomputed. Because the setter converts back,
         // an integer value passes through the rounding in CalculateValues again.
         PermilleValue = CalculatePermilleValue();
      }


      protected virtual void OnLostFocus()
      {
         // Recomputes the position from the current value before writing, so the slider and the
         // model agree.
         if (Valid)
         {
            PermilleValue = CalculatePermilleValue();
            WriteModelData();
         }
      }


      protected virtual void OnKeyUp(KeyEventArgs e)
      {
         if (Valid && e.Key == Key.Return)
         {
            PermilleValue = CalculatePermilleValue();
            WriteModelData();
         }
      }


      protected virtual void OnSliderDragStarted(DragStartedEventArgs e)
      {
         _draggingStarted = true;
      }


      protected virtual void OnSliderDragCompleted(DragCompletedEventArgs e)
      {
         // Clears the flag before writing so that later value changes outside a drag write again.
         _draggingStarted = false;
         WriteModelData();
      }


      protected virtual void OnSliderValueChanged(RoutedPropertyChangedEventArgs<double> e)
      {
         // Changes outside a drag write at once; during a drag they are left to
         // OnSliderDragCompleted.
         if (!_draggingStarted)
         {
            WriteModelData();
         }
      }


      /// <summary>
      /// Only continuous sliders get a new spacing: Maximum divided by the number of Step-sized
      /// intervals in the range. For example, range 0..100 with Step 25 gives 4 intervals and a
      /// tick every 250. Discrete sliders, an empty or inverted range and the text format keep the
      /// current TickFrequency.
      /// </summary>
      private int CalculateTickFrequency()
      {
         int result = TickFrequency;

         if (DiscreteValue == false)
         {
            if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_HEX || Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)
            {
               if (IntValueMax > IntValueMin)
               {
                  double d = (IntValueMax - IntValueMin) / Step;
                  result = (int)(Maximum / d);
               }
            }
            else if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
               if (DoubleValueMax > DoubleValueMin)
               {
                  double d = (DoubleValueMax - DoubleValueMin) / Step;
                  result = (int)(Maximum / d);
               }
            }
         }

         return result;
      }


      /// <summary>
      /// Maps the value linearly into 0..Maximum: range 10..110 with value 60 gives 1000 * 50 / 100
      /// = 500. Text values use their list index, so entry 2 of 4 gives 500. Returns 0 for an empty
      /// or inverted range, a text value not in the list, or any other format.
      /// </summary>
      private double CalculatePermilleValue()
      {
         double result = 0;

         if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_HEX || Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)
         {
            if (IntValueMax > IntValueMin)
            {
               result = Maximum * (IntValue - (double)IntValueMin) / (IntValueMax - (double)IntValueMin);
            }
         }
         else if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE)
         {
            if (DoubleValueMax > DoubleValueMin)
            {
               double d = DoubleValueMax - DoubleValueMin;
               result = Maximum * (DoubleValue - DoubleValueMin) / (d);
            }
         }
         else if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_TEXT)
         {
            int numberOfValues = StringValueRange.Count;
            int index = StringValueRange.ToList().FindIndex(x => x.StringValue == StringValue);

            if (numberOfValues > 0 && index != -1)
            {
               result = (double)Maximum * index / numberOfValues;
            }
         }

         return result;
      }


      private void CalculateValues(double permilleValue)
      {
         // Clamping here keeps every conversion inside the range, even though PermilleValue still
         // holds the unclamped number.
         permilleValue = LimitPermilleValue(permilleValue);

         if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_HEX || Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT)
         {
            // mult works out to (IntValueMax - IntValueMin) / Maximum. With range 10..110 and
            // position 500, mult is 0.1, val is 50 and IntValue becomes 60. Convert.ToUInt32
            // rounds val to the nearest whole number, with halves going to the even one.
            var min = IntValueMin / (double)Maximum;
            var mult = (double)IntValueMax / Maximum - min;
            var val = mult * (double)permilleValue;
            IntValue = IntValueMin + Convert.ToUInt32(val);
         }
         else if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_DOUBLE)
         {
            // Same linear mapping without rounding: range 0..2 at position 250 gives 0.5.
            var min = DoubleValueMin / Maximum;
            var mult = DoubleValueMax / Maximum - min;
            var value = mult * permilleValue;
            DoubleValue = DoubleValueMin + value;
         }
         else if (Format == TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_TEXT)
         {
            int numberOfValues = StringValueRange.Count;

            if (numberOfValues > 0)
            {
               // Integer division. With 4 entries, 600 gives 2400 / 1000 = 2. A value equal to
               // Maximum is held to the last entry, index 3.
               var index = Math.Min((int)(numberOfValues * permilleValue) / Maximum, numberOfValues - 1);

               if (index >= 0 && index < numberOfValues)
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
               // An empty list of choices clears the text value.
               StringValue = string.Empty;
            }
         }
      }


      /// <summary>
      /// Clamps into 0..Maximum; with the default Maximum, -5 gives 0 and 1200 gives 1000.
      /// </summary>
      private double LimitPermilleValue(double permilleValue)
      {
         double result = permilleValue;

         if (permilleValue < 0)
         {
            result = 0;
         }
         else if (permilleValue > Maximum)
         {
            result = Maximum;
         }

         return result;
      }
      #endregion Methods
   }
}
