/*
 * Backs a text-box parameter editor with an optional spinner. The view raises focus, key and spin
 * commands. The handlers write the value to the model through WriteModelData when it is valid: on
 * focus loss, on Return, after a spin step, or in OnAnyChange mode as soon as it turns valid.
 * Format decides which typed value is read or written: IntValue for hex and integer, DoubleValue
 * for decimals, StringValue for text. InitModelData does nothing and returns false until
 * ParameterModel is set.
 */
namespace CommonNetLib.Controls.Parameters
{
   using System;
   using System.Windows;
   using System.Windows.Input;
   using CommonNetLib.Common;
   using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
   using CommonNetLib.Controls.SpinCtrl;
   using CommonNetLib.Controls.TextBoxCtrl;
   using CommonNetLib.MvvmFramework.Commands;

   public class ParameterEditViewModel : ParameterViewModelBase
   {
      /// <summary>
      /// Remembers whether the spinner was shown before read-only mode hid it; Undefined is the
      /// state before InitReadOnlyMode has recorded anything.
      /// </summary>
      private enum SpinnerVisibility
      {
         Undefined,
         Visible,
         Hidden
      }

      #region Members

      private SpinnerVisibility _previousSpinnerVisibility;
      private ICommand _lostFocusCommand;
      private ICommand _gotFocusCommand;
      private ICommand _keyUpCommand;
      private ICommand _previewKeyDownCommand;
      private ICommand _spinCommand;
      /// <summary>
      /// When true, leaving the field with invalid input reloads the model's current value instead
      /// of keeping the typed text.
      /// </summary>
      private bool _resetToPreviousValue;

      #endregion Members

      #region Properties

      /// <summary>
      /// Each command is created on first access, reused afterwards, and can always execute.
      /// </summary>
      public ICommand GotFocusCommand
      {
         get
         {
            return _gotFocusCommand ?? (_gotFocusCommand = new DelegateCommand<RoutedEventArgs>(OnGotFocus,
                  delegate { return true; }));
         }
      }

      public ICommand LostFocusCommand
      {
         get
         {
            return _lostFocusCommand ?? (_lostFocusCommand = new DelegateCommand(OnLostFocus,
                  delegate { return true; }));
         }
      }

      public ICommand KeyUpCommand
      {
         get
         {
            return _keyUpCommand ?? (_keyUpCommand = new DelegateCommand<KeyEventArgs>(OnKeyUp,
                  delegate { return true; }));
         }
      }

      public ICommand PreviewKeyDownCommand
      {
         get
         {
            return _previewKeyDownCommand ?? (_previewKeyDownCommand = new DelegateCommand<KeyEventArgs>(OnPreviewKeyDown,
                  delegate { return true; }));
         }
      }

      public ICommand SpinCommand
      {
         get
         {
            return _spinCommand ?? (_spinCommand = new DelegateCommand<SpinEventArgs>(OnSpin,
               delegate { return true; }));
         }
      }

      /// <summary>
      /// Change notification is raised only when the value actually changes; SpinnerFactor below
      /// raises it on every set.
      /// </summary>
      public bool IsSpinnerVisible
      {
         get { return _isSpinnerVisible; }
         set
         {
            if (value != _isSpinnerVisible)
            {
               _isSpinnerVisible = value;
               OnPropertyChanged("IsSpinnerVisible");
            }
         }
      }

      public SpinMode SpinnerMode
      {
         get { return _spinnerMode; }
         set
         {
            if (value != _spinnerMode)
            {
               _spinnerMode = value;
               OnPropertyChanged("SpinnerMode");
            }
         }
      }

      public uint SpinnerDelta
      {
         get { return _spinnerDelta; }
         set
         {
            if (value != _spinnerDelta)
            {
               _spinnerDelta = value;
               OnPropertyChanged("SpinnerDelta");
            }
         }
      }

      public uint SpinnerMinDelta
      {
         get { return _spinnerMinDelta; }
         set
         {
            if (value != _spinnerMinDelta)
            {
               _spinnerMinDelta = value;
               OnPropertyChanged("SpinnerMinDelta");
            }
         }
      }

      public double SpinnerFactor
      {
         get { return _spinnerFactor; }
         set
         {
            _spinnerFactor = value;
            OnPropertyChanged("SpinnerFactor");
         }
      }

      /// <summary>
      /// Plain flag without change notification, read by OnLostFocus.
      /// </summary>
      public bool ResetToPreviousValue
      {
         get { return _resetToPreviousValue; }
         set { _resetToPreviousValue = value; }
      }
      #endregion Properties

