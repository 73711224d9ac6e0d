/*
 * Checks whether the drive's configured main sensor delivers an index signal, which the
 * touch-probe page needs when the main sensor is its source. Init first finds parameter entries by
 * index and subindex in the parameter dictionary. It then fetches named struct variables inside
 * those entries, using names from MappingDefinition, and caches them in fields.
 * IsMainSensorOkAsTouchProbeSource later reads values through these cached variables.
 * MappingDefinition must be assigned before Init, and Init must run before the check. Variables
 * that could not be found stay null, and reads through them are skipped.
 */
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Handlers
{
  public class MainSensorHandler
  {
    #region private Fields

    /// <summary>
    /// Parent entries found by SearchParameter. The struct-variable fields below are looked up
    /// inside them, so each one stays null if its entry was not found.
    /// </summary>
    private ParameterEntryProxy _sensorConfiguration;
    private ParameterEntryProxy _incrementalEncoder1Type;
    private ParameterEntryProxy _incrementalEncoder2Type;
    private ParameterEntryProxy _analogIncrementalEncoderType;
    private ParameterEntryProxy _controlStructure;

    /// <summary>
    /// Members read by IsConfiguredMainSensorWithIndex. Each is null until Init finds it.
    /// </summary>
    private ParameterStructVariableProxy _mainSensor;
    private ParameterStructVariableProxy _sensor1Type;
    private ParameterStructVariableProxy _sensor2Type;
    private ParameterStructVariableProxy _sensor3Type;
    private ParameterStructVariableProxy _incrementalEncoder1Index;
    private ParameterStructVariableProxy _incrementalEncoder2Index;
    private ParameterStructVariableProxy _analogIncrementalEncoderIndex;

    #endregion

    #region constructor

    /// <summary>
    /// Only stores the dependencies. No parameter lookup happens until Init.
    /// </summary>
    public MainSensorHandler(ParameterDictionaryProxy parameterDictionary, StartupWizardDeviceInfos infos, DcsDeviceDrive dcsDeviceDrive)
    {
      ParameterDictionary = parameterDictionary;
      StartupWizardDeviceInfos = infos;
      DcsDeviceDrive = dcsDeviceDrive;
    }

    #endregion

    #region private properties

    private ParameterDictionaryProxy ParameterDictionary { get; set; }

    private StartupWizardDeviceInfos StartupWizardDeviceInfos { get; set; }

    private DcsDeviceDrive DcsDeviceDrive { get; set; }

    #endregion

    #region public properties

    public MappingDefinition MappingDefinition { get; set; }

    #endregion

    #region public methos

    /// <summary>
    /// True only when the main-sensor selection could be read and an index was either read as
    /// nonzero or inferred. Any failure to read the main sensor gives false.
    /// </summary>
    public bool IsMainSensorOkAsTouchProbeSource()
    {
      bool isApplicable = false;
      bool withIndex;
      if (IsConfiguredMainSensorWithIndex(out withIndex))
      {
        isApplicable = withIndex;
      }

      return isApplicable;
    }

    /// <summary>
    /// Uses the non-short-circuit &amp; so both groups of lookups run even if one fails. Each group
    /// keeps whatever variables it found, and the result is true only if every lookup succeeded.
    /// </summary>
    public bool Init()
    {
      bool isExtracted = true;
      return isExtracted & InitSensorConfiguration() & InitControlStructure();
    }

    #endregion

    #region private methods

    /// <summary>
    /// The return value only says whether the main-sensor selection was read; withIndex is reported
    /// separately. For example, with main sensor 2 and sensor 2 type 2, the analog encoder index is
    /// read, and a read value of 5 gives withIndex true. A main-sensor value other than 1 or 2
    /// leaves index at 0, so the method returns true with withIndex false.
    /// </summary>
    private bool IsConfiguredMainSensorWithIndex(out bool withIndex)
    {
      bool isValid = false;
      // the default values have nothing to do with the device.
      // they are used in the case where it wasn not possible to read out any 
      // values from the device. 
      ulong struct_mainSensor = 0;
      string errorMessage = string.Empty;
      ulong sensor1Type = 0;
      ulong sensor2Type = 0;
      ulong index = 0;
      withIndex = false;
      if (_mainSensor != null)
      {
        isValid = _mainSensor.GetValue(ref struct_mainSensor, ref errorMessage);
        if (isValid)
        {
          switch (struct_mainSensor)
          {
            case 1:
              // The results of these reads are not checked. A failed or skipped read leaves the
              // value at 0, which matches no sensor type and means no index.
              _sensor1Type?.GetValue(ref sensor1Type, ref errorMessage);
              if (sensor1Type == 1)
              {
                _incrementalEncoder1Index?.GetValue(ref index, ref errorMessage);
              }
              break;
            case 2:
              _sensor2Type?.GetValue(ref sensor2Type, ref errorMessage);
              if (sensor2Type == 1)
              {
                _incrementalEncoder2Index?.GetValue(ref index, ref errorMessage);
              }
              // Types 1 and 2 exclude each other, so at most one of these two index reads runs.
              if (sensor2Type == 2)
              {
                _analogIncrementalEncoderIndex?.GetValue(ref index, ref errorMessage);
              }

              // For type 3 no index variable is read. The index comes from the device infos, and
              // the value 1 only marks it as present (nonzero).
              if (sensor2Type == 3 && HasSsiAbsoluteEncoderIndex())
              {
                index = 1;
              }

              break;
          }
        }
      }

      // Only whether index is zero matters here, not its actual value.
      withIndex = index != 0;
      return isValid;
    }

    private bool InitSensorConfiguration()
    {
      bool isInitialized = true;
      // C# evaluates the operands of & left to right, so each SearchParameter runs before the Init
      // call that looks up members in the entry it just found. Reordering the operands would make
      // those member lookups see a null entry.
      return isInitialized &
             SearchParameter(DcsDeviceDrive.SensorsConfiguration.Index, DcsDeviceDrive.SensorsConfiguration.SubIndex, out _sensorConfiguration) &
             InitSensorConfigurationSensor1Type() &
             InitSensorConfigurationSensor2Type() &
             InitSensorConfigurationSensor3Type() &
             SearchParameter(DcsDeviceDrive.DigitalIncrementalEncoder1Type.Index, DcsDeviceDrive.DigitalIncrementalEncoder1Type.SubIndex, out _incrementalEncoder1Type) &
             InitIncrementalEncoder1Index() &
             SearchParameter(DcsDeviceDrive.DigitalIncrementalEncoder2Type.Index, DcsDeviceDrive.DigitalIncrementalEncoder2Type.SubIndex, out _incrementalEncoder2Type) &
             InitIncrementalEncoder2Index() &
             SearchParameter(DcsDeviceDrive.AnalogIncrementalEncoderType.Index, DcsDeviceDrive.AnalogIncrementalEncoderType.SubIndex, out _analogIncrementalEncoderType) &
             InitAnalogIncrementalEncoderIndex();
    }

    /// <summary>
    /// Looks up the member that the mapping definition names for Sensor1Type. Returns false when
    /// either the parent entry or the member is missing.
    /// </summary>
    private bool InitSensorConfigurationSensor1Type()
    {
      bool isInitialized = false;
      if (_sensorConfiguration != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.Sensor1Type);
        _sensor1Type = _sensorConfiguration.GetStructVariable(name);
        if (_sensor1Type != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    /// <summary>
    /// Same lookup as for sensor 1, using the Sensor2Type name.
    /// </summary>
    private bool InitSensorConfigurationSensor2Type()
    {
      bool isInitialized = false;
      if (_sensorConfiguration != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.Sensor2Type);
        _sensor2Type = _sensorConfiguration.GetStructVariable(name);
        if (_sensor2Type != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    /// <summary>
    /// Same lookup as for sensor 1, using the Sensor3Type name.
    /// </summary>
    private bool InitSensorConfigurationSensor3Type()
    {
      bool isInitialized = false;
      if (_sensorConfiguration != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.Sensor3Type);
        _sensor3Type = _sensorConfiguration.GetStructVariable(name);
        if (_sensor3Type != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    /// <summary>
    /// Encoders 1 and 2 use the same mapping name, IncrementalEncoderIndex. Each is resolved inside
    /// its own encoder-type entry, so the two fields hold different variables.
    /// </summary>
    private bool InitIncrementalEncoder1Index()
    {
      bool isInitialized = false;
      if (_incrementalEncoder1Type != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.IncrementalEncoderIndex);
        _incrementalEncoder1Index = _incrementalEncoder1Type.GetStructVariable(name);
        if (_incrementalEncoder1Index != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    private bool InitIncrementalEncoder2Index()
    {
      bool isInitialized = false;
      if (_incrementalEncoder2Type != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.IncrementalEncoderIndex);
        _incrementalEncoder2Index = _incrementalEncoder2Type.GetStructVariable(name);
        if (_incrementalEncoder2Index != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    /// <summary>
    /// Resolves the analog encoder's index member inside the analog encoder-type entry, using its
    /// own mapping name.
    /// </summary>
    private bool InitAnalogIncrementalEncoderIndex()
    {
      bool isInitialized = false;
      if (_analogIncrementalEncoderType != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.AnalogIncrementalEncoderIndex);
        _analogIncrementalEncoderIndex = _analogIncrementalEncoderType.GetStructVariable(name);
        if (_analogIncrementalEncoderIndex != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    /// <summary>
    /// The control-structure entry must be found before its main-sensor member is looked up. The
    /// left-to-right order of &amp; guarantees this.
    /// </summary>
    private bool InitControlStructure()
    {
      bool isInitialized = true;
      return isInitialized &
             SearchParameter(DcsDeviceDrive.ControlStructure.Index, DcsDeviceDrive.ControlStructure.SubIndex, out _controlStructure) &
             InitControlStructureMainSensor();
    }

    private bool InitControlStructureMainSensor()
    {
      bool isInitialized = false;
      if (_controlStructure != null)
      {
        string name = MappingDefinition.GetTypeUniqueId(typeof(SensorMappingDefinitionItem), SensorMappingType.MainSensor);
        _mainSensor = _controlStructure.GetStructVariable(name);
        if (_mainSensor != null)
        {
          isInitialized = true;
        }
      }

      return isInitialized;
    }

    /// <summary>
    /// The out parameter is assigned on every path. A missing dictionary gives false with a null
    /// entry, and so does an entry the dictionary cannot find.
    /// </summary>
    private bool SearchParameter(ushort index, byte subIndex, out ParameterEntryProxy parameterEntry)
    {
      bool isCompleted = false;
      if (ParameterDictionary != null)
      {
        parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
        if (parameterEntry != null)
        {
          isCompleted = true;
        }
      }
      else
      {
        parameterEntry = null;
      }
      return isCompleted;
    }

    /// <summary>
    /// Returns false when device infos are missing or do not report the SSI value. Otherwise it
    /// returns the withIndex flag reported by the device infos.
    /// </summary>
    private bool HasSsiAbsoluteEncoderIndex()
    {
      bool isApplicable = false;
      bool withIndex;
      if (StartupWizardDeviceInfos != null &&
          StartupWizardDeviceInfos.HasSsiAbsoluteEncoderIndex(out withIndex))
      {
        isApplicable = withIndex;
      }

      return isApplicable;
    }

    #endregion
  }
}
