using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Classes
{
  /// <summary>
  /// This class represents a converter for an analog input state parameter
  /// which uses several additional nominal parameters to convert the given
  /// source value to the target value which is then retrieved by the GetValue
  /// methods or set by the SetValue methods.
  /// </summary>
  public class AnalogInputStateConverterModel : ParameterModelConverter
  {
    #region Members

    /// <summary>
    /// This member holds the converted output current limit.
    /// </summary>
    private long _outputCurrentLimit;

    /// <summary>
    /// Nominal current and unit that source readings are scaled into; a source value of 100 maps to
    /// exactly NominalCurrentValue.
    /// </summary>
    private long _nominalCurrentValue;
    private string _nominalCurrentUnit;

    #endregion Members

    #region Properties

    /// <summary>
    /// Upper bound of the converted range; the lower bound is its negation, so a limit of 0
    /// collapses the range to the single value 0.
    /// </summary>
    public long OutputCurrentLimit
    {
      get
      {
        return _outputCurrentLimit;
      }
      set
      {
        // Setters only raise the changed event when the value actually differs, so assigning the
        // same value repeatedly causes no redundant notifications.
        if (_outputCurrentLimit != value)
        {
          _outputCurrentLimit = value;
          OnRaiseChangedEvent();
        }
      }
    }

    public long NominalCurrentValue
    {
      get
      {
        return _nominalCurrentValue;
      }
      set
      {
        if (_nominalCurrentValue != value)
        {
          _nominalCurrentValue = value;
          OnRaiseChangedEvent();
        }
      }
    }

    public string NominalCurrentUnit
    {
      get
      {
        return _nominalCurrentUnit;
      }
      set
      {
        if (_nominalCurrentUnit != value)
        {
          _nominalCurrentUnit = value;
          OnRaiseChangedEvent();
        }
      }
    }
    #endregion Properties

    #region Method

    /// <summary>
    /// Converted values are always reported without decimal places, whatever the source parameter
    /// declares.
    /// </summary>
    protected override uint ConvertDecimalPlaces(uint decimalPlaces)
    {
      return 0;
    }

    /// <summary>
    /// This method converts or adjusts the given (possibly hardware specific)
    /// ranges (min, max).
    /// </summary>
    /// <param name="minValue">The minimal value of the range to convert.</param>
    /// <param name="maxValue">The maximal value of the range to convert.</param>
    /// <param name="minMessage">The validation message in the case that the value is lower than the lowest value in the range.</param>
    /// <param name="maxMessage">The validation message in the case that the value is higher than the highest value in the range.</param>
    /// <returns>
    ///   <b>true</b> if the range has been calculated,
    ///   <b>false</b> otherwise.
    /// </returns>
    protected override bool ConvertRange(ref long minValue, ref long maxValue, ref string minMessage, ref string maxMessage)
    {
      maxValue = OutputCurrentLimit;
      // The range is symmetric around zero, e.g. a limit of 5000 gives -5000 to 5000.
      minValue = -maxValue;
      return true;
    }

    /// <summary>
    /// This method converts the given (possibly hardware specific) value to a value
    /// that is matching the format of the converted ranges.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="unit">The unit to convert.</param>
    /// <returns>
    ///   <b>true</b> if the value has been converted,
    ///   <b>false</b> otherwise.
    /// </returns>
    protected override bool ConvertSourceValue(ref double value, ref string unit)
    {
      // The source is treated as a percentage of nominal: 50 with a nominal of 8000 gives 4000 in
      // NominalCurrentUnit.
      value = (value * NominalCurrentValue / 100);
      unit = NominalCurrentUnit;
      return true;
    }

    /// <summary>
    /// The long overload reads the source as a double so the percentage scaling is done before
    /// truncation; reads 37.5 with nominal 10 as 3 rather than losing the fraction first.
    /// </summary>
    protected override bool ConvertSourceValue(ref long value, ref string unit)
    {
      bool ret = false;
      double va = 0;
      // Returns false and leaves value untouched when there is no source model or its read fails;
      // unit may still have been written by the failed read.
      if (SourceParameterModel != null)
        if (SourceParameterModel.GetValue(ref va, ref unit))
      {
        value = (long)(va * NominalCurrentValue / 100);
        unit = NominalCurrentUnit;
        ret = true;
      }
      return ret;
    }
    #endregion

  }
}
