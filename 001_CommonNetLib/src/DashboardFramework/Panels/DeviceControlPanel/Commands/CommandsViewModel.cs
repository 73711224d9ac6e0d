/*
 * Lets the user send drive state commands to one axis and keeps seven command buttons enabled or
 * disabled to match both the link's communication status and the drive's reported state. Button
 * clicks go through DelegateCommand handlers to a DeviceControlCommands helper. Enable flags are
 * set by UpdateButtonEnableState and UpdateStateOfDrive, which read a Cia402StateOfDrive helper.
 * Both helpers are created on first use, set up by Initialize in Maximized mode and torn down by
 * Release. Show starts state updates and subscribes to events, and Hide stops them and
 * unsubscribes, so Show and Hide are expected in pairs.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands.Definitions;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands
{
   public sealed class CommandsViewModel : UiElementViewModel
   {
      /// <summary>
      /// The three proxies are taken from the constructor as given and may be null; the event and
      /// button code checks _axisProxy, but the helpers are always built from it.
      /// </summary>
      private readonly AxisProxy _axisProxy;
      private readonly AxisStatusManagerProxy _statusManager;
      private readonly ParameterViewConnectionManagerProxy _connectionManager;

      /// <summary>
      /// Both helper fields stay null until their wrapping property is first read; use the
      /// properties, not these fields, so the helper is created.
      /// </summary>
      private DeviceControlCommands _deviceControlCommands;
      private Cia402StateOfDrive _stateOfDrive;

      #region Train of ICommands

      /// <summary>
      /// Each command is created once, on the first read of its property, and then reused.
      /// </summary>
      private ICommand _buttonShutdownClickedCommand;
      private ICommand _buttonSwitchOnClickedCommand;
      private ICommand _buttonDisableVoltageClickedCommand;
      private ICommand _buttonQuickStopClickedCommand;
      private ICommand _buttonDisableOperationClickedCommand;
      private ICommand _buttonEnableOperationClickedCommand;
      private ICommand _buttonFaultResetClickedCommand;

      #endregion

      public CommandsViewModel(AxisProxy axisProxy,
         AxisStatusManagerProxy statusManager,
         ParameterViewConnectionManagerProxy connectionManager) 
         : base("CommandsViewModel")
      {
         _axisProxy = axisProxy;
         _statusManager = statusManager;
         _connectionManager = connectionManager;

         // SetHelpId takes its numbers as given; they are passed through unchanged.
         SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
         SetHelpId(32, 2, 0, 0);

         // The enable flags below start true, so this sets them from the current communication
         // status before the panel is shown. If that status counts as live, it also reads
         // Cia402StateOfDrive.State, which creates the state helper before Initialize has run.
         InitControls();
      }

      #region IsEnabled region

      /// <summary>
      /// Each setter raises PropertyChanged on every assignment, even when the value does not
      /// change. So a full refresh notifies all seven buttons.
      /// </summary>
      private bool _isEnabledButtonShutdown = true;
      public bool IsEnabledButtonShutdown
      {
         get { return _isEnabledButtonShutdown; }
         set
         {
            _isEnabledButtonShutdown = value;
            OnPropertyChanged("IsEnabledButtonShutdown");
         }
      }

      private bool _isEnabledButtonSwitchOn = true;
      public bool IsEnabledButtonSwitchOn
      {
         get { return _isEnabledButtonSwitchOn; }
         set
         {
            _isEnabledButtonSwitchOn = value;
            OnPropertyChanged("IsEnabledButtonSwitchOn");
         }
      }

      private bool _isEnabledButtonDisableVoltage = true;
      public bool IsEnabledButtonDisableVoltage
      {
         get { return _isEnabledButtonDisableVoltage; }
         set
         {
            _isEnabledButtonDisableVoltage = value;
            OnPropertyChanged("IsEnabledButtonDisableVoltage");
         }
      }

      private bool _isEnabledButtonQuickStop = true;
      public bool IsEnabledButtonQuickStop
      {
         get { return _isEnabledButtonQuickStop; }
         set
         {
            _isEnabledButtonQuickStop = value;
            OnPropertyChanged("IsEnabledButtonQuickStop");
         }
      }

      private bool _isEnabledButtonDisableOperation = true;
      public bool IsEnabledButtonDisableOperation
      {
         get { return _isEnabledButtonDisableOperation; }
         set
         {
            _isEnabledButtonDisableOperation = value;
            OnPropertyChanged("IsEnabledButtonDisableOperation");
         }
      }

      private bool _isEnabledButtonEnableOperation = true;
      public bool IsEnabledButtonEnableOperation
      {
         get { return _isEnabledButtonEnableOperation; }
         set
         {
            _isEnabledButtonEnableOperation = value;
            OnPropertyChanged("IsEnabledButtonEnableOperation");
         }
      }

      private bool _isEnabledButtonFaultReset = true;
      public bool IsEnabledButtonFaultReset
      {
         get { return _isEnabledButtonFaultReset; }
         set
         {
            _isEnabledButtonFaultReset = value;
            OnPropertyChanged("IsEnabledButtonFaultReset");
         }
      }

      #endregion

      private DeviceControlCommands DeviceControlCommands
      {
         // Built on first access from the axis and connection proxies. Initialize and Release in
         // Maximized mode act on this same instance.
         get { return _deviceControlCommands ?? (_deviceControlCommands = new DeviceControlCommands(_axisProxy, _connectionManager)); }
      }

      private Cia402StateOfDrive Cia402StateOfDrive
      {
         // Built on first access and shared by the button logic, the StateOfDrive property and the
         // Changed event subscription.
         get { return _stateOfDrive ?? (_stateOfDrive = new Cia402StateOfDrive(_axisProxy, _connectionManager)); }
      }

      /// <summary>
      /// The drive state the buttons follow; the state machine section of the panel marks it.
      /// </summary>
      public EStateOfDrive StateOfDrive
      {
         // Has no backing field of its own, so bindings only see a new value when
         // UpdateStateOfDrive raises the StateOfDrive change.
         get { return Cia402StateOfDrive.State; }
      }

      #region ICommand properties

      public ICommand ButtonShutdownClickedCommand
      {
         // CanExecute always returns true, so whether a click is allowed is shown only by the
         // matching IsEnabledButton property, not by the command.
         get { return _buttonShutdownClickedCommand ?? (_buttonShutdownClickedCommand = new DelegateCommand(OnButtonShutdownClicked, () => { return true; })); }
      }

      public ICommand ButtonSwitchOnClickedCommand
      {
         get { return _buttonSwitchOnClickedCommand ?? (_buttonSwitchOnClickedCommand = new DelegateCommand(OnButtonSwitchOnClicked, () => { return true; })); }
      }

      public ICommand ButtonDisableVoltageClickedCommand
      {
         get { return _buttonDisableVoltageClickedCommand ?? (_buttonDisableVoltageClickedCommand = new DelegateCommand(OnButtonDisableVoltageClicked, () => { return true; })); }
      }

      public ICommand ButtonQuickStopClickedCommand
      {
         get { return _buttonQuickStopClickedCommand ?? (_buttonQuickStopClickedCommand = new DelegateCommand(OnButtonQuickStopClicked, () => { return true; })); }
      }

      public ICommand ButtonDisableOperationClickedCommand
      {
         get { return _buttonDisableOperationClickedCommand ?? (_buttonDisableOperationClickedCommand = new DelegateCommand(OnButtonDisableOperationClicked, () => { return true; })); }
      }

      public ICommand ButtonEnableOperationClickedCommand
      {
         get { return _buttonEnableOperationClickedCommand ?? (_buttonEnableOperationClickedCommand = new DelegateCommand(OnButtonEnableOperationClicked, () => { return true; })); }
      }

      public ICommand ButtonFaultResetClickedCommand
      {
         get { return _buttonFaultResetClickedCommand ?? (_buttonFaultResetClickedCommand = new DelegateCommand(OnButtonFaultResetClicked, () => { return true; })); }
      }

      #endregion

      #region Events

      private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
      {
         // The new status from the event is used rather than reading the proxy again.
         UpdateControlButtons(args.NewStatus);
      }

      private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
      {
         // Reads the current status from the axis instead of using the event data, so the buttons
         // follow communication status first and drive state second.
         if (_axisProxy != null)
         {
            UpdateControlButtons(_axisProxy.CommunicationStatus);
         }
      }

      /// <summary>
      /// Passes the reported state straight to UpdateStateOfDrive, so the communication status is
      /// not checked on this path.
      /// </summary>
      private void OnCia402StateOfDriveChanged(object sender, GenericEventArgs<EStateOfDrive> args)
      {
         if (args != null)
         {
            UpdateStateOfDrive(args.Parameter);
         }
      }

      #endregion

      private void InitControls()
      {
         if (_axisProxy != null)
         {
            UpdateControlButtons(_axisProxy.CommunicationStatus);
         }
      }

      public override bool Initialize(object source, UiElementInitializeMode mode)
      {
         bool ok = true;
         // Helpers are set up only for the maximized panel. With &=, Cia402StateOfDrive.Initialize
         // still runs when the commands helper fails, and the result is false if either one fails.
         if (UiElementInitializeMode.Maximized == mode)
         {
            ok = DeviceControlCommands.Initialize();
            ok &= Cia402StateOfDrive.Initialize();
         }

         // The base element is initialized only when both helpers succeeded. Otherwise the failure
         // is returned and base initialization is skipped.
         if (ok)
         {
            base.Initialize(source, mode);
         }

         return ok;
      }

      private void RegisterEvents()
      {
         if (_axisProxy != null)
         {
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
         }
         // This subscription is not guarded by a null check, because the property always returns
         // an instance.
         Cia402StateOfDrive.Changed += OnCia402StateOfDriveChanged;
      }

      public override bool Release(object source, UiElementInitializeMode mode)
      {
         // Mirrors Initialize: helpers are released only in Maximized mode. The base Release runs
         // in every mode, and its result is returned.
         if (UiElementInitializeMode.Maximized == mode)
         {
            DeviceControlCommands.Release();
            Cia402StateOfDrive.Release();
         }

         return base.Release(source, mode);
      }

      private void UnregisterEvents()
      {
         // Each removal is guarded the same way as its registration, and removing a handler that
         // was never added does nothing.
         if (_axisProxy != null)
         {
            _axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;
         }
         if (_statusManager != null)
         {
            _statusManager.Cia402DeviceStateChanged -= OnCia402DeviceStateChanged;
         }
         Cia402StateOfDrive.Changed -= OnCia402StateOfDriveChanged;
      }

      public override bool Show()
      {
         // Each later step runs only if everything before it succeeded, so a failed base Show
         // leaves updates stopped and events unregistered.
         bool ok = base.Show();
         if (ok)
         {
            // Sets the buttons from the last known drive state before live updates start.
            UpdateStateOfDrive(Cia402StateOfDrive.State);
            
            ok &= Cia402StateOfDrive.StartUpdate();
         }

         if (ok && _axisProxy != null)
         {
            // Runs after the drive state pass, so an Unknown, Paused or Offline link overrides it
            // and disables every button.
            UpdateControlButtons(_axisProxy.CommunicationStatus);
         }

         if (ok)
         {
            // Handlers are added last, after the buttons have their first values. Each successful
            // Show adds one more subscription, so it must be paired with Hide.
            RegisterEvents();
         }

         return ok;
      }

      public override bool Hide()
      {
         // A failed base Hide leaves state updates running and handlers attached.
         bool ok = base.Hide();
         if (ok)
         {
            ok &= Cia402StateOfDrive.StopUpdate();
         }

         if (ok)
         {
            // Unsubscribes only after StopUpdate succeeded.
            UnregisterEvents();
         }

         return ok;
      }

      private void UpdateControlButtons(CommunicationStatus communicationStatus)
      {
         UpdateButtonEnableState(communicationStatus);
      }

      /// <summary>
      /// Any status other than Unknown, Paused or Offline counts as live, and the
      /// buttons then follow the drive state. Those three always disable every button, whatever the
      /// drive reports.
      /// </summary>
      private void UpdateButtonEnableState(CommunicationStatus communicationStatus)
      {
         if ((CommunicationStatus.Unknown == communicationStatus) ||
             (CommunicationStatus.Paused == communicationStatus) ||
             (CommunicationStatus.Offline == communicationStatus))
         {
            IsEnabledButtonShutdown = false;
            IsEnabledButtonSwitchOn = false;
            IsEnabledButtonDisableVoltage = false;
            IsEnabledButtonQuickStop = false;
            IsEnabledButtonDisableOperation = false;
            IsEnabledButtonEnableOperation = false;
            IsEnabledButtonFaultReset = false;
         }
         else
         {
            // Reads the drive state again instead of taking one as a parameter, so this always
            // uses the helper's latest state.
            UpdateStateOfDrive(Cia402StateOfDrive.State);
         }
      }

      private void UpdateStateOfDrive(EStateOfDrive state)
      {
         // Raised before the switch so the displayed state refreshes even for a state with no case
         // below, where every button flag is left as it was.
         OnPropertyChanged("StateOfDrive");
         switch (state)
         {
            // Every button is disabled here, as it is for a lost link.
            case EStateOfDrive.NotReadyToSwitchOn:
               IsEnabledButtonShutdown = false;
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonDisableVoltage = false;
               IsEnabledButtonQuickStop = false;
               IsEnabledButtonDisableOperation = false;
               IsEnabledButtonEnableOperation = false;
               IsEnabledButtonFaultReset = false;
               break;

            // Only Shutdown is enabled in this state.
            case EStateOfDrive.SwitchOnDisabled:
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonDisableVoltage = false;
               IsEnabledButtonQuickStop = false;
               IsEnabledButtonDisableOperation = false;
               IsEnabledButtonEnableOperation = false;
               IsEnabledButtonFaultReset = false;
               IsEnabledButtonShutdown = true;
               break;

            // For example, in this state only Switch On and Disable Voltage end up true, and the
            // other five are set false.
            case EStateOfDrive.ReadyToSwitchOn:
               IsEnabledButtonShutdown = false;
               IsEnabledButtonDisableOperation = false;
               IsEnabledButtonEnableOperation = false;
               IsEnabledButtonFaultReset = false;

               IsEnabledButtonQuickStop = false;
               IsEnabledButtonSwitchOn = true;
               IsEnabledButtonDisableVoltage = true;
               break;

            // Shutdown, Disable Voltage and Enable Operation are enabled here. Switch On, Disable
            // Operation, Fault Reset and Quick Stop are disabled.
            case EStateOfDrive.SwitchedOn:
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonDisableOperation = false;
               IsEnabledButtonFaultReset = false;

               IsEnabledButtonQuickStop = false;
               IsEnabledButtonDisableVoltage = true;
               IsEnabledButtonShutdown = true;
               IsEnabledButtonEnableOperation = true;
               break;

            // Four buttons stay live in this state: Disable Voltage, Quick Stop, Disable Operation
            // and Shutdown.
            case EStateOfDrive.OperationEnabled:
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonEnableOperation = false;
               IsEnabledButtonFaultReset = false;

               IsEnabledButtonDisableVoltage = true;
               IsEnabledButtonQuickStop = true;
               IsEnabledButtonDisableOperation = true;
               IsEnabledButtonShutdown = true;
               break;

            // Only Disable Voltage and Enable Operation remain available while a quick stop is
            // active.
            case EStateOfDrive.QuickStopActive:
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonFaultReset = false;
               IsEnabledButtonDisableOperation = false;

               IsEnabledButtonQuickStop = false;
               IsEnabledButtonShutdown = false;
               IsEnabledButtonDisableVoltage = true;
               IsEnabledButtonEnableOperation = true;
               break;

            // This case and Fault set the same flags, leaving Fault Reset as the only enabled
            // button.
            case EStateOfDrive.FaultReactionActive:
               IsEnabledButtonShutdown = false;
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonDisableVoltage = false;
               IsEnabledButtonQuickStop = false;
               IsEnabledButtonDisableOperation = false;
               IsEnabledButtonEnableOperation = false;
               IsEnabledButtonFaultReset = true;
               break;

            case EStateOfDrive.Fault:
               IsEnabledButtonShutdown = false;
               IsEnabledButtonSwitchOn = false;
               IsEnabledButtonDisableVoltage = false;
               IsEnabledButtonQuickStop = false;
               IsEnabledButtonDisableOperation = false;
               IsEnabledButtonEnableOperation = false;
               IsEnabledButtonFaultReset = true;
               break;
         }
      }

      #region ICommand handler

      /// <summary>
      /// Each handler forwards one click to the matching DeviceControlCommands method. This may
      /// create that helper if it was not already created, and the handler does not check the
      /// result.
      /// </summary>
      private void OnButtonShutdownClicked()
      {
         DeviceControlCommands.Shutdown();
      }

      private void OnButtonSwitchOnClicked()
      {
         DeviceControlCommands.SwitchOn();
      }

      private void OnButtonDisableVoltageClicked()
      {
         DeviceControlCommands.DisableVoltage();
      }

      private void OnButtonQuickStopClicked()
      {
         DeviceControlCommands.QuickStop();
      }

      private void OnButtonDisableOperationClicked()
      {
         DeviceControlCommands.DisableOperation();
      }

      private void OnButtonEnableOperationClicked()
      {
         DeviceControlCommands.EnableOperation();
      }

      private void OnButtonFaultResetClicked()
      {
         DeviceControlCommands.FaultReset();
      }

      #endregion

   }
}