      #region Fields

      /// <summary>
      /// Defaults used until InitSpinnerMode supplies values from the model or a caller.
      /// </summary>
      private bool _isSpinnerVisible = true;
      private SpinMode _spinnerMode = SpinMode.DeltaDecimalWhenPressed;
      private uint _spinnerDelta = 1;
      private uint _spinnerMinDelta = 1;
      private double _spinnerFactor = 0.01;
      #endregion Fields

      #region Constructor

      public ParameterEditViewModel()
      {
      }

      /// <summary>
      /// Sets the text-box format directly; the overload below first converts a parameter-control
      /// format through ConvertFormat.
      /// </summary>
      public ParameterEditViewModel(DaltelixTextBox.EDataFormat format)
      {
         Format = format;
      }

      public ParameterEditViewModel(Classes.EParameterControlFormat format)
      {
         Format = ConvertFormat(format);
      }

      #endregion Constructor

      #region ParameterViewModelBase Overrides

      /// <summary>
      /// Hides the spinner while read-only and restores it afterwards only if it was visible
      /// before. Trace: a visible spinner that turns read-only records Visible and is hidden, and
      /// going back to editable shows it again. A spinner that was already hidden records Hidden,
      /// and an editable view model that never recorded anything stays Undefined, so in neither
      /// case is the spinner shown when editable.
      /// </summary>
      public override void InitReadOnlyMode()
      {
         if (IsReadOnly)
         {
            if (IsSpinnerVisible)
            {
               _previousSpinnerVisibility = SpinnerVisibility.Visible;
               IsSpinnerVisible = false;
            }
            else
            {
               _previousSpinnerVisibility = SpinnerVisibility.Hidden;
            }
         }
         else
         {
            if (!IsSpinnerVisible)
            {
               if (_previousSpinnerVisibility == SpinnerVisibility.Visible)
               {
                  IsSpinnerVisible = true;
               }
            }
            else
            {
               _previousSpinnerVisibility = SpinnerVisibility.Visible;
            }
         }
      }

      /// <summary>
      /// Spinner settings come from the model only after the base accepts it. The spinner result
      /// does not affect the return value, so a model without spinner settings still succeeds with
      /// the defaults.
      /// </summary>
      public override bool InitModel(IParameterModel parameterModel)
      {
         var isValid = false;

         if (base.InitModel(parameterModel))
         {
            InitSpinnerMode(parameterModel);
            isValid = true;
         }

         return isValid;
      }

      /// <summary>
      /// Metadata (label, type, format, decimal places, tooltip, read-only state) is set before the
      /// string, integer and double values are loaded, and all three loaders run whatever the
      /// format.
      /// </summary>
      public override bool InitModelData()
      {
         var isValid = false;

         if (ParameterModel != null)
         {
            InitModelMetaData();
            InitStringValues();
            InitIntValues();
            InitDoubleValues();

            isValid = true;
         }

         return isValid;
      }

      #endregion ParameterViewModelBase Overrides

      #region ViewModelBase Overrides

      protected override bool InitModelMetaData()
      {
         var isValid = false;

         if (ParameterModel != null)
         {
            Label = ParameterModel.Label;

            // Type comes from the data type and size; the format also weighs the default value
            // format, decimal places and access type.
            Type = ConvertType(ParameterModel.DataType, ParameterModel.SizeInBytes);
            Format = ConvertFormat(ParameterModel.DefaultValueFormat, ParameterModel.DecimalPlaces, ParameterModel.SizeInBytes,
               ParameterModel.DataType, ParameterModel.AccessType);
            DecimalPlaces = ParameterModel.DecimalPlaces;

            InitTooltip();
            InitReadOnly();
            isValid = true;
         }

         return isValid;
      }

      private void InitTooltip()
      {
         if (ParameterModel != null)
         {
            LabelTooltip = ParameterModel.TooltipText;
         }
      }

      #endregion ViewModelBase Overrides

      #region Init Methods

      public void InitSpinnerMode(SpinMode mode, uint delta, uint minDelta, double factor)
      {
         SpinnerMode = mode;
         SpinnerDelta = delta;
         SpinnerMinDelta = minDelta;
         SpinnerFactor = factor;
      }

