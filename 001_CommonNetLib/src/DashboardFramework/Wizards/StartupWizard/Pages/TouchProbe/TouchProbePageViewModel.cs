/*
 * Drives the touch-probe page of the startup wizard. When initialized in Minimized mode, it builds
 * the main-sensor and digital-input handlers, creates a TouchProbeHandler that connects the
 * touch-probe parameters, and gives all three handlers one shared mapping definition. It then
 * binds four combo view models to the state, mode, source and trigger parameters. Changes to
 * state, source and trigger refresh a message telling whether the chosen source (a digital input
 * or the main sensor) lacks the configuration it needs. They also refresh whether the both-edges
 * trigger is allowed. Show reloads the combo data and repeats both refreshes.
 */
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Controls;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Handlers;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.PageData.Infos;
using CommonNetLib.ManagedProxy.ConfigurationFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using System.Windows;
using ResourceKeys = CommonNetLib.Themes.ResourceKeys;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe
{
  public class TouchProbePageViewModel : StartupWizardPageViewModel
  {
    #region private Fields

    /// <summary>
    /// Created on first access. ConnectViewModelsWithParameters shares this one instance with all
    /// three handlers, so configuring it once affects every lookup.
    /// </summary>
    private IOMappingDefinition _mappingDefinition;
    /// <summary>
    /// Filled by InitTouchProbeTriggerEnumerationDefinition and then handed to the touch-probe
    /// handler.
    /// </summary>
    private EnumerationDefinition _triggerEnumerationDefinition;
    private ParameterComboViewModel _touchProbeStateViewModel;
    private ParameterComboViewModel _touchProbeModeViewModel;
    private ParameterComboViewModel _touchProbeSourceViewModel;
    private TouchProbeTriggerParameterComboViewModel _touchProbeTriggerViewModel;
    private string _messageLabel;
    private bool _isMessageVisible;
    private bool _isInformationMessage;
    private bool _isWarningMessage;

    #endregion

    #region constructor

    /// <summary>
    /// Only sets the automation id and the texts. Handlers and parameters are connected later, in
    /// Initialize.
    /// </summary>
    public TouchProbePageViewModel()
    {
      InitAutomationId();
      InitLabelDescription();
    }

    #endregion

    #region handler

    private TouchProbeHandler TouchProbeHandler { get; set; }
    
    private MainSensorHandler MainSensorHandler { get; set; }

    private DigitalInputHandler DigitalInputHandler { get; set; }

    #endregion

    #region public properties

    public IOMappingDefinition MappingDefinition
    {
      get { return _mappingDefinition ?? (_mappingDefinition = new IOMappingDefinition()); }
    }

    public EnumerationDefinition TriggerEnumerationDefinition
    {
      get { return _triggerEnumerationDefinition ?? (_triggerEnumerationDefinition = new EnumerationDefinition()); }
    }

    /// <summary>
    /// Each combo is created on first access, hides its own label, and is parented to this page.
    /// </summary>
    public ParameterComboViewModel TouchProbeStateViewModel
    {
      get { return _touchProbeStateViewModel ?? (_touchProbeStateViewModel = CreateParameterComboViewModel()); }
    }
    
    public ParameterComboViewModel TouchProbeModeViewModel
    {
      get { return _touchProbeModeViewModel ?? (_touchProbeModeViewModel = CreateParameterComboViewModel()); }
    }
    
    public ParameterComboViewModel TouchProbeSourceViewModel
    {
      get { return _touchProbeSourceViewModel ?? (_touchProbeSourceViewModel = CreateParameterComboViewModel()); }
    }
    
    public TouchProbeTriggerParameterComboViewModel TouchProbeTriggerViewModel
    {
      get { return _touchProbeTriggerViewModel ?? (_touchProbeTriggerViewModel = CreateTouchProbeTriggerParameterComboViewModel()); }
    }

    /// <summary>
    /// Returns an empty string until the handler exists and the state parameter has a label.
    /// </summary>
    public string StateLabel
    {
      get
      {
        string stateLabel = string.Empty;
        if (TouchProbeHandler?.TouchProbeState?.Label != null)
        {
          stateLabel = TouchProbeHandler.TouchProbeState.Label;
        }
        return stateLabel;
      }
    }
    
    public string ModeLabel
    {
      get
      {
        string modeLabel = string.Empty;
        if (TouchProbeHandler?.TouchProbeMode != null)
        {
          modeLabel = TouchProbeHandler.TouchProbeMode.Label;
        }
        return modeLabel;
      }
    }
    
    public string SourceLabel
    {
      get
      {
        string sourceLabel = string.Empty;
        if (TouchProbeHandler?.TouchProbeSource != null)
        {
          sourceLabel = TouchProbeHandler.TouchProbeSource.Label;
        }
        return sourceLabel;
      }
    }
    
    public string TriggerLabel
    {
      get
      {
        string triggerLabel = string.Empty;
        if (TouchProbeHandler?.TouchProbeTrigger != null)
        {
          triggerLabel = TouchProbeHandler.TouchProbeTrigger.Label;
        }
        return triggerLabel;
      }
    }
    
    public string MessageLabel
    {
      get { return _messageLabel; }
      set
      {
        _messageLabel = value;
        OnPropertyChanged("MessageLabel");
      }
    }
    
    public bool IsMessageVisible
    {
      get { return _isMessageVisible; }
      set
      {
        _isMessageVisible = value;
        OnPropertyChanged("IsMessageVisible");
      }
    }
    
    public bool IsInformationMessage
    {
      get { return _isInformationMessage; }
      set
      {
        _isInformationMessage = value;
        OnPropertyChanged("IsInformationMessage");
      }
    }
    
    public bool IsWarningMessage
    {
      get { return _isWarningMessage; }
      set
      {
        _isWarningMessage = value;
        OnPropertyChanged("IsWarningMessage");
      }
    }

    #endregion public properties

    #region override

    #region Menu API for the call of the wizard dialog

    /// <summary>
    /// Only Minimized mode connects parameters and sets the help id and message; other modes go
    /// straight to the base. Because &amp;&amp; short-circuits, base.Initialize is not called when
    /// Init fails.
    /// </summary>
    public override bool Initialize(object source, UiElementInitializeMode mode)
    {
      bool isPageInitialized = true;

      if (mode == UiElementInitializeMode.Minimized)
      {
        isPageInitialized = Init();
        SetHelpId(
          48,
          HelpIdDefinitionsDevice.HelpTargetWizardStartup,
          HelpIdDefinitionsDevice.HelpSubTargetWizardStartupTouchProbe);

        RefreshMessage();
      }

      return isPageInitialized && base.Initialize(source, mode);
    }

    /// <summary>
    /// The handlers must exist before ConnectViewModelsWithParameters assigns their mapping
    /// definition. The both-edges text is read only after the trigger definition has had its chance
    /// to be filled during connection.
    /// </summary>
    private bool Init()
    {
      MainSensorHandler = CreateMainSensorHandler();
      DigitalInputHandler = CreateDigitalInputHandler();
      bool intialized = ConnectViewModelsWithParameters();
      TouchProbeTriggerViewModel.BothEdgesString = TriggerEnumerationDefinition.GetBothEdgesString();
      
      return intialized;
    }

    /// <summary>
    /// init the automation id of the touch probe page
    /// </summary>
    private void InitAutomationId()
    {
      AutomationId = "TouchProbe";
    }

    /// <summary>
    /// Init Description and Title Label
    /// </summary>
    private void InitLabelDescription()
    {
      this.Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelTouchProbeKey];
      Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionTouchProbePage];
    }
    #endregion

    #region InitAlgorithms

    /// <summary>
    /// Virtual, so a derived page can configure a different mapping.
    /// </summary>
    protected virtual void InitTouchProbeMappingDefinitionList()
    {
      TouchProbeMappingConfigurator.Configure(MappingDefinition);
    }

    /// <summary>
    /// Clears both lists before adding, so repeated calls do not duplicate items. It adds four
    /// trigger choices with values 0 to 3. It also adds two proxy items that tie the handler's
    /// positive-edge and negative-edge trigger parameters to positions 0 and 1.
    /// </summary>
    protected virtual EnumerationDefinition InitTouchProbeTriggerEnumerationDefinition()
    {
      TriggerEnumerationDefinition.EnumerationDefinitionItems.Clear();
      TriggerEnumerationDefinition.EnumerationDefinitionItems.Add(
        new EnumerationDefinitionItem(TouchProbeTriggerType.NoEdge, 0, GetResource(ResourceKeys.LabelTriggersNoEdge)));
      
      TriggerEnumerationDefinition.EnumerationDefinitionItems.Add(
        new EnumerationDefinitionItem(TouchProbeTriggerType.PositiveEdge, 1, GetResource(ResourceKeys.LabelTriggersPositiveEdge)));
      
      TriggerEnumerationDefinition.EnumerationDefinitionItems.Add(
        new EnumerationDefinitionItem(TouchProbeTriggerType.NegativeEdge, 2, GetResource(ResourceKeys.LabelTriggersNegativeEdge)));
      TriggerEnumerationDefinition.EnumerationDefinitionItems.Add(
        new EnumerationDefinitionItem(TouchProbeTriggerType.BothEdges, 3, GetResource(ResourceKeys.LabelTriggersBothEdges)));

      TriggerEnumerationDefinition.ProxyDefinitionItems.Clear();
      TriggerEnumerationDefinition.ProxyDefinitionItems.Add(
        new ProxyDefinitionItem(TouchProbeHandler.TouchProbePositiveEdgeTrigger, 0));
      TriggerEnumerationDefinition.ProxyDefinitionItems.Add(
        new ProxyDefinitionItem(TouchProbeHandler.TouchProbeNegativeEdgeTrigger, 1));

      return TriggerEnumerationDefinition;
    }

    /// <summary>
    /// A null parameter is not treated as a failure. The combo stays unbound and true is returned.
    /// </summary>
    private bool InitComboViewModel(ParameterComboViewModel viewModel, IParameterModel structVariableProxy)
    {
      bool isInitialized = true;
      if (structVariableProxy != null)
      {
        isInitialized = viewModel.InitModel(structVariableProxy);
      }

      return isInitialized;
    }
    #endregion

    #region Event management

    /// <summary>
    /// Uses &amp;= so every combo reloads its data even after an earlier one fails.
    /// </summary>
    public override bool Show()
    {
      bool isActivated = base.Show();
      isActivated &= TouchProbeStateViewModel.InitModelData();
      isActivated &= TouchProbeModeViewModel.InitModelData();
      isActivated &= TouchProbeSourceViewModel.InitModelData();
      isActivated &= TouchProbeTriggerViewModel.InitModelData();
      RefreshMessage();
      RefreshPageValidity();
      return isActivated;
    }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// The message is styled as a warning only when it is visible and the touch-probe state is
    /// switched on; otherwise it is styled as information. Without a handler, the message stays
    /// hidden and empty.
    /// </summary>
    private void RefreshMessage()
    {
      bool isVisible = false;
      string message = string.Empty;
      bool isSwitchedOn = false;
      if (TouchProbeHandler != null)
      {
        message = GetMessage(TouchProbeHandler.IsSourceConfiguredForDigitalInput(), out isVisible);
        isSwitchedOn = TouchProbeHandler.IsStateSwitchedOn();
      }

      IsMessageVisible = isVisible;
      MessageLabel = message;
      IsWarningMessage = isVisible && isSwitchedOn;
      IsInformationMessage = !IsWarningMessage;
    }

    /// <summary>
    /// For a digital-input source, the message appears when no digital input has the touch-probe
    /// functionality. For any other source, it appears when the main sensor has no index. The
    /// format argument "\r\n" inserts a line break into the resource text.
    /// </summary>
    private string GetMessage(bool isSourceConfiguredForDigitalInput, out bool isVisible)
    {
      string message = string.Empty;
      isVisible = false;
      if (isSourceConfiguredForDigitalInput)
      {
        if (!DigitalInputHandler.IsOkAsTouchProbeSource())
        {
          message = string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNoDigitalInputConfigured], "\r\n");
          isVisible = true;
        }
      }
      else
      {
        if (!MainSensorHandler.IsMainSensorOkAsTouchProbeSource())
        {
          message = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNoMainSensorWithIndexSignalConfigured];
          isVisible = true;
        }
      }

      return message;
    }

    private ParameterComboViewModel CreateParameterComboViewModel()
    {
      ParameterComboViewModel parameterViewModel = new ParameterComboViewModel {ShowLabel = false};
      parameterViewModel.InitParent(this, false);
      return parameterViewModel;
    }
    
    private TouchProbeTriggerParameterComboViewModel CreateTouchProbeTriggerParameterComboViewModel()
    {
      TouchProbeTriggerParameterComboViewModel parameterViewModel = new TouchProbeTriggerParameterComboViewModel {ShowLabel = false};
      parameterViewModel.InitParent(this, false);
      return parameterViewModel;
    }
    
    protected virtual MainSensorHandler CreateMainSensorHandler()
    {
      return new MainSensorHandler(ParameterDictionary, StartupWizardDeviceInfos, AxisInfo.DcsDeviceDrive);
    }
    
    protected virtual DigitalInputHandler CreateDigitalInputHandler()
    {
      return new DigitalInputHandler(InputsOutputs);
    }
    
    /// <summary>
    /// Order matters here. The mapping is configured before being handed to the handlers, and each
    /// handler receives it before any lookup uses names from it. The trigger definition is attached
    /// to the handler after connection. The result of MainSensorHandler.Init is not added to
    /// isInitialized, so missing sensor parameters show up only through the message.
    /// </summary>
    private bool ConnectViewModelsWithParameters()
    {
      bool isInitialized = true;
      TouchProbeHandler = new TouchProbeHandler();
      InitTouchProbeMappingDefinitionList();
      TouchProbeHandler.MappingDefinition = MappingDefinition;
      DigitalInputHandler.MappingDefinition = MappingDefinition;
      MainSensorHandler.MappingDefinition = MappingDefinition;

      isInitialized &= TouchProbeHandler.ConnectTouchProbeFunction(
        Axis, 
        ParameterDictionary,
        InitTouchProbeTriggerEnumerationDefinition);
      
      TouchProbeHandler.TriggerEnumerationDefinition = TriggerEnumerationDefinition;

      MainSensorHandler.Init();

      // Uses & so all four combos are initialized even if one fails.
      isInitialized &= InitComboViewModel(TouchProbeModeViewModel, TouchProbeHandler.TouchProbeMode) &
                       InitComboViewModel(TouchProbeStateViewModel, TouchProbeHandler.TouchProbeState) &
                       InitComboViewModel(TouchProbeSourceViewModel, TouchProbeHandler.TouchProbeSource) &
                       InitComboViewModel(TouchProbeTriggerViewModel, TouchProbeHandler.TouchProbeTrigger);

      // Change handlers are attached only when the whole connection succeeded.
      if (isInitialized)
      {
        RegisterEvents();
      }

      return isInitialized;
    }

    private void RegisterEvents()
    {
      if(TouchProbeHandler?.TouchProbeSource != null)
      {
        TouchProbeHandler.TouchProbeState.Changed += OnStateChanged;
        TouchProbeHandler.TouchProbeSource.Changed += OnSourceChanged;
        TouchProbeHandler.TouchProbeTrigger.Changed += OnTriggerChanged;
      }
    }
    
    private string GetResource(ResourceKey labelKey)
    {
      return (string)ResourceDictionaries.ResourceDictionary[labelKey];
    }

    /// <summary>
    /// A state change can switch the message between warning and information styles.
    /// </summary>
    private void OnStateChanged(object sender, GenericEventArgs<IParameterModel> e)
    {
      RefreshMessage();
    }
    
    /// <summary>
    /// The source affects both the allowed triggers and which message check applies.
    /// </summary>
    private void OnSourceChanged(object sender, GenericEventArgs<IParameterModel> e)
    {
      RefreshPageValidity();
      RefreshMessage();
    }

    /// <summary>
    /// A trigger change only affects the both-edges validity.
    /// </summary>
    private void OnTriggerChanged(object sender, GenericEventArgs<IParameterModel> e)
    {
      RefreshPageValidity();
    }

    /// <summary>
    /// The page is always marked valid. Only the availability of the both-edges trigger changes
    /// here.
    /// </summary>
    private void RefreshPageValidity()
    {
      TouchProbeTriggerViewModel.BothEdgesValid = IsBothEdgeTriggersValid();
      IsValid = true;
      OnPropertyChanged("IsValid");
    }

    /// <summary>
    /// Both edges are allowed unless the source combo currently selects the main-sensor-index
    /// entry. For example, if that entry sits at index 2 and the combo's selected index is 2, this
    /// returns false.
    /// </summary>
    private bool IsBothEdgeTriggersValid()
    {
      return TouchProbeSourceViewModel.StringValueIndex !=
             TouchProbeSourceViewModel.GetEnumValueIndex("STouchProbeFunctionType_Source", "TPS_MAIN_SENSOR_INDEX");
    }
    #endregion
  }
}
