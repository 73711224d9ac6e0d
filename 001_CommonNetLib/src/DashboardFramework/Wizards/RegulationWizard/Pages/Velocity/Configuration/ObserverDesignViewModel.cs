/*
 * Drives the observer design page of the velocity regulation wizard. It loads the observer's input
 * parameters (stiffness and bandwidth sliders) and output gains (theta, omega, tau) from the
 * regulation tuning manager proxy, and derives three enable flags from the manager, identification
 * and verification states plus the manual-dimension choice. Initialize in Minimized mode fetches
 * parameters and current states, Show attaches four proxy event handlers that keep those states
 * current, and Hide detaches them. The manual-dimension checkbox command updates the local flag
 * and forwards it to the proxy, while the validity of the three gains is combined into IsValid,
 * which in turn gates whether the manual option can be toggled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.Controls.Panels.Classes;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
using CommonNetLib.Themes;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Converters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DialogViews.RegulationWizard;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
  public class ObserverDesignViewModel : UiElementViewModel
  {
    /// <summary>
    /// Matched against TuningParameterProxy.UniqueId when the manager returns the observer's input
    /// parameters; returned parameters with any other id are skipped.
    /// </summary>
    private const string VelocityObserverStiffnessParameterId = "PARAM_VELOCITY_DESIGN_OBSERVER_STIFFNESS";
    private const string VelocityObserverBandwidthParameterId = "PARAM_VELOCITY_DESIGN_OBSERVER_BANDWIDTH";

    /// <summary>
    /// Ids of the observer's output gains, matched the same way against the output parameter list.
    /// </summary>
    private const string VelocityObserverThetaGainParameterId = "PARAM_VELOCITY_DESIGN_OBSERVER_THETA_GAIN";
    private const string VelocityObserverOmegaGainParameterId = "PARAM_VELOCITY_DESIGN_OBSERVER_OMEGA_GAIN";
    private const string VelocityObserverTauGainParameterId = "PARAM_VELOCITY_DESIGN_OBSERVER_TAU_GAIN";


    private ICommand _dimensionManuallyCheckedCommand; 
    /// <summary>
    /// Both flags start true and keep that value until the first state evaluation replaces them,
    /// which requires a non-null RegulationTuningManager.
    /// </summary>
    private bool _isDimensionManuallyEnabled = true;
    private bool _isDesignEnabled;
    private bool _isDimensionManuallyChecked;
    private bool _areDesignParametersEnabled = true;
    private bool _showParametersExpanded;
    private bool _stiffnessVisibility;
    /// <summary>
    /// Field initializers run before the constructor body, so InitStiffnessControl and
    /// InitBandwidthControl configure these default-format instances; the DF_INT fallback in the
    /// property getters is used only if a field is null.
    /// </summary>
    private TuningParameterSliderViewModel _stiffnessViewModel = new TuningParameterSliderViewModel();
    private TuningParameterSliderViewModel _bandwidthViewModel = new TuningParameterSliderViewModel();
    /// <summary>
    /// Created lazily through the gain properties; the constructor's InitGainsControl touches all
    /// three, so each exists with its validity handler attached from construction on.
    /// </summary>
    private ParameterEditViewModel _velocityThetaGainViewModel;
    private ParameterEditViewModel _velocityOmegaGainViewModel;
    private ParameterEditViewModel _velocityTauGainViewModel;
    /// <summary>
    /// Initial states make the design flag evaluate false until real states are read from the
    /// manager.
    /// </summary>
    private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Stopped;
    private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Stopped;
    private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;


    public ObserverDesignViewModel()
      : base("ObserverDesignViewModel")
    {
      InitStiffnessControl();
      InitBandwidthControl();
      InitGainsControl();
    }

    // *** PROPERTIES *** //

    public TuningSystemTypes SystemType { get; set; }
    public TuningControllerTypes ControllerType { get; set; }

    /// <summary>
    /// State mirrors with private setters, written from the proxy getters in InitDesignEnableState
    /// or from the event handlers.
    /// </summary>
    public RegulationTuningManagerState TuningManagerState
    {
      get { return _tuningManagerState; }

      private set
      {
        _tuningManagerState = value;
        OnPropertyChanged("TuningManagerState");
      }
    }

    public SystemIdentificationState TuningIdentificationState
    {
      get { return _tuningIdentificationState; }

      private set
      {
        _tuningIdentificationState = value;
        OnPropertyChanged("TuningIdentificationState");
      }
    }

    public ControlLoopVerificationState TuningVerificationState
    {
      get { return _tuningVerificationState; }

      private set
      {
        _tuningVerificationState = value;
        OnPropertyChanged("TuningVerificationState");
      }
    }

    public bool IsDesignEnabled
    {
      get { return _isDesignEnabled; }
      set
      {
        _isDesignEnabled = value;
        OnPropertyChanged("IsDesignEnabled");
      }
    }

    /// <summary>
    /// Setting this re-reads all states from the proxy and recomputes the enable flags, so checking
    /// it turns design off and parameter editing on.
    /// </summary>
    public bool IsDimensionManuallyChecked
    {
      get { return _isDimensionManuallyChecked; }
      set
      {
        _isDimensionManuallyChecked = value;
        OnPropertyChanged("IsDimensionManuallyChecked");
        InitDesignEnableState();
      }
    }

    public bool IsDimensionManuallyEnabled
    {
      get { return _isDimensionManuallyEnabled; }
      set
      {
        _isDimensionManuallyEnabled = value;
        OnPropertyChanged("IsDimensionManuallyEnabled");
      }
    }

    public bool AreDesignParametersEnabled
    {
      get { return _areDesignParametersEnabled; }
      set
      {
        _areDesignParametersEnabled = value;
        OnPropertyChanged("AreDesignParametersEnabled");
      }
    }

    public bool ShowParametersExpanded
    {
      get { return _showParametersExpanded; }
      set
      {
        _showParametersExpanded = value;
        OnPropertyChanged("ShowParametersExpanded");
      }
    }

    /// <summary>
    /// Taken from the stiffness parameter's IsVisible while input parameters load; stays false if
    /// no stiffness parameter is returned.
    /// </summary>
    public bool StiffnessVisibility
    {
      get { return _stiffnessVisibility; }
      set
      {
        _stiffnessVisibility = value;
        OnPropertyChanged("StiffnessVisibility");
      }
    }

    public ParameterEditViewModel ThetaGainViewModel
    {
      get { return _velocityThetaGainViewModel ?? (_velocityThetaGainViewModel = CreateThetaGainViewModel()); }
    }

    public ParameterEditViewModel OmegaGainViewModel
    {
      get { return _velocityOmegaGainViewModel ?? (_velocityOmegaGainViewModel = CreateOmegaGainViewModel()); }
    }

    public ParameterEditViewModel TauGainViewModel
    {
      get
      {
        return _velocityTauGainViewModel ?? (_velocityTauGainViewModel = CreateTauGainViewModel());
      }
    }

    public TuningParameterSliderViewModel StiffnessViewModel
    {
      get { return _stiffnessViewModel ?? (_stiffnessViewModel = new TuningParameterSliderViewModel(DaltelixTextBox.EDataFormat.DF_INT)); }
    }

    public TuningParameterSliderViewModel BandwidthViewModel
    {
      get { return _bandwidthViewModel ?? (_bandwidthViewModel = new TuningParameterSliderViewModel(DaltelixTextBox.EDataFormat.DF_INT)); }
    }

    /// <summary>
    /// Every use is null-checked; with no manager no parameters load, no events are attached and
    /// the enable flags keep their defaults.
    /// </summary>
    public RegulationTuningManagerProxy RegulationTuningManager { get; set; }


    // *** EVENT HANDLER *** //

    private void OnRegulationTuningManagerStateChanged(object sender, StateChangedEventArgs eventArgs)
    {
      // Each of the three state handlers stores the new state and then recomputes the same three
      // enable flags from all stored states.
      TuningManagerState = eventArgs.State;
      UpdateDesignEnableState();
      UpdateDimensionManuallyState();
      AreDesignParametersEnabled = EvaluateParameterEnableState();
    }

    private void OnSystemIdentificationStateChanged(object sender, IdentificationStateChangedEventArgs args)
    {
      TuningIdentificationState = args.State;
      UpdateDesignEnableState();
      UpdateDimensionManuallyState();
      AreDesignParametersEnabled = EvaluateParameterEnableState();
    }

    private void OnRegulationTuningManagerVerificationStateChanged(object sender, VerificationStateChangedEventArgs eventArgs)
    {
      TuningVerificationState = eventArgs.State;
      UpdateDesignEnableState();
      UpdateDimensionManuallyState();
      AreDesignParametersEnabled = EvaluateParameterEnableState();
    }

    /// <summary>
    /// Design state events may refer to any system and controller pair, so only events whose ids
    /// equal this page's converted types are handled, and of those only the Error state, which
    /// shows the wizard's generic error box.
    /// </summary>
    private void OnControlLoopDesignStateChanged(object sender, DesignStateChangedEventArgs args)
    {
      if (args.SystemId == TuningSystemTypeConverter.ToInt(SystemType) &&
          args.ControllerId == TuningControllerTypeConverter.ToInt(ControllerType))
      {
        if (args.State == ControlLoopDesignState.Error)
        {
          RegulationWizardDialogViewModel.GetWizardDialogViewModel(this).ShowGenericErrorMessageBox();
        }
      }
    }

    /// <summary>
    /// Each gain's validity change recomputes the combined IsValid over all three gains.
    /// </summary>
    private void OnThetaGainValidityChanged(object sender, EventArgs e)
    {
      AreDesignParametersValid();
    }

    private void OnOmegaGainValidityChanged(object sender, EventArgs e)
    {
      AreDesignParametersValid();
    }

    private void OnTauGainValidityChanged(object sender, EventArgs e)
    {
      AreDesignParametersValid();
    }

    /// <summary>
    /// The manual-dimension option requires IsValid, so it is re-evaluated here; for example an
    /// invalid theta gain makes IsValid false and locks the checkbox.
    /// </summary>
    protected override void OnIsValidChanged()
    {
      base.OnIsValidChanged();

      UpdateDimensionManuallyState();
    }


    public ICommand DimensionManuallyCheckedCommand
    {
      // Created once and always executable, since its canExecute returns true.
      get { return _dimensionManuallyCheckedCommand ?? (_dimensionManuallyCheckedCommand = new DelegateCommand<RoutedEventArgs>(OnDimensionManuallyCheckedCommand, e => true)); }
    }

    /// <summary>
    /// Indeterminate checkbox values and calls while the page is not visible are ignored. The local
    /// flag is set before the proxy call and stays set even if the proxy returns false; only a true
    /// result marks the routed event handled.
    /// </summary>
    private void OnDimensionManuallyCheckedCommand(RoutedEventArgs e)
    {
      var checkbox = e.Source as CheckBox;
      if (checkbox != null)
      {
        if (checkbox.IsChecked.HasValue && IsVisible)
        {
          IsDimensionManuallyChecked = checkbox.IsChecked.Value;

          if (RegulationTuningManager != null)
          {
            if (RegulationTuningManager.EnableDesignManualDimension(TuningSystemTypeConverter.ToInt(SystemType),
                                                                    TuningControllerTypeConverter.ToInt(ControllerType),
                                                                    TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Observer), IsDimensionManuallyChecked))
            {
              e.Handled = true;
            }
          }
        }
      }
    }

    #region IUiElementInterface

    /// <summary>
    /// Parameters and states are loaded only in Minimized mode, before the base initialization;
    /// other modes go straight to the base.
    /// </summary>
    public override bool Initialize(object source, UiElementInitializeMode mode)
    {
      if (mode == UiElementInitializeMode.Minimized)
      {
        InitRegulationTuningParameters();
      }

      return base.Initialize(source, mode);
    }

    public override bool Show()
    {
      // Handlers are attached before the base Show and detached again in Hide, so the two calls
      // must stay paired.
      if (RegulationTuningManager != null)
      {
        RegulationTuningManager.StateChanged += OnRegulationTuningManagerStateChanged;
        RegulationTuningManager.SystemIdentificationStateChanged += OnSystemIdentificationStateChanged;
        RegulationTuningManager.ControlLoopVerificationStateChanged += OnRegulationTuningManagerVerificationStateChanged;
        RegulationTuningManager.ControlLoopDesignStateChanged += OnControlLoopDesignStateChanged;
      }
      return base.Show();
    }

    #endregion

    /// <summary>
    /// Inputs and outputs load first, then the manual option; setting IsDimensionManuallyChecked
    /// already runs InitDesignEnableState, so the final call repeats that evaluation.
    /// </summary>
    private void InitRegulationTuningParameters()
    {
      InitDesignInputParameters();
      InitDesignOutputParameters();
      InitDimensionManuallyOption();
      InitDesignEnableState();
    }

    private void InitDimensionManuallyOption()
    {
      if (RegulationTuningManager != null)
      {
        IsDimensionManuallyChecked = RegulationTuningManager.IsDesignManuallyDimensioned(TuningSystemTypeConverter.ToInt(SystemType),
                                                                                         TuningControllerTypeConverter.ToInt(ControllerType),
                                                                                         TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Observer));
      }
    }

    private void InitDesignEnableState()
    {
      if (RegulationTuningManager != null)
      {
        TuningManagerState = RegulationTuningManager.ManagerState;
        TuningIdentificationState = RegulationTuningManager.GetSystemIdentificationState(TuningSystemTypeConverter.ToInt(SystemType));
        TuningVerificationState = RegulationTuningManager.GetControlLoopVerificationState(TuningSystemTypeConverter.ToInt(SystemType), TuningControllerTypeConverter.ToInt(ControllerType));

        UpdateDesignEnableState();
        UpdateDimensionManuallyState();

        AreDesignParametersEnabled = EvaluateParameterEnableState();
      }
    }


    /// <summary>
    /// Output gains are processed only when the proxy call returns true; each matched parameter
    /// gets InitModel before InitModelData.
    /// </summary>
    private void InitDesignOutputParameters()
    {
      var parameters = new List<TuningParameterProxy>();

      if (RegulationTuningManager != null &&
          RegulationTuningManager.GetControllerDesignParameters(TuningSystemTypeConverter.ToInt(SystemType),
                                                                TuningControllerTypeConverter.ToInt(ControllerType),
                                                                TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Observer),
                                                                TuningParameterDirection.Output,
                                                                parameters))
      {
        foreach (TuningParameterProxy parameter in parameters)
        {
          switch (parameter.UniqueId)
          {
            case VelocityObserverThetaGainParameterId:
              {
                ThetaGainViewModel.InitModel(parameter);
                ThetaGainViewModel.InitModelData();
                break;
              }
            case VelocityObserverOmegaGainParameterId:
              {
                OmegaGainViewModel.InitModel(parameter);
                OmegaGainViewModel.InitModelData();
                break;
              }
            case VelocityObserverTauGainParameterId:
              {
                TauGainViewModel.InitModel(parameter);
                TauGainViewModel.InitModelData();
                break;
              }
          }
        }
      }
    }

    /// <summary>
    /// Gain labels are hidden on all three editors.
    /// </summary>
    private void InitGainsControl()
    {
      ThetaGainViewModel.ShowLabel = false;
      OmegaGainViewModel.ShowLabel = false;
      TauGainViewModel.ShowLabel = false;
    }

    private void InitStiffnessControl()
    {
      // Stiffness is an integer slider from 1 to 5 with no unit, labelled soft at the low end and
      // hard at the high end from the resource dictionary.
      StiffnessViewModel.ShowLabel = false;
      StiffnessViewModel.IntValueMin = 1;
      StiffnessViewModel.IntValueMax = 5;
      StiffnessViewModel.Unit = string.Empty;
      StiffnessViewModel.MinLabel = (string)ResourceDictionary[ResourceKeys.LabelSoft];
      StiffnessViewModel.MaxLabel = (string)ResourceDictionary[ResourceKeys.LabelHard];
    }

    private void InitBandwidthControl()
    {
      // Bandwidth uses the same 1 to 5 integer range, labelled low and high.
      BandwidthViewModel.ShowLabel = false;
      BandwidthViewModel.IntValueMin = 1;
      BandwidthViewModel.IntValueMax = 5;
      BandwidthViewModel.Unit = string.Empty;
      BandwidthViewModel.MinLabel = (string)ResourceDictionary[ResourceKeys.LabelLow];
      BandwidthViewModel.MaxLabel = (string)ResourceDictionary[ResourceKeys.LabelHigh];
    }

    private void InitDesignInputParameters()
    {
      var parameters = new List<TuningParameterProxy>();

      if (RegulationTuningManager != null)
      {
        // Unlike the output load, the result of this call is ignored and whatever the list holds
        // afterwards is processed, possibly nothing.
        RegulationTuningManager.GetControllerDesignParameters(TuningSystemTypeConverter.ToInt(SystemType),
                                                              TuningControllerTypeConverter.ToInt(ControllerType),
                                                              TuningControllerDesignTypeConverter.ToInt(TuningControllerDesignTypes.Observer), TuningParameterDirection.Input, parameters);

        foreach (TuningParameterProxy parameter in parameters)
        {
          switch (parameter.UniqueId)
          {
            case VelocityObserverStiffnessParameterId:
              {
                StiffnessViewModel.InitModel(parameter);
                // Visibility is copied between InitModel and InitModelData, taken directly from
                // the proxy parameter.
                StiffnessVisibility = parameter.IsVisible;
                StiffnessViewModel.InitModelData();
                break;
              }
            case VelocityObserverBandwidthParameterId:
              {
                BandwidthViewModel.InitModel(parameter);
                BandwidthViewModel.InitModelData();
                break;
              }
          }
        }
      }
    }

    private void UpdateDesignEnableState()
    {
      // Design needs a running manager, identification Finished, no verification in progress and
      // manual dimensioning off; for example a running manager with identification still Started
      // gives false.
      IsDesignEnabled = TuningManagerState != RegulationTuningManagerState.Stopped &&
                        TuningIdentificationState == SystemIdentificationState.Finished &&
                        TuningVerificationState != ControlLoopVerificationState.Started &&
                        !IsDimensionManuallyChecked;
    }

    private void UpdateDimensionManuallyState()
    {
      // Unlike design, any identification state except Started is accepted (Undefined or
      // Finished), but the gains must also be valid.
      IsDimensionManuallyEnabled = TuningManagerState != RegulationTuningManagerState.Stopped &&
                                   TuningIdentificationState != SystemIdentificationState.Started &&
                                   TuningVerificationState != ControlLoopVerificationState.Started && IsValid;
    }

    private bool EvaluateParameterEnableState()
    {
      // Same state conditions as the manual option, without IsValid, plus manual dimensioning
      // checked; because design requires it unchecked, this flag and IsDesignEnabled are never
      // both true.
      return TuningManagerState != RegulationTuningManagerState.Stopped &&
             TuningIdentificationState != SystemIdentificationState.Started &&
             TuningVerificationState != ControlLoopVerificationState.Started && IsDimensionManuallyChecked;
    }


    #region IUiElementInterface

    public override bool Hide()
    {
      // Detaches exactly the four handlers attached in Show.
      if (RegulationTuningManager != null)
      {
        RegulationTuningManager.StateChanged -= OnRegulationTuningManagerStateChanged;
        RegulationTuningManager.SystemIdentificationStateChanged -= OnSystemIdentificationStateChanged;
        RegulationTuningManager.ControlLoopVerificationStateChanged -= OnRegulationTuningManagerVerificationStateChanged;
        RegulationTuningManager.ControlLoopDesignStateChanged -= OnControlLoopDesignStateChanged;
      }
      return base.Hide();
    }

    #endregion

    /// <summary>
    /// Each gain factory attaches its own validity handler, and all three handlers recompute the
    /// same combined result.
    /// </summary>
    private ParameterEditViewModel CreateThetaGainViewModel()
    {
      var viewModel = new ParameterEditViewModel();
      viewModel.IsValidChanged += OnThetaGainValidityChanged;

      return viewModel;
    }
    
    private ParameterEditViewModel CreateOmegaGainViewModel()
    {
      var viewModel = new ParameterEditViewModel();
      viewModel.IsValidChanged += OnOmegaGainValidityChanged;

      return viewModel;
    }

    private ParameterEditViewModel CreateTauGainViewModel()
    {
      var viewModel = new ParameterEditViewModel();
      viewModel.IsValidChanged += OnTauGainValidityChanged;

      return viewModel;
    }

    private void AreDesignParametersValid()
    {
      // Reading the three gain properties creates any editor still missing, so this never sees a
      // null editor.
      IsValid = ThetaGainViewModel.IsValid && OmegaGainViewModel.IsValid && TauGainViewModel.IsValid;
    }
  }
}