      /// <summary>
      /// Leaves the current spinner settings untouched and returns false when the model or its
      /// SpinnerMode is null; the model's mode number is cast straight to SpinMode.
      /// </summary>
      public bool InitSpinnerMode(IParameterModel parameterModel)
      {
         var isValid = false;

         if (parameterModel != null && parameterModel.SpinnerMode != null)
         {
            SpinnerMode = (SpinMode)parameterModel.SpinnerMode.Mode;
            SpinnerDelta = parameterModel.SpinnerMode.Delta;
            SpinnerMinDelta = parameterModel.SpinnerMode.MinDelta;
            SpinnerFactor = parameterModel.SpinnerMode.Factor;
            isValid = true;
         }

         return isValid;
      }

      public void InitView(ParameterEditView parameterEditView)
      {
      }

      #endregion Init Methods

      #region SetPreviousValue

      /// <summary>
      /// Reloads the model's current value into the property that matches Format and drops the
      /// unit. If GetValue reports failure, the property keeps its present value, and any other
      /// format changes nothing.
      /// </summary>
      protected override void SetPreviousValue()
      {
         if (ParameterModel != null)
         {
            // HEX and INT both go through the long IntValue.
            if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
            {
               long value = 0;
               string unit = string.Empty;
               if (ParameterModel.GetValue(ref value, ref unit))
               {
                  IntValue = value;
               }
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
               double value = 0;
               string unit = string.Empty;
               if (ParameterModel.GetValue(ref value, ref unit))
               {
                  DoubleValue = value;
               }
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
               var value = string.Empty;
               var unit = string.Empty;
               if (ParameterModel.GetValue(ref value, ref unit))
               {
                  StringValue = value;
               }
            }
         }
      }

      /// <summary>
      /// Repairs an invalid value by clamping it into the min and max range, then to the rounding
      /// increment, and writes the result; a valid value is left alone.
      /// </summary>
      public void UpdateInvalidValue()
      {
         if (!IsValid)
         {
            LimitValueToMinMaxRange();
            LimitValueToRoundingIncrement();
            WriteModelData();
         }
      }

      #endregion SetPreviousValue

      #region Command Methods

      /// <summary>
      /// Leaves the event unhandled so it continues to route to other handlers.
      /// </summary>
      protected virtual void OnGotFocus(RoutedEventArgs e)
      {
         e.Handled = false;
      }

      protected override void OnIsValidChanged()
      {
         base.OnIsValidChanged();

         // In OnAnyChange mode every change that makes the value valid is written immediately,
         // without waiting for focus loss or Return.
         if (ValidateMode == DaltelixTextBox.EValidateMode.OnAnyChange && IsValid)
         {
            WriteModelData();
         }
      }

      /// <summary>
      /// Valid input is written. Invalid input is either replaced by the model value when
      /// ResetToPreviousValue is set, or left in the box unwritten.
      /// </summary>
      protected virtual void OnLostFocus()
      {
         if (IsValid)
         {
            WriteModelData();
         }
         else if (ResetToPreviousValue)
         {
            SetPreviousValue();
         }
      }

      /// <summary>
      /// Return commits a valid value; other keys and invalid values write nothing here.
      /// </summary>
      protected virtual void OnKeyUp(KeyEventArgs e)
      {
         if (IsValid && e.Key == Key.Return)
         {
            WriteModelData();
         }
      }

      /// <summary>
      /// In read-only mode every key is swallowed at the preview stage so no edit reaches the text
      /// box; only F1 still passes through.
      /// </summary>
      protected virtual void OnPreviewKeyDown(KeyEventArgs e)
      {
         if (IsReadOnly && e.Key != Key.F1)
         {
            e.Handled = true;
         }
      }

      /// <summary>
      /// Spinning is ignored for a null event or a read-only control. SpinEventArgs computes the
      /// new value from the current one and the typed min and max, adding decimal places for
      /// doubles and taking a copy of StringValueRange as the list for text. The result is then
      /// written at once without checking IsValid.
      /// </summary>
      protected virtual void OnSpin(SpinEventArgs e)
      {
         if (e != null && !IsReadOnly)
         {
            if (Format == DaltelixTextBox.EDataFormat.DF_HEX || Format == DaltelixTextBox.EDataFormat.DF_INT)
            {
               IntValue = e.GetNewValue(IntValue, IntValueMin, IntValueMax);
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_DOUBLE)
            {
               DoubleValue = e.GetNewValue(DoubleValue, DoubleValueMin, DoubleValueMax, DecimalPlaces);
            }
            else if (Format == DaltelixTextBox.EDataFormat.DF_TEXT)
            {
               StringValue = e.GetNewValue(StringValue, new System.Collections.Generic.List<Classes.ParameterStringValueItem>(StringValueRange));
            }

            WriteModelData();
         }
      }

      #endregion Command Methods
   }

}
