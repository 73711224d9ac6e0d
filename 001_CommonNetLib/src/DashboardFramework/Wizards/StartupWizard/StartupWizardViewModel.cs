/*
 * Runs the drive startup wizard: it takes the axis, controller and terminology mode from its
 * dialog view model and builds its page data. When it is initialized in minimized mode, it loads a
 * filtered parameter dictionary, then inputs/outputs, connectors and units, and hands them to the
 * page data. Later it releases them in the reverse order. Save only proceeds while the device is
 * online and the controller version still matches the one seen at load. It then validates every
 * page, resets input/output functionalities, writes the writable parameters, saves them on the
 * device and clears device errors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.WaitCursor;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Dialogs;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages;
using CommonNetLib.DialogViews.StartupWizard;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.ConfigurationFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using ParameterDictionary = CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard
{
  public class StartupWizardViewModel : WizardViewModel
  {
    #region Constants
    /// <summary>
    /// Passed as the last format argument of the write-failure reason text, so the resource string
    /// can indent its detail lines with it.
    /// </summary>
    private const string LineShift = "   ";
    #endregion

    #region Fields
    private ICommand _toggleSideBarVisibility;
    /// <summary>
    /// Captured by Load and compared in Save, so a controller swapped or updated while the wizard
    /// was open is refused.
    /// </summary>
    private ControllerVersion _controllerVersion;
    #endregion

    #region Constructors
    /// <summary>
    /// The dialog view model is applied before page data is created, so Axis and the label are
    /// already set when CreatePageData runs.
    /// </summary>
    public StartupWizardViewModel(StartupWizardDialogViewModel wizardDialogViewModel)
    {
      InitStartupDialogViewModel(wizardDialogViewModel);
      CreatePageData();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Joins two resource strings with one space between them.
    /// </summary>
    public string NavigationTreeLabel
    {
      get
      {
        return string.Format("{0} {1}",
          ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelStartup],
          ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelSteps]);
      }
    }

    public ICommand ToggleSideBarVisibility
    {
      get
      {
        // Created lazily on first access and always executable.
        return _toggleSideBarVisibility ??
               (_toggleSideBarVisibility = new DelegateCommand(OnToggleSideBarVisibility, () => true));
      }
    }

    public StartupWizardDialogViewModel WizardDialogViewModel { get; private set; }

    public ParameterDictionaryProxy ParameterDictionary { get; private set; }

    public InputsOutputsProxy InputsOutputs { get; private set; }

    public ConnectorsProxy Connectors { get; private set; }

    public ParameterUnitsProxy ParameterUnits { get; private set; }
    #endregion

    #region Methods
    private void OnToggleSideBarVisibility()
    {
      if (SideBar.IsVisible)
      {
        SideBar.Hide();
      }
      else
      {
        SideBar.Show();
      }
    }

    /// <summary>
    /// Keeps the wizard label in step with the axis; subscribed in InitLabel.
    /// </summary>
    private void OnLabelChanged(object sender, LabelChangedEventArgs e)
    {
      Label = e.Label;
    }

    /// <summary>
    /// Returns false with a null entry when there is no dictionary or the index/sub-index pair is
    /// not found.
    /// </summary>
    protected bool SearchParameter(ushort index, byte subIndex,
      out ParameterDictionary.ParameterEntryProxy parameterEntry)
    {
      var status = false;
      if (ParameterDictionary != null)
      {
        parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
        if (parameterEntry != null)
        {
          status = true;
        }
      }
      else
      {
        parameterEntry = null;
      }
      return status;
    }

    /// <summary>
    /// Used only by IsDeviceOnline to pick a parameter for a probing read; it is false when the
    /// dictionary is missing or empty.
    /// </summary>
    private bool GetFirstParameter(out ParameterDictionary.ParameterEntryProxy parameterEntry)
    {
      var status = false;
      if (ParameterDictionary != null)
      {
        parameterEntry = ParameterDictionary.GetFirstParameter();
        {
          if (parameterEntry != null)
          {
            status = true;
          }
        }
      }
      else
      {
        parameterEntry = null;
      }
      return status;
    }

    /// <summary>
    /// Drive and help data go to the page data before its groups and pages are created, because
    /// they are handed on only when a group or page is added.
    /// </summary>
    private void CreatePageData()
    {
      var pageData = new StartupWizardPageDataModel();
      pageData.InitDcsDeviceDrive(AxisInfo?.DcsDeviceDrive);
      pageData.InitHelpIdDefinitionsDevice(new HelpIdDefinitionsDevice());
      pageData.CreatePageGroups();
      PageData = pageData;
    }

    /// <summary>
    /// A null argument leaves WizardDialogViewModel unset, so InitControllerAxis and InitLabel then
    /// skip their work.
    /// </summary>
    private void InitStartupDialogViewModel(StartupWizardDialogViewModel wizardDialogViewModel)
    {
      if (wizardDialogViewModel != null)
      {
        WizardDialogViewModel = wizardDialogViewModel;
      }

      InitControllerAxis();
      InitLabel();
    }

    /// <summary>
    /// Subscribes to LabelChanged, so later renames of the axis reach this wizard through
    /// OnLabelChanged.
    /// </summary>
    private void InitLabel()
    {
      if (Axis != null)
      {
        Label = Axis.Label;
        Axis.LabelChanged += OnLabelChanged;
      }
    }

    private void InitControllerAxis()
    {
      if (WizardDialogViewModel != null)
      {
        Axis = WizardDialogViewModel.Axis;
        Controller = WizardDialogViewModel.Controller;
        TerminologyMode = WizardDialogViewModel.TerminologyMode;
      }
    }

    /// <summary>
    /// Returns false if any proxy fails to load, and then no parameters are read. A failed version
    /// query leaves the previously stored version in place while still returning true.
    /// </summary>
    public bool Load()
    {
      var status = false;
      if (CreateStartupParameterDictionary())
      {
        ReadStartupParameters();

        ControllerVersion controllerVersion;
        if (GetControllerVersion(out controllerVersion))
        {
          _controllerVersion = controllerVersion;
        }

        status = true;
      }
      return status;
    }

    /// <summary>
    /// Paused communication is not trusted as offline. The device is probed with a single online
    /// read of the first dictionary parameter, and the temporary parameter is deleted afterwards.
    /// Online, Info, Warning and Error all count as connected; any other status counts as offline.
    /// </summary>
    private bool IsDeviceOnline()
    {
      var isOnline = false;
      if ((Axis != null) && (Axis.StatusManager != null))
      {
        var status = Axis.StatusManager.CommunicationStatus;
        switch (status)
        {
          case CommunicationStatus.Paused:
            ParameterDictionary.ParameterEntryProxy firstParameter;
            if (GetFirstParameter(out firstParameter))
            {
              var parameter = Axis.CreateParameter(firstParameter.Index, firstParameter.SubIndex);
              if (parameter != null)
              {
                isOnline = Axis.ReadParameter(parameter, ReadAccessMode.Online);
                Axis.DeleteParameter(parameter);
              }
            }
            break;

          case CommunicationStatus.Online:
          case CommunicationStatus.Info:
          case CommunicationStatus.Warning:
          case CommunicationStatus.Error:
            isOnline = true;
            break;

          default:
            break;
        }
      }
      return isOnline;
    }

    /// <summary>
    /// The steps run in a fixed order, and each write step runs only if the previous one succeeded.
    /// Functionality resets come before parameter writes, which come before the device-wide save.
    /// ClearErrors runs once pages pass validation, even when a later step failed. A version query
    /// that fails is treated as a match.
    /// </summary>
    public bool Save()
    {
      var result = false;
      if (IsDeviceOnline())
      {
        using (new WaitCursor())
        {
          var controllerVersionEqual = true;

          ControllerVersion controllerVersion;
          if (GetControllerVersion(out controllerVersion))
          {
            controllerVersionEqual = _controllerVersion.Equals(controllerVersion);
          }

          if (controllerVersionEqual)
          {
            if (CheckAllPagesState())
            {
              result = ResetInputsOutputsFunctionalities();
              if (result)
              {
                result = WriteAllParameters();
              }

              if (result)
              {
                result = SaveAllParameters();
              }

              ClearErrors();
            }
          }
          else
          {
            StartupWizardMessageDialog.ShowErrorControllerVersionMismatch(this);
          }
        }
      }
      else
      {
        StartupWizardMessageDialog.ShowErrorNoConnection(this);
      }
      return result;
    }

    /// <summary>
    /// The dictionary counts as loaded only if the axis startup filter can also be applied to it. A
    /// dictionary created while the filter fails stays assigned.
    /// </summary>
    private bool LoadParameterDictionary()
    {
      var status = false;
      if (Axis != null)
      {
        ParameterDictionary = Axis.CreateParameterDictionary();
        if ((ParameterDictionary != null) && (ParameterDictionary.SetParameterFilter(Axis.StartupFilter, true)))
        {
          status = true;
        }
      }
      return status;
    }

    /// <summary>
    /// Releases any connectors held from an earlier load first. If there is no axis, or that
    /// release fails, nothing is loaded and the result is still true.
    /// </summary>
    private bool LoadConnectors()
    {
      var status = true;
      if ((Axis != null) && (ReleaseConnectors()))
      {
        var connectors = Axis.CreateConnectors();
        if ((connectors != null) && (ParameterDictionary != null))
        {
          Connectors = connectors;
          status = connectors.ConnectParameterDictionary(ParameterDictionary);
        }
      }
      return status;
    }

    /// <summary>
    /// Same pattern as LoadConnectors: earlier units are released first, and a missing axis yields
    /// true without loading anything.
    /// </summary>
    private bool LoadUnits()
    {
      var status = true;
      if ((Axis != null) && (ReleaseUnits()))
      {
        var units = Axis.CreateUnits();
        if ((units != null) && (ParameterDictionary != null))
        {
          ParameterUnits = units;
          status = ParameterUnits.ConnectParameterDictionary(ParameterDictionary);
        }
      }
      return status;
    }

    /// <summary>
    /// Runs right after the dictionary is loaded, and binds the new inputs/outputs proxy to that
    /// dictionary.
    /// </summary>
    private bool LoadInputsOutputs()
    {
      var status = true;
      if ((Axis != null) && (ReleaseInputsOutputs()))
      {
        var inputsOutputs = Axis.CreateInputsOutputs();
        if (inputsOutputs != null)
        {
          InputsOutputs = inputsOutputs;
          status = inputsOutputs.ConnectParameterDictionary(ParameterDictionary);
        }
      }
      return status;
    }

    /// <summary>
    /// The entries are copied into a list and read online in one batch call. Static units are reset
    /// only after the values have arrived.
    /// </summary>
    private void ReadStartupParameters()
    {
      if ((ParameterDictionary != null) && (Axis != null))
      {
        // Read all required parameters
        var parameters = new List<ParameterDictionary.ParameterEntryProxy>(ParameterDictionary.ParameterEntryItems);
        Axis.ReadParameters(parameters, ReadAccessMode.Online);

        ParameterDictionary.ResetStaticUnits();
      }
    }

    /// <summary>
    /// Asks the axis to persist all parameters. A missing axis or a failed save shows a warning and
    /// returns false.
    /// </summary>
    private bool SaveAllParameters()
    {
      var result = false;
      if (Axis != null)
      {
        result = Axis.SaveAllParameters(false, true);
      }

      if (!result)
      {
        var message = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgFailedSaveAllParameters];
        var reason = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonFailedSaveAllParameters];
        var solution = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.SolutionStartupFailedSaveAllParameters];

        StartupWizardMessageDialog.ShowWarning(this, message, reason, solution);
      }

      return result;
    }

    private void ClearErrors()
    {
      if (Axis != null)
      {
        Axis.ClearDevice();
      }
    }

    /// <summary>
    /// Shows the generic wizard message dialog when any page is invalid.
    /// </summary>
    private bool CheckAllPagesState()
    {
      var result = CanFinish();
      if (!result)
      {
        StartupWizardMessageDialog.Show(this);
      }

      return result;
    }

    /// <summary>
    /// Walks the page tree depth-first. A StartupWizardPageViewModel is judged by IsValid alone,
    /// while any other element is judged through its child elements. Example: a group whose
    /// children are pages A (valid) and B (invalid) yields false, and the walk stops at B.
    /// </summary>
    private bool ValidatePages(IEnumerable<UiElementViewModel> pageItems)
    {
      var result = true;
      foreach (var pageItem in pageItems)
      {
        var startupWizardPage = pageItem as StartupWizardPageViewModel;
        if (startupWizardPage != null)
        {
          if (startupWizardPage.IsValid)
          {
            continue;
          }
          result = false;
          break;
        }

        result = ValidatePages(pageItem.ChildElements);
        if (!result)
        {
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Without page data nothing can finish. Otherwise every page group must pass ValidatePages.
    /// </summary>
    private bool CanFinish()
    {
      var result = false;
      if (PageData != null)
      {
        result = true;
        foreach (var pageGroupItem in PageData.PageGroupItems)
        {
          var pageItems = pageGroupItem.PageItems;
          if (!ValidatePages(pageItems))
          {
            result = false;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Stops at the first failed write and names that parameter in the failure reason. Parameters
    /// that are not writable, CTO parameters and ignore-list entries are skipped, and skipped
    /// entries count as success.
    /// </summary>
    private bool WriteAllParameters()
    {
      var result = false;
      var message = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgFailedWritingParameter];
      var reason = string.Empty;
      var ignoreList = CreateIgnoreList();

      if ((ParameterDictionary != null) && (Axis != null) && (ParameterDictionary.ParameterEntryItems != null))
      {
        foreach (var parameterEntryProxy in ParameterDictionary.ParameterEntryItems)
        {
          result = true;
          if (parameterEntryProxy.IsWritable && 
            !parameterEntryProxy.IsCtoParameter && 
            !ShouldParameterBeIgnored(ignoreList, parameterEntryProxy))
          {
            if (!Axis.WriteParameter(parameterEntryProxy, WriteAccessMode.Online))
            {
              reason = WriteParameterErrorReasonMsg(parameterEntryProxy);
              result = false;
              break;
            }
          }
        }
      }

      if (!result)
      {
        var solution = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.SolutionWriteParameterFailed];
        StartupWizardMessageDialog.Show(this, message, reason, solution);
      }

      return result;
    }

    /// <summary>
    /// Combines the parameters that the pages currently report as invalid with ones that are never
    /// written.
    /// </summary>
    private HashSet<CANopenObject> CreateIgnoreList()
    {
      var list = new HashSet<CANopenObject>();
      AddActualIgnorableParameters(list);
      AddAlwaysIgnorableParameters(list);
      return list;
    }

    /// <summary>
    /// Pages first add their invalid parameters, then get a pass over the whole set to filter it
    /// against valid parameters. The second step therefore sees what every page added in the first.
    /// </summary>
    private void AddActualIgnorableParameters(HashSet<CANopenObject> ignoreList)
    {
      if (PageData != null)
      {
        GetInvalidParameters(ignoreList);
        FilterInvalidParametersWithValidParameters(ignoreList);
      }
    }

    /// <summary>
    /// Each page of each group adds its own entries to the shared set.
    /// </summary>
    public override void GetInvalidParameters(HashSet<CANopenObject> invalidParameters)
    {
      foreach (var pageGroup in PageData.PageGroupItems)
      {
        foreach (var page in pageGroup.PageItems)
        {
          page.GetInvalidParameters(invalidParameters);
        }
      }
    }

    public override void FilterInvalidParametersWithValidParameters(HashSet<CANopenObject> invalidParameters)
    {
      foreach (var pageGroup in PageData.PageGroupItems)
      {
        foreach (var page in pageGroup.PageItems)
        {
          page.FilterInvalidParametersWithValidParameters(invalidParameters);
        }
      }
    }

    /// <summary>
    /// The drive's rated torque is always in the ignore list, so WriteAllParameters never writes
    /// it.
    /// </summary>
    private void AddAlwaysIgnorableParameters(HashSet<CANopenObject> parameters)
    {
      var drive = AxisInfo.DcsCanOpenDrive;
      parameters.Add(drive.RatedTorque);
    }

    /// <summary>
    /// The resource text takes eight arguments in this order: newline, tab, index, sub-index,
    /// label, value, unit and LineShift. The value and unit come from the entry in default format.
    /// </summary>
    private static string WriteParameterErrorReasonMsg(ParameterDictionary.ParameterEntryProxy parameterEntryProxy)
    {
      var reason = string.Empty;
      if (parameterEntryProxy != null)
      {
        var valueString = string.Empty;
        var unitString = string.Empty;
        parameterEntryProxy.GetValue(ref valueString, ref unitString, ValueFormat.Default);
        reason = string.Format((string) ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonWriteParameterFailed],
          Environment.NewLine,
          '\t',
          parameterEntryProxy.Index,
          parameterEntryProxy.SubIndex,
          parameterEntryProxy.Label,
          valueString,
          unitString,
          LineShift);
      }
      return reason;
    }

    /// <summary>
    /// Returns true, meaning skip, when either argument is null. The lookup key is built from the
    /// entry's index and sub-index with 0 as the third argument.
    /// </summary>
    private bool ShouldParameterBeIgnored(HashSet<CANopenObject> ignoreList, ParameterDictionary.ParameterEntryProxy parameterEntryProxy)
    {
      var result = true;
      if ((parameterEntryProxy != null) && (ignoreList != null))
      {
        result = ignoreList.Contains(new CANopenObject(parameterEntryProxy.Index, parameterEntryProxy.SubIndex, 0));
      }
      return result;
    }

    /// <summary>
    /// The analog reset runs only after the digital reset succeeds. Each of these reset steps shows
    /// its own message when it fails.
    /// </summary>
    private bool ResetInputsOutputsFunctionalities()
    {
      var result = ResetDigitalInputsOutputsFunctionalities();
      if (result)
      {
        result = ResetAnalogInputsOutputsFunctionalities();
      }
      return result;
    }

    /// <summary>
    /// Without an axis the result is false and the failure message is shown.
    /// </summary>
    private bool ResetDigitalInputsOutputsFunctionalities()
    {
      var result = false;
      if (Axis != null)
      {
        var inputsOutputs = Axis.InputsOutputs;

        // A null InputsOutputs counts as success; a failed input reset returns false and
        // skips the outputs.
        result = true;
        if (inputsOutputs != null)
        {
          result = ResetDigitalInputsFunctionalities(inputsOutputs.DigitalInputItems) &&
                   ResetDigitalOutputsFunctionalities(inputsOutputs.DigitalOutputItems);
        }
      }

      if (!result)
      {
        var reason = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonResetDigitalIOFunctionalityFailed];
        StartupWizardMessageDialog.Show(this, reason);
      }

      return result;
    }

    /// <summary>
    /// Mirrors the digital reset for analog inputs and outputs, with its own failure message.
    /// </summary>
    private bool ResetAnalogInputsOutputsFunctionalities()
    {
      var result = false;
      if (Axis != null)
      {
        var inputsOutputs = Axis.InputsOutputs;

        result = true;
        if (inputsOutputs != null)
        {
          result = ResetAnalogInputsFunctionalities(inputsOutputs.AnalogInputItems) &&
                   ResetAnalogOutputsFunctionalities(inputsOutputs.AnalogOutputItems);
        }
      }

      if (!result)
      {
        var reason = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonResetAnalogIOFunctionalityFailed];
        StartupWizardMessageDialog.Show(this, reason);
      }

      return result;
    }

    /// <summary>
    /// Only outputs whose functionality differs get a reset, and the first failed reset ends the
    /// loop with false.
    /// </summary>
    private bool ResetDigitalOutputsFunctionalities(IEnumerable<DigitalOutputProxy> digitalOutputItems)
    {
      var result = true;
      if (digitalOutputItems != null)
      {
        foreach (var digitalOutput in digitalOutputItems)
        {
          var parameter = digitalOutput.FunctionalitySelectionParameter;
          if (IsDifferentFunctionality(parameter))
          {
            result = ResetFunctionality(parameter);
          }

          if (!result)
          {
            break;
          }
        }
      }
      return result;
    }

    private bool ResetAnalogOutputsFunctionalities(IEnumerable<AnalogOutputProxy> analogOutputItems)
    {
      var result = true;
      if (analogOutputItems != null)
      {
        foreach (var analogOutput in analogOutputItems)
        {
          var parameter = analogOutput.FunctionalitySelectionParameter;
          if (IsDifferentFunctionality(parameter))
          {
            result = ResetFunctionality(parameter);
          }

          if (!result)
          {
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Compares the dictionary value with the value from a view connection to the same index and
    /// sub-index; the connection is released afterwards. Any missing piece or failed read leaves
    /// the result true, so the functionality is then reset.
    /// </summary>
    private bool IsDifferentFunctionality(IParameterModel functionalityParameter)
    {
      var isDifferent = true;
      long connected = 0, original = 0;
      var parameterName = string.Empty;

      if ((Axis != null) && (ParameterDictionary != null) && (functionalityParameter != null))
      {
        var parameter = ParameterDictionary.SearchParameter(functionalityParameter.Index, functionalityParameter.SubIndex);
        ViewConnectedParameterProxy connectedParameter;
        if ((parameter != null) && (Axis.ConnectParameter(functionalityParameter.Index, functionalityParameter.SubIndex, out connectedParameter)))
        {
          if (parameter.GetValue(ref original, ref parameterName) && connectedParameter.GetValue(ref connected, ref parameterName))
          {
            if (connected == original)
            {
              isDifferent = false;
            }
          }
          Axis.DisconnectParameter(connectedParameter);
        }
      }

      return isDifferent;
    }

    /// <summary>
    /// Sets the value to 255 and writes it online; this succeeds only if both the set and the write
    /// succeed.
    /// </summary>
    private bool ResetFunctionality(IParameterModel parameter)
    {
      var result = false;

      if ((Axis != null) && (parameter != null) && parameter.SetValue(255L))
      {
        result = Axis.WriteParameter(parameter as ParameterDictionary.ParameterEntryProxy, WriteAccessMode.Online);
      }

      return result;
    }

    /// <summary>
    /// Same loop as the output reset: the first failed reset stops it with false.
    /// </summary>
    private bool ResetDigitalInputsFunctionalities(IEnumerable<DigitalInputProxy> digitalInputItems)
    {
      var result = true;
      if (digitalInputItems != null)
      {
        foreach (var digitalInput in digitalInputItems)
        {
          var parameter = digitalInput.FunctionalitySelectionParameter;
          if (IsDifferentFunctionality(parameter))
          {
            result = ResetFunctionality(parameter);
          }

          if (!result)
          {
            break;
          }
        }
      }
      return result;
    }

    private bool ResetAnalogInputsFunctionalities(IEnumerable<AnalogInputProxy> analogInputItems)
    {
      var result = true;
      if (analogInputItems != null)
      {
        foreach (var analogInput in analogInputItems)
        {
          var parameter = analogInput.FunctionalitySelectionParameter;
          if (IsDifferentFunctionality(parameter))
          {
            result = ResetFunctionality(parameter);
          }

          if (!result)
          {
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Loading order matters: the dictionary must exist before inputs/outputs, connectors and units
    /// are bound to it. The first failure stops the chain.
    /// </summary>
    private bool CreateStartupParameterDictionary()
    {
      var result = LoadParameterDictionary();
      if (result)
      {
        result = LoadInputsOutputs();
      }

      if (result)
      {
        result = LoadConnectors();
      }

      if (result)
      {
        result = LoadUnits();
      }

      return result;
    }

    /// <summary>
    /// Releases in the reverse of the load order. Any release that fails keeps the remaining
    /// proxies, including the dictionary, held.
    /// </summary>
    private void ReleaseStartupParameterDictionary()
    {
      var result = ReleaseUnits();
      if (result)
      {
        result = ReleaseConnectors();
      }

      if (result)
      {
        result = ReleaseInputsOutputs();
      }

      if (result)
      {
        ReleaseParameterDictionary();
      }
    }

    /// <summary>
    /// True when nothing was held or the release succeeded; false without an axis or when the axis
    /// refuses the release.
    /// </summary>
    private bool ReleaseUnits()
    {
      var result = false;
      if (Axis != null)
      {
        if (ParameterUnits != null)
        {
          if (Axis.ReleaseUnits(ParameterUnits))
          {
            ParameterUnits = null;
            result = true;
          }
        }
        else
        {
          result = true;
        }
      }
      return result;
    }

    private bool ReleaseConnectors()
    {
      var result = false;
      if (Axis != null)
      {
        if (Connectors != null)
        {
          if (Axis.ReleaseConnectors(Connectors))
          {
            Connectors = null;
            result = true;
          }
        }
        else
        {
          result = true;
        }
      }
      return result;
    }

    private bool ReleaseInputsOutputs()
    {
      var result = false;
      if (Axis != null)
      {
        if (InputsOutputs != null)
        {
          if (Axis.ReleaseInputsOutputs(InputsOutputs))
          {
            InputsOutputs = null;
            result = true;
          }
        }
        else
        {
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// The reference is cleared only if the axis accepts the release.
    /// </summary>
    private void ReleaseParameterDictionary()
    {
      if ((Axis != null) && (ParameterDictionary != null) && (Axis.ReleaseParameterDictionary(ParameterDictionary)))
      {
        ParameterDictionary = null;
      }
    }

    /// <summary>
    /// Only minimized mode loads data. In any other mode the result is false, and base.Initialize
    /// is not called because of the short-circuit.
    /// </summary>
    public override bool Initialize(object source, UiElementInitializeMode mode)
    {
      var status = false;
      if (mode == UiElementInitializeMode.Minimized)
      {
        if (Load())
        {
          status = InitializePageData(source, mode);
        }
      }
      return status && base.Initialize(source, mode);
    }

    /// <summary>
    /// The axis and dictionary go to any page data. Connectors, units and inputs/outputs are passed
    /// only when the page data is a StartupWizardPageDataModel, and only then is it initialized.
    /// </summary>
    private bool InitializePageData(object source, UiElementInitializeMode mode)
    {
      var status = true;
      if (PageData != null)
      {
        PageData.InitAxis(Axis);
        PageData.InitParameterDictionary(ParameterDictionary);
        var startupWizardPageData = PageData as StartupWizardPageDataModel;
        if (startupWizardPageData != null)
        {
          startupWizardPageData.InitConnectors(Connectors);
          startupWizardPageData.InitParameterUnits(ParameterUnits);
          startupWizardPageData.InitInputsOutputs(InputsOutputs);
          status = startupWizardPageData.Initialize(source, mode);
        }
      }
      return status;
    }

    /// <summary>
    /// Page data is released before the proxies it was given, and only in minimized mode. The base
    /// release always runs.
    /// </summary>
    public override bool Release(object source, UiElementInitializeMode mode)
    {
      if (mode == UiElementInitializeMode.Minimized)
      {
        ReleasePageData(mode);
        ReleaseStartupParameterDictionary();
      }
      return base.Release(source, mode);
    }

    private void ReleasePageData(UiElementInitializeMode mode)
    {
      if (PageData != null)
      {
        PageData.Release(mode);
      }
    }
    #endregion
    
    #region Overrides of WizardViewModel
    /// <summary>
    /// If the ShowSafetyInstructions option is true, or it cannot be read, the wizard opens on
    /// group 0 page 0 with Finish disabled. Otherwise it opens on page 1 with Finish enabled. With
    /// an axis present, the returned status is that of the option read, not of base.Show.
    /// </summary>
    public override bool Show()
    {
      var status = base.Show();
      var startUp = true;
      if (Header != null)
      {
        Header.Hide();
      }

      if (Axis != null)
      {
        status = Axis.GetOptionValue("ProgramStart", "ShowSafetyInstructions", ref startUp);
      }

      if (startUp)
      {
        ActivatePageGroup(0, 0);
      }
      else
      {
        ActivatePageGroup(0, 1);
      }

      if (Footer != null)
      {
        Footer.EnableFinishButton(!startUp);
      }

      return status;
    }
    #endregion
  }
}
