using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Cia402StateMachine;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;
using System;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.QuickControl
{
  /// <summary>
  /// ViewModel for the device control quick panel
  /// </summary>
  /// <version>20100413</version>
  public class QuickControlViewModel : UiElementViewModel
  {
    /// <summary>
    /// Either dependency may be null; every use below checks for null, and the button then simply
    /// never updates.
    /// </summary>
    private readonly AxisProxy _axisProxy;

    private readonly AxisStatusManagerProxy _statusManager;
    #region Private member

    /// <summary>
    /// ICommand for the button click event which enables and disables the drive
    /// </summary>
    private ICommand _buttonEnableDisableClickedCommand;

    /// <summary>
    /// content text of the enable and disable button control
    /// </summary>
    private string _contentButtonEnable;

    /// <summary>
    /// true if the enable and disable button control is enabled, otherwise false
    /// </summary>
    private bool _isEnabledButtonEnable;

    /// <summary>
    /// resource dictionary containing all control specified resources
    /// </summary>
    private ResourceDictionary _resourceDictionary;
    #endregion

    #region Public methods
    /// <summary>
    /// constructor for the view model
    /// </summary>
    public QuickControlViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager)
      : base("QuickControlViewModel")
    {
      SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
      this._axisProxy = axisProxy;
      this._statusManager = statusManager;
      // Initialize resources here, since the labels are read in every mode
      this.InitResources();
    }
    #endregion

    #region Public getter / setter
    /// <summary>
    /// getter and setter for the ContentButtonEnable property
    /// </summary>
    public string ContentButtonEnable
    {
      set
      {
        _contentButtonEnable = value;
        this.OnPropertyChanged("ContentButtonEnable");
      }
      get
      {
        return _contentButtonEnable;
      }
    }

    /// <summary>
    /// getter and setter for the IsEnabledButtonEnable property
    /// </summary>
    public bool IsEnabledButtonEnable
    {
      set
      {
        _isEnabledButtonEnable = value;
        this.OnPropertyChanged("IsEnabledButtonEnable");
      }
      get
      {
        return _isEnabledButtonEnable;
      }
    }

    /// <summary>
    /// getter for the label enable
    /// </summary>
    private string LabelEnable
    {
      get
      {
        // Labels come from the resource dictionary loaded in the constructor; a missing key yields null.
        if (this._resourceDictionary.Contains(ResourceKeys.LabelEnableKey))
        {
          return (string)this._resourceDictionary[ResourceKeys.LabelEnableKey];
        }
        return null;
      }
    }

    /// <summary>
    /// getter for the label failed device enabling
    /// </summary>
    private string LabelFailedEnablingDevice
    {
      get
      {
        if (this._resourceDictionary.Contains(ResourceKeys.LabelFailedEnablingDeviceKey))
        {
          return (string)this._resourceDictionary[ResourceKeys.LabelFailedEnablingDeviceKey];
        }
        return null;
      }
    }

    /// <summary>
    /// getter for the label disable
    /// </summary>
    private string LabelDisable
    {
      get
      {
        if (this._resourceDictionary.Contains(ResourceKeys.LabelDisableKey))
        {
          return (string)this._resourceDictionary[ResourceKeys.LabelDisableKey];
        }
        return null;
      }
    }

    /// <summary>
    /// getter for the label failed device disabling
    /// </summary>
    private string LabelFailedDisablingDevice
    {
      get
      {
        if (this._resourceDictionary.Contains(ResourceKeys.LabelFailedDisablingDeviceKey))
        {
          return (string)this._resourceDictionary[ResourceKeys.LabelFailedDisablingDeviceKey];
        }
        return null;
      }
    }

    /// <summary>
    /// getter for the ButtonEnableDisableClicked event
    /// </summary>
    public ICommand ButtonClickedEnableDisable
    {
      get
      {
        if (_buttonEnableDisableClickedCommand == null)
        {
          // The command can always execute; whether clicking does anything is decided by the
          // device state read at click time.
          _buttonEnableDisableClickedCommand = new DelegateCommand(this.OnButtonEnableDisableClicked, () => true);
        }
        return this._buttonEnableDisableClickedCommand;
      }
    }
    #endregion

    #region Private members
    private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
    {
      if (_statusManager != null && args != null)
      {
        // The communication event carries only the new communication status, so the current device
        // state is read from the status manager.
        this.UpdateControlButtons(args.NewStatus, this._statusManager.Cia402DeviceState);
      }
    }

    private void OnCia402DeviceStateChanged(object sender, Cia402DeviceStateChangedEventArgs args)
    {
      if (this._statusManager != null && this._axisProxy != null && args != null)
      {
        CommunicationStatus communicationStatus = this._axisProxy.CommunicationStatus;
        // Likewise the device state event is combined with the axis proxy's current communication
        // status.
        this.UpdateControlButtons(communicationStatus, args.NewDeviceState);
      }
    }

    /// <summary>
    /// initializes the resources
    /// </summary>
    private void InitResources()
    {
      this._resourceDictionary = new ResourceDictionary
      {
        Source = new Uri(string.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name), UriKind.RelativeOrAbsolute)
      };
    }

    /// <summary>
    /// initializes all controls
    /// </summary>
    private void InitControls()
    {
      if (_statusManager != null && this._axisProxy != null)
      {
        this.UpdateControlButtons(this._axisProxy.CommunicationStatus, _statusManager.Cia402DeviceState);
      }
    }

    /// <summary>
    /// registers the events for the commands
    /// </summary>
    private void RegisterEvents()
    {
      // Check whether the drive did respond
      if (this._axisProxy != null)
      {
        this._axisProxy.CommunicationStateChanged += this.OnCommunicationStateChanged;
      }
      // Check whether the device control status could be updated
      if (_statusManager != null)
      {
        this._statusManager.Cia402DeviceStateChanged += this.OnCia402DeviceStateChanged;
      }
    }

    /// <summary>
    /// unregisters the events for the commands
    /// </summary>
    private void UnregisterEvents()
    {
      // Check whether the drive did respond
      if (this._axisProxy != null)
      {
        this._axisProxy.CommunicationStateChanged -= this.OnCommunicationStateChanged;
      }
      // Check whether the device control status could be updated
      if (_statusManager != null)
      {
        this._statusManager.Cia402DeviceStateChanged -= this.OnCia402DeviceStateChanged;
      }
    }

    /// <summary>
    /// updates the state of the control buttons
    /// </summary>
    private void UpdateControlButtons(CommunicationStatus communicationStatus, Cia402DeviceState deviceState)
    {
      this.UpdateEnableButtonState(communicationStatus, deviceState);
    }

    /// <summary>
    /// updates the state of the enable button
    /// </summary>
    private void UpdateEnableButtonState(CommunicationStatus communicationStatus, Cia402DeviceState deviceState)
    {
      // Check whether the device is online for changing device control status
      if (CommunicationStatus.Unknown == communicationStatus || CommunicationStatus.Paused == communicationStatus ||
          CommunicationStatus.Offline == communicationStatus || Cia402DeviceState.Fault == deviceState)
      {
        this.IsEnabledButtonEnable = false;
      }
      else
      {
        this.IsEnabledButtonEnable = true;
        // The caption is only changed for enabled, stopped or disabled states; other states keep
        // the previous caption while the button stays clickable.
        if (Cia402DeviceState.Enabled == deviceState || Cia402DeviceState.Stopped == deviceState)
        {
          this.ContentButtonEnable = this.LabelDisable;
      }
        else if (Cia402DeviceState.Disabled == deviceState)
        {
          this.ContentButtonEnable = this.LabelEnable;
        }
      }
    }

    /// <summary>
    /// checks if the button enable/disable clicked event should be executed
    /// </summary>
    private void OnButtonEnableDisableClicked()
    {
      // State is read fresh from the drive instead of relying on the cached button state; if the
      // read fails it stays Unknown and nothing is sent.
      Cia402DeviceState deviceState = Cia402DeviceState.Unknown;
      if (this._axisProxy != null)
      {
        this._axisProxy.GetDeviceState(ref deviceState);
      // Disabled toggles to enabled; enabled or stopped toggles to disabled, and a failed request
      // shows an error with the matching label.
      if (Cia402DeviceState.Disabled == deviceState)
      {
          if (!this._axisProxy.SetDeviceState(Cia402DeviceState.Enabled))
          {
            DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedEnablingDevice);
          }
        }
        else if (Cia402DeviceState.Enabled == deviceState || Cia402DeviceState.Stopped == deviceState)
        {
          if (!this._axisProxy.SetDeviceState(Cia402DeviceState.Disabled))
          {
            DaltelixMessageBox.Show(MessageType.Error, this.LabelFailedDisablingDevice);
          }
      }
      }
    }

    #endregion

    #region Public members

    /// <summary>
    /// shows this element
    /// </summary>
    /// <returns>true if the element is shown,
    ///    false otherwise</returns>
    public override bool Show()
    {
      bool success = base.Show();
      if (this._statusManager != null && this._axisProxy != null)
      {
        // Button state is refreshed before subscribing so the view is correct even if no event
        // arrives while shown.
        this.UpdateControlButtons(this._axisProxy.CommunicationStatus, this._statusManager.Cia402DeviceState);
      }
      // Events are registered on every Show and removed on every Hide, so Show and Hide must stay
      // paired to avoid duplicate handlers.
      this.RegisterEvents();
      return success;
    }

    /// <summary>
    /// initializes this element
    /// </summary>
    /// <param name="source">the ui element which calls this method,
    ///    can be a HardwareArea or a ParameterTable instance</param>
    /// <param name="mode">Defines the intialization mode</param>
    /// <returns>true if the element was initialized,
    ///    false otherwise</returns>
    public override bool Initialize(object source, UiElementInitializeMode mode)
    {
      bool success;

      // The help id and initial button state are only set up in maximized mode.
      if (mode == UiElementInitializeMode.Maximized)
      {
      // Set the help identifier
      this.SetHelpId(0x20, 0x02, 0x00);
      // Initialize the controls
      this.InitControls();
        success = base.Initialize(source, mode);
      }
      else
      {
        success = base.Initialize(source, mode); 
      }
      return success;
    }

    /// <summary>
    /// hides this element
    /// </summary>
    /// <returns>true if the element is hide,
    ///    false otherwise</returns>
    public override bool Hide()
    {
      bool success = base.Hide();
      UnregisterEvents();
      return success;
    }
    #endregion
  }
}
