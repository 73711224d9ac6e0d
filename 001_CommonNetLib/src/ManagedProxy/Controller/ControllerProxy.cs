using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Controller.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.OptionsManager;
using CommonNetLib.ManagedProxy.ParameterFilterManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.PrivateParameterManager;
using CommonNetLib.ManagedProxy.PrivateParameterManager.Events;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.UserLevelManager;
using CommonNetLib.ManagedProxy.UserLevelManager.Events;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.Controller
{
	/// <summary>
	/// Proxy for one drive controller. Every member checks that its collaborator is set before
	/// using it and falls back to false, null, empty or a default status instead of throwing. That
	/// lets the proxy be queried before the Init* methods or InitCallbackInterface have run, and
	/// after ResetCallbackInterface.
	/// </summary>
	public class ControllerProxy : IInteropCallbackInit
  {
    // Private parameter Unique IDs
    private const string PrivateParameterStationId = @"StationId";
    /// <summary>
    /// These keys must match the UniqueId values the private parameter manager reports.
    /// OnPrivateParameterEvent compares against them to decide which event to raise.
    /// </summary>
    private const string PrivateParameterPositionAddr = @"PositionAddr";
    /// <summary>
    /// Read through GetIdentifier. No change event is raised for this key.
    /// </summary>
    private const string PrivateParameterIdentifier = @"Identifier";
    /// <summary>
    /// A change to this key is raised as LabelChanged, not as a separate name event. Label itself
    /// is still read from the callback, not from this parameter.
    /// </summary>
    private const string PrivateParameterName = @"Name";
    /// <summary>
    /// Read through GetDeviceName. No change event is raised for this key.
    /// </summary>
    private const string PrivateParameterDeviceName = @"DeviceName";

    // External components
    private IControllerProxyCallback _proxyCallback;            // controller callback object
    /// <summary>
    /// Created lazily on first access to DcsCanOpenCommunication. It stays null until then.
    /// </summary>
    private DcsCanOpenCommunication _dcsCanopenCommunication;   // CANopen communication

    // internal components
    private ControllerStatusManagerProxy _statusManager;                              // controller state manager
    /// <summary>
    /// Null until InitOptionsProvider. Every option getter and setter returns false while it is
    /// null.
    /// </summary>
    private OptionsProviderProxy _optionsProvider;                                    // Options provider
    /// <summary>
    /// Its PrivateParameterChanged event is subscribed in InitPrivateParameterManager. It is never
    /// unsubscribed in this class.
    /// </summary>
    private PrivateParameterManagerProxy _privateParameterManager;                    // private parameter manager
    /// <summary>
    /// Null until InitHelpSinkProvider. ShowHelp and RefreshDynamicHelp return false until then.
    /// </summary>
    private HelpSinkProviderProxy _helpSinkProvider;                                  // controller specific help sink provider
    /// <summary>
    /// Replaced by CreateControllerParameterDictionary. It is set to null only after the connection
    /// manager confirms the delete.
    /// </summary>
    private ParameterDictionaryProxy _parameterDictionary;                            // shared pointer to the parameter dictionary
    /// <summary>
    /// Applied again by SetDefaultParameterFilter every time the dictionary is reloaded.
    /// </summary>
    private ParameterFilterProxy _parameterFilter;                                    // shared pointer to the current applied parameter filter
    /// <summary>
    /// Named-filter operations go through this manager. Handle-based filter operations go through
    /// the dictionary instead.
    /// </summary>
    private ParameterFilterManagerProxy _parameterFilterManager;                      // parameter filter manager
    /// <summary>
    /// Supplies the active user level label and creates parameter filters. Its three events are
    /// subscribed once, in InitUserLevelManager.
    /// </summary>
    private UserLevelManagerProxy _userLevelManager;                                  // user level manager
    /// <summary>
    /// Both dictionary creation and deletion depend on this manager. So do all connect and
    /// disconnect calls.
    /// </summary>
    private ParameterViewConnectionManagerProxy _parameterViewConnectionManager;      // connection manager for the parameter view/model
    /// <summary>
    /// Readonly and initialized here, so it is never null. The null checks against it therefore
    /// always pass.
    /// </summary>
    private readonly List<AxisProxy> _axisProxyList = new List<AxisProxy>();                          // internal list of axis proxies
    /// <summary>
    /// Created lazily by the first Connect call. The Disconnect calls do nothing and return false
    /// until a Connect has created it.
    /// </summary>
    private System.Threading.Mutex _parameterViewConnectionMutex;                     // mutex for multi threaded communication


    /// <summary>
    /// Gets the label. This is the name of the controller the user wants to see.
    /// </summary>
    /// <value>
    /// The label.
    /// </value>
    public string Label
    {
      // Returns an empty string when no callback is set or the callback reports failure. The
      // reference value is then discarded.
      get
      {
        // Stays empty if the callback is missing or GetLabel fails.
        var label = string.Empty;
        // No callback means the proxy is not yet bound, so the label stays empty.
        if (_proxyCallback != null)
        {
          // Temporary buffer for the ref call. It is copied to label only on success.
          var stringRef = string.Empty;
          // The callback's return value decides whether the buffer is trusted.
          if (_proxyCallback.GetLabel(ref stringRef))
            label = stringRef;
        }
        // Never null. Callers get an empty string instead.
        return label;
      }
    }

    /// <summary>
    /// Gets the controller identifier
    /// </summary>
    public string Identifier
    {
      // Read from the private parameter manager on every access. Empty when the manager is missing
      // or the lookup fails.
      get
      {
        // Result when the lookup does not succeed.
        var identifier = string.Empty;
        // Buffer for the ref call. It is used only if GetIdentifier succeeds.
        var identifierStringRef = string.Empty;
        if (GetIdentifier(ref identifierStringRef))
          identifier = identifierStringRef;

        // Never null.
        return identifier;
      }
    }

    /// <summary>
    /// Gets the controller name
    /// </summary>
    public string Name
    {
      // Comes from the "Name" private parameter, not from the callback label.
      get
      {
        // Result when the lookup does not succeed.
        var name = string.Empty;
        // Buffer for the ref call. It is used only on success.
        var nameStringRef = string.Empty;
        if (GetName(ref nameStringRef))
          name = nameStringRef;

        // Never null.
        return name;
      }
    }

    /// <summary>
    /// Gets the device name
    /// </summary>
    public string DeviceName
    {
      // Comes from the "DeviceName" private parameter.
      get
      {
        // Result when the lookup does not succeed.
        var deviceName = string.Empty;
        // Buffer for the ref call. It is used only on success.
        var deviceNameStringRef = string.Empty;
        if (GetDeviceName(ref deviceNameStringRef))
          deviceName = deviceNameStringRef;

        // Never null.
        return deviceName;
      }
    }

    /// <summary>
    /// Gets the controller path.
    /// </summary>
    public string ControllerPath
    {
      // Empty when there is no callback or GetControllerPath fails.
      get
      {
        // Result when there is no callback or the call fails.
        var path = string.Empty;
        // Unbound proxy, so the path stays empty.
        if (_proxyCallback != null)
        {
          // Buffer for the ref call.
          var stringRef = string.Empty;
          // The buffer is taken only when the callback reports success.
          if (_proxyCallback.GetControllerPath(ref stringRef))
            path = stringRef;
        }
        // Never null.
        return path;
      }
    }

    /// <summary>
    /// Gets the controller picture.
    /// </summary>
    public string ControllerPicture
    {
      // Empty when there is no callback or GetControllerPicture fails.
      get
      {
        // Result when there is no callback or the call fails.
        var picture = string.Empty;
        // Unbound proxy, so the picture stays empty.
        if (_proxyCallback != null)
        {
          // Buffer for the ref call.
          var stringRef = string.Empty;
          // The buffer is taken only when the callback reports success.
          if (_proxyCallback.GetControllerPicture(ref stringRef))
            picture = stringRef;
        }
        // Never null.
        return picture;
      }
    }

    /// <summary>
    /// Gets the CAN open communication object.
    /// </summary>
    public DcsCanOpenCommunication DcsCanOpenCommunication =>
      _dcsCanopenCommunication ?? (_dcsCanopenCommunication = new DcsCanOpenCommunication());

    /// <summary>
    /// Gets the "Axes" property visible to all. This is a collection of Axis model objects.
    /// </summary>
    public IEnumerable<AxisProxy> Axes { get { return _axisProxyList; } }

    /// <summary>
    /// Gets controller communication status.
    /// </summary>
    public CommunicationStatus CommunicationStatus
    {
      // Reports Disconnected until a status manager has been set.
      get
      {
        // Disconnected is the status shown while no status manager exists.
        var commStatus = CommunicationStatus.Disconnected;
        // With no manager set, the default Disconnected is kept.
        if (_statusManager != null)
          commStatus = _statusManager.CommunicationStatus;
        // Returns either the manager's value or Disconnected.
        return commStatus;
      }
    }

    /// <summary>
    /// Gets controller Ethercat slave status.
    /// </summary>
    public EthercatStatus EthercatStatus
    {
      // Reports Unknown until a status manager has been set.
      get
      {
        // Unknown is the status shown while no status manager exists.
        var ethStatus = EthercatStatus.Unknown;
        // With no manager set, the default Unknown is kept.
        if (_statusManager != null)
          ethStatus = _statusManager.EthercatStatus;
        // Returns either the manager's value or Unknown.
        return ethStatus;
      }
    }

    /// <summary>
    /// Gets controller history messages.
    /// </summary>
    public List<HistoryMessage> HistoryMessageItems
    {
      // Without a status manager this returns a new empty list, never null. With a manager it
      // returns the list the manager exposes.
      get
      {
        // A fresh empty list is allocated on each call in case there is no manager.
        var historyMessageItems = new List<HistoryMessage>();
        // When the manager exists, its list replaces the empty default.
        if (_statusManager != null)
          historyMessageItems = _statusManager.HistoryMessageItems;
        // Never null when no manager is set.
        return historyMessageItems;
      }
    }

    /// <summary>
    /// Gets the parameter filter in the parameter dictionary
    /// </summary>
    public ParameterFilterProxy ParameterFilter { get { return _parameterFilter; } }

    /// <summary>
    /// Gets controller connection manager.
    /// </summary>
    public ParameterViewConnectionManagerProxy ConnectionManager { get { return _parameterViewConnectionManager; } }

    /// <summary>
    /// Gets "ParameterEntryBaseItems" from <see cref="ParameterDictionaryProxy"/>
    /// </summary>
    public IEnumerable<ParameterEntryBaseProxy> ParameterEntryBaseItems
    {
      // Null, not empty, until a dictionary has been created. Callers must check for null before
      // enumerating.
      get
      {
        // No dictionary loaded yet.
        if (_parameterDictionary != null)
          return _parameterDictionary.ParameterEntryBaseItems;
        // Deliberately null rather than an empty sequence.
        return null;
      }
    }

    /// <summary>
    /// Gets "ParameterEntryItems" from <see cref="ParameterDictionaryProxy"/>
    /// </summary>
    public IEnumerable<ParameterEntryProxy> ParameterEntryItems
    {
      // Null, not empty, until a dictionary has been created. Callers must check for null before
      // enumerating.
      get
      {
        // No dictionary loaded yet.
        if (_parameterDictionary != null)
          return _parameterDictionary.ParameterEntryItems;
        // Deliberately null rather than an empty sequence.
        return null;
      }
    }

    /// <summary>
    /// Gets the current active user level from the <see cref="UserLevelManagerProxy"/>
    /// </summary>
    public string ActiveUserLevel
    {
      // Empty string until a user level manager has been set.
      get
      {
        // Result while no user level manager exists.
        var activeUserLevel = string.Empty;
        // Without a manager the empty default is returned.
        if (_userLevelManager != null)
          activeUserLevel = _userLevelManager.GetActiveUserLevelLabel();
        // Returns either the manager's label or the empty default.
        return activeUserLevel;
      }
    }

    #region IInteropCallbackInit implementation

    /// <summary>
    /// Initializes the callback interface
    /// </summary>
    /// <param name="callback">Interface object.</param>
    /// <returns></returns>
    public virtual bool InitCallbackInterface(IInteropCallback callback)
    {
      // Set to true only when a non-null callback is stored.
      bool initialized = false;

      // This is null when the callback does not implement IControllerProxyCallback.
      var proxyCallback = callback as IControllerProxyCallback;
      if (proxyCallback != null)
      {
        _proxyCallback = proxyCallback;
        initialized = true;
      }

      return initialized;
    }

    /// <summary>
    /// Resets the callback interface
    /// </summary>
    public void ResetCallbackInterface()
    {
      // After this, every callback-based member falls back to its default or false.
      _proxyCallback = null;
    }

    /// <summary>
    /// Gets the pointer to the used callback interface
    /// </summary>
    /// <returns></returns>
    public IInteropCallback GetCallbackInterface()
    {
      // Returns null once ResetCallbackInterface has run.
      return _proxyCallback as IInteropCallback;
    }
    #endregion

    #region public events

    /// <summary>
    /// Label has been changed.
    /// </summary>
    public event EventHandler<LabelChangedEventArgs> LabelChanged;

    /// <summary>
    /// Raised by OnVersionChanged with the four version words.
    /// </summary>
    public event EventHandler<VersionChangedEventArgs> VersionChanged;

    /// <summary>
    /// Parameter dictionary struct content has been updated.
    /// </summary>
    public event EventHandler UpdateParameterDictionary;

    /// <summary>
    /// Parameter dictionary struct filter content has been updated.
    /// </summary>
    public event EventHandler UpdateParameterFilters;

    /// <summary>
    /// Communication state has changed.
    /// </summary>
    public event EventHandler<CommunicationStatusChangedEventArgs> CommunicationStateChanged;

    /// <summary>
    /// EtherCAT state has changed.
    /// </summary>
    public event EventHandler<EthercatStatusChangedEventArgs> EthercatStateChanged;

    /// <summary>
    /// History message has been changed
    /// </summary>
    public event EventHandler MessageHistoryChanged;

    /// <summary>
    /// The Access level of a parameter selection has been changed.
    /// </summary>
    public event EventHandler<UserAccessLevelChangedEventArgs> UserAccessLevelChanged;

    /// <summary>
    /// Raised through OnPrivateParameterChanged when the "StationId" private parameter changes. The
    /// sender is this controller.
    /// </summary>
    public event EventHandler StationIdChanged;
    /// <summary>
    /// Raised through OnPrivateParameterChanged when the "PositionAddr" private parameter changes.
    /// </summary>
    public event EventHandler PositionAddrChanged;

    /// <summary>
    /// User level was changed
    /// </summary>
    public event EventHandler<UserLevelChangedEventArgs> UserLevelChanged;

    /// <summary>
    /// Relays the user level manager's ParameterFilterChanged event, with this controller as
    /// sender.
    /// </summary>
    public event EventHandler<ParameterFilterChangedEventArgs> ParameterFilterChanged;

    #endregion //public events

    /// <summary>
    /// Initialize parameter dictionary of the controller
    /// </summary>
    /// <param name="parameterDictionary">controller parameter dictionary</param>
    protected void InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
    {
      // Overwrites the reference without releasing the previous dictionary. The caller must
      // release it first, as ReleaseParameterDictionary does.
      _parameterDictionary = parameterDictionary;
    }

    /// <summary>
    /// Initialize connection manager
    /// </summary>
    /// <param name="parameterViewConnectionManager">parameter connection manager</param>
    public bool InitParameterViewConnectionManager(ParameterViewConnectionManagerProxy parameterViewConnectionManager)
    {
      // store shared pointer to connection manager
      _parameterViewConnectionManager = parameterViewConnectionManager;
      // Always reports success, even when the argument is null.
      return true;
    }
    
    /// <summary>
    /// Initialize options provider
    /// </summary>
    /// <param name="optionsProvider">options provider</param>
    public bool InitOptionsProvider(OptionsProviderProxy optionsProvider)
    {
      // A null argument is accepted and disables all option calls.
      _optionsProvider = optionsProvider;

      // Always reports success.
      return true;
    }

    /// <summary>
    /// Initialize private parameter manager
    /// </summary>
    /// <param name="privateParameterManager">private parameter manager</param>
    public bool InitPrivateParameterManager(PrivateParameterManagerProxy privateParameterManager)
    {
      // The argument must be non-null, or the subscription on the next line throws.
      _privateParameterManager = privateParameterManager;
      // Calling this twice with the same manager subscribes twice, so each change would be raised
      // twice.
      _privateParameterManager.PrivateParameterChanged += HandlePrivateParameterEvent;

      // Always reports success.
      return true;
    }

    /// <summary>
    /// Initialize parameter filter manager
    /// </summary>
    /// <param name="parameterFilterManager">parameter filter manager</param>
    public bool InitParameterFilterManager(ParameterFilterManagerProxy parameterFilterManager)
    {
      // A null argument disables the named-filter methods.
      _parameterFilterManager = parameterFilterManager;
      // Always reports success.
      return true;
    }

    /// <summary>
    /// Initialize parameter filter
    /// </summary>
    /// <param name="parameterFilter">parameter filter</param>
    public bool InitParameterFilter(ParameterFilterProxy parameterFilter)
    {
      // This filter is applied again whenever SetDefaultParameterFilter runs.
      _parameterFilter = parameterFilter;
      // Always reports success.
      return true;
    }
    
    /// <summary>
    /// Initialize help sink provider
    /// </summary>
    /// <param name="helpSinkProvider">help sink provider</param>
    public bool InitHelpSinkProvider(HelpSinkProviderProxy helpSinkProvider)
    {
      // A null argument disables the help calls.
      _helpSinkProvider = helpSinkProvider;

      // Always reports success.
      return true;
    }

    /// <summary>
    /// Initialize the controller state manager
    /// </summary>
    /// <param name="statusManager">the controller state provider</param>
    public bool InitStatusManager(ControllerStatusManagerProxy statusManager)
    {
      // Stays false for a null manager. In that case the previous manager and its subscriptions
      // are kept.
      var retVal = false;
      // A null manager is rejected rather than clearing the current one.
      if (statusManager != null)
      {
        // A previously set manager is not unsubscribed here.
        _statusManager = statusManager;
        // Status changes from the manager are re-raised as CommunicationStateChanged with this
        // controller as sender.
        _statusManager.CommunicationStatusChanged += HandleCommunicationStatusEvent;
        // Re-raised as EthercatStateChanged.
        _statusManager.EthercatStatusChanged += HandleEthercatStatusEvent;
        // Re-raised as MessageHistoryChanged.
        _statusManager.MessageHistoryChanged += HandleMessageHistoryEvent;
        // Reports success only after all three handlers are attached.
        retVal = true;
      }
      // False only when the manager was null.
      return retVal;
    }

    /// <summary>
    /// Initialize user level manager
    /// </summary>
    /// <param name="userLevelManager">user level manager</param>
    public bool InitUserLevelManager(UserLevelManagerProxy userLevelManager)
    {
      // Stays false for a null manager. In that case the current manager is kept.
      var retVal = false;
      // A null manager is rejected rather than clearing the current one.
      if (userLevelManager != null)
      {
        // A previously set manager is not unsubscribed here.
        _userLevelManager = userLevelManager;
        // Re-raised as UserAccessLevelChanged.
        _userLevelManager.UserAccessLevelChanged += HandleUserAccessLevelChanged;
        // Re-raised as UserLevelChanged and also forwarded to every axis, but only when the
        // controller event has subscribers.
        _userLevelManager.UserLevelChanged += HandleUserLevelChanged;
        // Re-raised as ParameterFilterChanged.
        _userLevelManager.ParameterFilterChanged += HandleParameterFilterChanged;
        // Reports success only after all three handlers are attached.
        retVal = true;
      }
      // False only when the manager was null.
      return retVal;
    }

    /// <summary>
    /// Gets the controller version.
    /// </summary>
    /// <param name="hardwareVersion">Controller hardware version.</param>
    /// <param name="softwareVersion">Controller software version.</param>
    /// <param name="applicationNumber">Controller application number.</param>
    /// <param name="applicationVersion">Controller application version.</param>
    /// <returns></returns>
    public bool GetVersion(ref ushort hardwareVersion, ref ushort softwareVersion, ref ushort applicationNumber, ref ushort applicationVersion)
    {
      // When there is no callback the ref arguments are left untouched and false is returned.
      bool retVal = false;
      // Version data is only available through the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.GetVersion(ref hardwareVersion, ref softwareVersion, ref applicationNumber, ref applicationVersion);
      // Returns the callback's own result when a callback exists.
      return retVal;
    }

    /// <summary>
    /// Gets the station identifier
    /// </summary>
    /// <param name="stationId">Controller station Id.</param>
    /// <returns></returns>
    public bool GetStationId(ref ushort stationId)
    {
      // Stays false when there is no private parameter manager.
      var retVal = false;
      // Without a manager the ref argument is left untouched.
      if (_privateParameterManager != null)
      {
        // The manager returns the value as a long.
        var stationIdRef = 0L;
        // Looks up the "StationId" key.
        retVal = _privateParameterManager.GetPrivateParameter(PrivateParameterStationId, ref stationIdRef);
        // On failure the caller's value is left as it was.
        if (retVal)
          stationId = (ushort)stationIdRef;
      }
      // Reports whether the lookup succeeded.
      return retVal;
    }

    /// <summary>
    /// Gets the Identifier
    /// </summary>
    /// <param name="identifier">The identifier.</param>
    /// <returns></returns>
    private bool GetIdentifier(ref string identifier)
    {
      // Stays false when there is no private parameter manager.
      var retVal = false;
      // Without a manager the ref argument is left untouched.
      if (_privateParameterManager != null)
      {
        // Buffer for the manager's string value.
        var identifierRef = string.Empty;
        // Looks up the "Identifier" key.
        retVal = _privateParameterManager.GetPrivateParameter(PrivateParameterIdentifier, ref identifierRef);
        // On failure the caller's value is left as it was.
        if (retVal)
          identifier = identifierRef;
      }
      // Reports whether the lookup succeeded.
      return retVal;
    }

    /// <summary>
    /// Gets the Name
    /// </summary>
    /// <param name="name">name of the controller</param>
    /// <returns></returns>
    private bool GetName(ref string name)
    {
      // Stays false when there is no private parameter manager.
      var retVal = false;
      // Without a manager the ref argument is left untouched.
      if (_privateParameterManager != null)
      {
        // Buffer for the manager's string value.
        var nameRef = string.Empty;
        // Looks up the "Name" key.
        retVal = _privateParameterManager.GetPrivateParameter(PrivateParameterName, ref nameRef);
        // On failure the caller's value is left as it was.
        if (retVal)
          name = nameRef;
      }
      // Reports whether the lookup succeeded.
      return retVal;
    }

    /// <summary>
    /// Gets the device name
    /// </summary>
    /// <param name="deviceName">The device name.</param>
    /// <returns></returns>
    private bool GetDeviceName(ref string deviceName)
    {
      // Stays false when there is no private parameter manager.
      var retVal = false;
      // Without a manager the ref argument is left untouched.
      if (_privateParameterManager != null)
      {
        // Buffer for the manager's string value.
        var deviceNameRef = string.Empty;
        // Looks up the "DeviceName" key.
        retVal = _privateParameterManager.GetPrivateParameter(PrivateParameterDeviceName, ref deviceNameRef);
        // On failure the caller's value is left as it was.
        if (retVal)
          deviceName = deviceNameRef;
      }
      // Reports whether the lookup succeeded.
      return retVal;
    }

    /// <summary>
    /// Gets the controller position address.
    /// </summary>
    /// <param name="positionAddress">The controller bus address.</param>
    public bool GetPositionAddr(ref ushort positionAddress)
    {
      // Stays false when there is no private parameter manager.
      var retVal = false;
      // Without a manager the ref argument is left untouched.
      if (_privateParameterManager != null)
      {
        // The manager returns the value as a long.
        var positionAddrRef = 0L;
        // Looks up the "PositionAddr" key.
        retVal = _privateParameterManager.GetPrivateParameter(PrivateParameterPositionAddr, ref positionAddrRef);
        // On failure the caller's value is left as it was.
        if (retVal)
          positionAddress = (ushort)positionAddrRef;
      }
      // Reports whether the lookup succeeded.
      return retVal;
    }

    /// <summary>
    /// Create parameter filter
    /// </summary>
    /// <param name="functionId">Definition of special functionality.</param>
    /// <param name="functionData">Container for certain function specific data.</param>
    public ParameterFilterProxy CreateParameterFilter(int functionId, string functionData)
    {
      // Null is returned while no user level manager is set.
      ParameterFilterProxy parameterFilter = null;
      // Filter creation is delegated entirely to the user level manager.
      if (_userLevelManager != null)
        parameterFilter = _userLevelManager.CreateParameterFilter(functionId, functionData);
      // Null when no user level manager is set, otherwise the manager's result.
      return parameterFilter;
    }

    /// <summary>
    /// Reset the control topology except of axes. 
    /// Should be overloaded and call the inherited method
    /// 
    /// This is called before the axes are destructed.
    /// </summary>
    public bool ResetControllerTopology()
    {
      // Only clears the list. Handlers that LoadControllerTopology attached to the axes stay
      // attached.
      bool retVal = false;
      // The list is readonly, so this check always passes.
      if (_axisProxyList != null)
      {
        // Axis objects are dropped from the list, not disposed.
        _axisProxyList.Clear();
        // This always returns true.
        retVal = true;
      }
      // Reports whether the list was cleared.
      return retVal;
    }
    /// <summary>
    /// Loads the controller topology, creates and maps the objects into the
    /// mapping lists.
    /// 
    /// Overload and call this method that the mapping list is filled properly.
    /// </summary>
    public virtual bool LoadControllerTopology()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Without a callback the existing axis list is left as it is.
      if (_proxyCallback != null && _axisProxyList != null)
      {
        // Release the axis list before adding new entries
        retVal = ResetControllerTopology();
        // Get axis count from CPLib call back interface
        int axisCount = _proxyCallback.GetAxisCount();         
        // With an axis count of zero or less the list ends up empty and the method returns true.
        for (int index = 0; index < axisCount; ++index)
        {
          // Get one of controller axis objects from CPLib call-back interface
          var axisProxy = _proxyCallback.GetAxis(index);
          // A null axis stops the load. Axes added before it stay in the list and false is
          // returned.
          if (axisProxy != null)
          {
            // Add current controller object to the current axis proxy object
            axisProxy.Controller = this;

            // initialize each axis communication status events.
            axisProxy.CommunicationStateChanged += OnRaiseCommunicationStateEvent;
            // Add axis proxy object to internal list
            _axisProxyList.Add(axisProxy);
          }
          else
          {
            // Marks the load as failed because the callback returned no axis.
            retVal = false;
            // Later axis indexes are not requested once one fails.
            break;
          }
        }
      }
      // True only when every axis from 0 to the count was obtained.
      return retVal;
    }

    /// <summary>
    /// Creates the parameter dictionary.
    /// </summary>
    private bool CreateParameterDictionary()
    {
      // The controller dictionary is built first. If it fails, the axes are not loaded.
      bool retVal = CreateControllerParameterDictionary();
      // Create axes parameter dictionaries 
      if (retVal)
      {
        // True only when both the controller and all axes loaded successfully.
        retVal = (CreateAxesParameterDictionary());
      }
      // Reports whether the controller dictionary and all axis dictionaries were built.
      return retVal;
    }

    /// <summary>
    /// Create all axes parameter dictionaries
    /// </summary>
    /// <returns></returns>
    private bool CreateAxesParameterDictionary()
    {
      // Stays true with no axes. One failure does not stop the remaining axes from loading.
      bool retVal = true;
      // The list is readonly, so this check always passes.
      if (_axisProxyList != null)
      {
        // parse through all axes and load their parameter dictionaries
        foreach (var axisProxy in _axisProxyList)
        {
          // get axis parameter dictionary
          if (!axisProxy.LoadParameterDictionary())
          {
            // Records the failure but keeps loading the other axes.
            retVal = false;
          }
        }
      }
      // False if any axis failed.
      return retVal;
    }

    /// <summary>
    /// Create controller parameter dictionary
    /// </summary>
    private bool CreateControllerParameterDictionary()
    {
      // Fails only when there is no connection manager. The created dictionary itself is not
      // checked for null.
      bool retVal = false;

      // Dictionary creation requires the connection manager.
      if (_parameterViewConnectionManager != null)
      {
        // The created dictionary replaces the stored reference.
        var parameterDictionary = _parameterViewConnectionManager.CreateParameterDictionary();
        // connect parameter dictionary 
        InitParameterDictionary(parameterDictionary);
        // Reports success without checking the dictionary the manager returned.
        retVal = true;
      }
      // False only when there is no connection manager.
      return retVal;
    }

    /// <summary>
    /// Loads the parameter dictionary, creates and maps the been into the mapping lists.
    /// 
    /// Called to create and map all parameter structs
    /// </summary>
    public bool LoadParameterDictionary()
    {
      // The old dictionaries must be released before new ones are made. If the release fails,
      // nothing is recreated.
      bool retVal = ReleaseParameterDictionary();
      // create (load) parameter dictionary of controller and all axes
      if (retVal)
      {
        // Builds the controller dictionary, then every axis dictionary.
        retVal = CreateParameterDictionary();
      }
      // The default filter needs a dictionary, so it is applied only after creation succeeds.
      if (retVal)
      {
        // Reapplies the stored default filter to the new dictionary.
        retVal = SetDefaultParameterFilter();
      }
      // Runs even after a failure, so the UI always gets the current status again.
      UpdateStates();

      // Reports the first step that failed, or true when all succeeded.
      return retVal;
    }

    /// <summary>
    /// Update States of controller and all axes
    /// </summary>
    private void UpdateStates()
    {
      // Without a status manager nothing is raised.
      if (_statusManager != null)
      {
        // Reads the current communication status once, before raising.
        CommunicationStatus commStatus = _statusManager.CommunicationStatus;
        // Reads the current EtherCAT status once, before raising.
        EthercatStatus ethStatus = _statusManager.EthercatStatus;
        // Raises the event even though nothing changed, so listeners pick up the current state.
        UpdateCommunicationStatus(commStatus);
        // Raises the current EtherCAT state in the same way.
        UpdateEthercatStatus(ethStatus);
      }
    }

    /// <summary>
    /// Update Communication Status of controller
    /// </summary>
    /// <param name="commStatus">state of communication</param>
    private void UpdateCommunicationStatus(CommunicationStatus commStatus)
    {
      // update controller
      OnRaiseCommunicationStatusEvent(new CommunicationStatusChangedEventArgs(commStatus,commStatus));
    }

    /// <summary>
    /// Update EtherCAT Status of controller
    /// </summary>
    /// <param name="ethStatus">state of EtherCAT</param>
    private void UpdateEthercatStatus(EthercatStatus ethStatus)
    {
      // update controller
      OnRaiseEthercatStatusEvent(new EthercatStatusChangedEventArgs(EthercatStatus.Unknown, ethStatus));
    }

    /// <summary>
    /// Release parameter dictionary of the controller and all axes
    /// </summary>
    private bool ReleaseParameterDictionary()
    {
      // Release axes parameter dictionaries
      bool retVal = ReleaseAxesParameterDictionary();

      // Release controller parameter dictionary
      if (retVal)
        retVal = ReleaseControllerParameterDictionary();
      // False if any axis failed, or if the controller dictionary could not be released.
      return retVal;
    }

    /// <summary>
    /// Release all axes parameter dictionaries
    /// </summary>
    /// <returns></returns>
    private bool ReleaseAxesParameterDictionary()
    {
      // Stays true with no axes. Every axis is still released after a failure.
      bool retVal = true;
      // The list is readonly, so this check always passes.
      if (_axisProxyList != null)
      {
        // Every axis is released even when an earlier one failed.
        foreach (var axisProxy in _axisProxyList)
        {
          // release axis parameter dictionary
          if (!axisProxy.ReleaseAxisParameterDictionary())
          {
            // Records the failure but keeps releasing the other axes.
            retVal = false;
          }
        }
      }
      // False if any axis failed to release its dictionary.
      return retVal;
    }

    /// <summary>
    /// Release controller parameter dictionary
    /// </summary>
    private bool ReleaseControllerParameterDictionary()
    {
      // Without a connection manager this fails even if no dictionary exists.
      bool retVal = false;

      // Deleting a dictionary requires the connection manager.
      if (_parameterViewConnectionManager != null)
      {
        // No dictionary to delete counts as success.
        if (_parameterDictionary != null)
        {
          // The reference is cleared only after a confirmed delete. On failure it is kept, so a
          // later release can try again.
          if (_parameterViewConnectionManager.DeleteParameterDictionary(_parameterDictionary))
          {
            // Clears the reference once the manager has deleted the dictionary.
            _parameterDictionary = null;
            // Success because the dictionary was deleted.
            retVal = true;
          }
        }
        else
          retVal = true;
      }
      // Reports whether the dictionary is gone.
      return retVal;
    }

    /// <summary>
    /// Connects the struct variable for the <paramref name="connectedParameter"/> 
    /// </summary>
    /// <param name="connectedParameter">connected parameter.</param>
    /// <param name="structVariable">struct variable.</param>
    /// <param name="connectedStructVariable">The connected struct variable.</param>
    public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, ParameterStructVariableProxy structVariable, out ViewConnectedStructVariableProxy connectedStructVariable)
    {
      // Stays false when there is no connection manager.
      bool retVal = false;

      // The out parameter is null on every path where the manager does not set it.
      connectedStructVariable = null;

      // The lazy creation is not itself locked, so two threads calling first at the same time
      // could each create a mutex.
      if (_parameterViewConnectionMutex == null)
      {
        // A Mutex is owned by a thread, so the release further down must run on the thread that
        // waited.
        _parameterViewConnectionMutex = new System.Threading.Mutex();
      }
      // Lock for asynchronous call of controller "OnEventVariableIncrementEvent()"
      _parameterViewConnectionMutex.WaitOne();
      // With no manager the mutex is still taken and released, and false is returned.
      if (_parameterViewConnectionManager != null)
      {
        // The manager call runs while the mutex is held.
        retVal = _parameterViewConnectionManager.ConnectStructVariable(connectedParameter, structVariable, out connectedStructVariable);

      }
      // This release is not in a finally block. An exception from the manager leaves the mutex
      // held by this thread.
      _parameterViewConnectionMutex.ReleaseMutex();
      
      // Returns the manager's result, or false when there was none.
      return retVal;
    }

    /// <summary>
    /// Connects the struct variable for the <paramref name="connectedParameter"/> 
    /// </summary>
    /// <param name="connectedParameter">connected parameter.</param>
    /// <param name="variableUniqueId">variable identification.</param>
    /// <param name="connectedStructVariable">The connected struct variable.</param>
    public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, string variableUniqueId, out ViewConnectedStructVariableProxy connectedStructVariable)
    {
      // Stays false when there is no connection manager.
      bool retVal = false;

      // The out parameter is null on every path where the manager does not set it.
      connectedStructVariable = null;

      // Shares the same lazily created mutex as the other connect calls.
      if (_parameterViewConnectionMutex == null)
      {
        // Creates the mutex on first use.
        _parameterViewConnectionMutex = new System.Threading.Mutex();
      }
      // Lock for asynchronous call of controller "OnEventVariableIncrementEvent()"
      _parameterViewConnectionMutex.WaitOne();
      // With no manager the mutex is still taken and released.
      if (_parameterViewConnectionManager != null)
      {
        // The variable is identified by its unique id instead of by its object.
        retVal = _parameterViewConnectionManager.ConnectStructVariable(connectedParameter, variableUniqueId, out connectedStructVariable);

      }
      // This release is not in a finally block, so an exception above skips it.
      _parameterViewConnectionMutex.ReleaseMutex();

      // Returns the manager's result, or false when there was none.
      return retVal;
    }

    /// <summary>
    /// Disconnects the specified struct variable.
    /// </summary>
    /// <param name="connectedStructVariable">The connected struct variable.</param>
    public bool DisconnectStructVariable(ViewConnectedStructVariableProxy connectedStructVariable)
    {
      // Stays false when there is no mutex yet or no connection manager.
      var retVal = false;
      // Before the first Connect call nothing can be connected, so this returns false without
      // locking.
      if (_parameterViewConnectionMutex != null)
      {
        // Lock for asynchronous call of controller "OnEventVariableIncrementEvent()"
        _parameterViewConnectionMutex.WaitOne();
        // With no manager the mutex is still taken and released.
        if (_parameterViewConnectionManager != null)
        {
          // The manager call runs while the mutex is held.
          retVal = _parameterViewConnectionManager.DisconnectStructVariable(connectedStructVariable);
        }
        // The release is skipped if the manager call throws.
        _parameterViewConnectionMutex.ReleaseMutex();
      }
      // Returns the manager's result, or false when there was none.
      return retVal;
    }

    /// <summary>
    /// Connects the parameter with ID <paramref name="index"/>/<paramref name="subIndex"/> 
    /// </summary>
    /// <param name="index"></param>
    /// <param name="subIndex"></param>
    /// <param name="connectedParameter">"Out" - The connected parameter.</param>
    public bool ConnectParameter(ushort index, byte subIndex, out ViewConnectedParameterProxy connectedParameter)
    {
      // Stays false when there is no connection manager.
      bool retVal = false;

      // The out parameter is null on every path where the manager does not set it.
      connectedParameter = null;

      // Shares the same lazily created mutex as the other connect calls.
      if (_parameterViewConnectionMutex == null)
      {
        // Creates the mutex on first use.
        _parameterViewConnectionMutex = new System.Threading.Mutex();
      }
      // Lock for asynchronous call of controller "OnEventVariableIncrementEvent()"
      _parameterViewConnectionMutex.WaitOne();
      // With no manager the mutex is still taken and released.
      if (_parameterViewConnectionManager != null)
      {
        // The parameter is addressed by its object index and sub-index.
        retVal = _parameterViewConnectionManager.ConnectParameter(index, subIndex, out connectedParameter);

      }
      // The release is skipped if the manager call throws.
      _parameterViewConnectionMutex.ReleaseMutex();
      
      // Returns the manager's result, or false when there was none.
      return retVal;
    }

    /// <summary>
    /// Disconnects the specified parameter.
    /// </summary>
    /// <param name="connectedParameter">The connected parameter.</param>
    public bool DisconnectParameter(ViewConnectedParameterProxy connectedParameter)
    {
      // Stays false when there is no mutex yet or no connection manager.
      var retVal = false;
      // Without a prior Connect call there is no mutex, and false is returned.
      if (_parameterViewConnectionMutex != null)
      {
        // Lock for asynchronous call of controller "OnEventVariableIncrementEvent()"
        _parameterViewConnectionMutex.WaitOne();
        // With no manager the mutex is still taken and released.
        if (_parameterViewConnectionManager != null)
        {
          // The manager call runs while the mutex is held.
          retVal = _parameterViewConnectionManager.DisconnectParameter(connectedParameter);
        }
        // The release is skipped if the manager call throws.
        _parameterViewConnectionMutex.ReleaseMutex();
      }
      // Returns the manager's result, or false when there was none.
      return retVal;
    }

    /// <summary>
    /// Reads the <paramref name="parameter"/>.
    /// </summary>
    /// <param name="parameter">Typed parameter.</param>
    /// <param name="accessMode">(Default = "Online") Specifies the mode for reading the parameter:
    /// Online - Read from controller.
    /// Offline - Read from file.</param>
    public bool ReadParameter(ParameterEntryProxy parameter, ReadAccessMode accessMode = ReadAccessMode.Online)
    {
      // Runs without the connection mutex, unlike the connect and disconnect calls.
      bool retVal = false;
      // Without a connection manager the parameter is not read.
      if (_parameterViewConnectionManager != null)
      {
        // Reads the parameter in the requested access mode.
        retVal = _parameterViewConnectionManager.ReadParameter(parameter, accessMode);
      }
      // Returns the manager's result, or false when there was none.
      return retVal;
    }


    /// <summary>
    /// Implements the <see cref="InitParameterConnections()"/> method.
    /// 
    /// This is called at initialization. Overload and call this method to initialize the parameter-view-connections.
    /// </summary>
    public bool InitParameterConnections()
    {
      // The base implementation does nothing and always succeeds.
      return true;
    }

    /// <summary>
    /// Implements the <see cref="ReleaseParameterConnections()"/> method.
    /// 
    /// This is called at deinitialization. Overload and call this method to manage the release the parameter-view-connections.
    /// </summary>
    public bool ReleaseParameterConnections()
    {
      // Starts false, so without a connection manager the result is false even if every axis
      // succeeds.
      bool retVal = false;
      // The controller's own connections are dropped first.
      if (_parameterViewConnectionManager != null)
      {
        // Disconnects every parameter through the manager.
        retVal = _parameterViewConnectionManager.DisconnectAllParameters();
      }
      // The list is readonly, so this check always passes.
      if (_axisProxyList != null)
      {
        // Each axis releases its own connections, even after a failure.
        foreach (var axisProxy in _axisProxyList)
        {
          // release axis parameter connections
          if (!axisProxy.ReleaseParameterConnections())
          {
            // One failing axis makes the whole result false.
            retVal = false;
          }
        }
      }
      // True only when the manager and every axis succeeded.
      return retVal;
    }

    /// <summary>
    /// Implements the <see cref="SaveAllParameters(bool,bool)"/> method. This method has to be implemented within derived classes.
    /// </summary>
    /// <param name="showMsg">Show message box on error.</param>
    /// <param name="checkState">Check if controller state is ready.</param>
    public bool SaveAllParameters(bool showMsg, bool checkState)
    {
      // Stays false when no callback is bound.
      bool retVal = false;
      // Saving is carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.SaveAllParameters(showMsg,checkState);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Implements the <see cref="RestoreDefaultParameters(bool)"/> method. This method has to be implemented within derived classes.
    /// </summary>
    /// <param name="showMsg">Show message box on error.</param>
    public bool RestoreDefaultParameters(bool showMsg)
    {
      // Stays false when no callback is bound.
      bool retVal = false;
      // Restoring defaults is carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.RestoreDefaultParameters(showMsg);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Gets a parameter by its unique ID.
    /// </summary>
    /// <param name="uniqueId">unique ID like &quot;0x1400/001/00&quot;.</param>
    public ParameterEntryBaseProxy SearchParameter(string uniqueId)
    {
      // Null when no dictionary is loaded or the id is not found.
      ParameterEntryBaseProxy parameter = null;
      // No dictionary loaded yet.
      if (_parameterDictionary != null)
        parameter = _parameterDictionary.SearchParameter(uniqueId);
      // Returns the parameter, or null.
      return parameter;
    }

    /// <summary>
    /// Sets the default parameter filter
    /// </summary>
    public bool SetDefaultParameterFilter()
    {
      // Passes the stored filter, which may be null if InitParameterFilter was never called.
      return SetParameterFilter(_parameterFilter);
    }

    /// <summary>
    /// Sets the parameter filter
    /// </summary>
    public bool SetParameterFilter(ParameterFilterProxy parameterFilter)
    {
      // Stays false when no dictionary is loaded.
      bool retVal = false;
      // The filter cannot be applied without a dictionary.
      if (_parameterDictionary != null)
        retVal = _parameterDictionary.SetParameterFilter(parameterFilter, false);
      return retVal;
    }

    /// <summary>
    /// Get the name of the selected parameter filter
    /// </summary>
    /// <param name="selectedFilterName">selected filter name</param>
    public bool GetSelectedParameterFilter(ref string selectedFilterName)
    {
      // Stays false when no filter manager is set.
      bool retVal = false;
      // Without a filter manager the ref argument is left untouched.
      if (_parameterFilterManager != null)
        retVal = _parameterFilterManager.GetSelectedParameterFilter(ref selectedFilterName);
      // Returns the manager's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Set the selected parameter filter by name
    /// </summary>
    /// <param name="filterName">controller specific parameter filter</param>
    public bool SetSelectedParameterFilter(string filterName)
    {
      // Stays false when no filter manager is set.
      bool retVal = false;
      // The selection is made by name through the filter manager.
      if (_parameterFilterManager != null)
        retVal = _parameterFilterManager.SetSelectedParameterFilter(filterName);
      // Returns the manager's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Define new parameter
    /// </summary>
    /// <param name="filterName">controller specific parameter filter</param>
    public bool DefineParameterFilter(ref string filterName)
    {
      // Stays false when no filter manager is set.
      bool retVal = false;
      // The manager may change the name passed by reference.
      if (_parameterFilterManager != null)
        retVal = _parameterFilterManager.DefineParameterFilter(ref filterName);
      // Returns the manager's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get parameter filter by name
    /// </summary>
    /// <param name="filterName">controller specific parameter filter name</param>
    /// <param name="parameterFilterProxy">controller specific parameter filter</param>
    public bool GetParameterFilter(string filterName, out ParameterFilterProxy parameterFilterProxy)
    {
      // Stays false when no filter manager is set.
      bool retVal = false;
      // The out parameter is null when there is no filter manager.
      parameterFilterProxy = null;
      // Without a filter manager the lookup is skipped.
      if (_parameterFilterManager != null)
        retVal = _parameterFilterManager.GetParameterFilter(filterName, ref parameterFilterProxy);
      // Returns the manager's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get all parameter filters
    /// </summary>
    /// <param name="parameterFilterProxies">all controller specific parameter filters</param>
    public bool GetParameterFilters(out List<ParameterFilterProxy> parameterFilterProxies)
    {
      // The filter manager fills this list with the filter names.
      List<string> paramaeterFilterNames = new List<string>();
      // Stays false when no filter manager is set.
      var retVal = false;
      // The out list is never null, but it may hold only part of the filters when false is
      // returned.
      parameterFilterProxies = new List<ParameterFilterProxy>();
      // Without a filter manager the empty list is returned.
      if (_parameterFilterManager != null)
      {
        // Filters are fetched by name one at a time, in the order the names come back.
        retVal = _parameterFilterManager.GetParameterFilterNames(paramaeterFilterNames);
        // Individual filters are fetched only if the name list was obtained.
        if (retVal)
        {
          // One lookup per filter name.
          foreach (var parameterFilterName in paramaeterFilterNames)
          {
            // A fresh object per name, so the entries in the list stay distinct.
            ParameterFilterProxy parameterFilter = new ParameterFilterProxy();
            // The manager may replace the object passed by reference.
            if (_parameterFilterManager.GetParameterFilter(parameterFilterName, ref parameterFilter))
            {
              // Only successfully fetched filters are added.
              parameterFilterProxies.Add(parameterFilter);
            }
            else
            {
              // Marks the whole call as failed on the first missing filter.
              retVal = false;
              // Filters already added stay in the list.
              break;
            }
          }
        }
      }
      // True only when every named filter was fetched.
      return retVal;
    }

    /// <summary>
    /// Add a new parameter filter
    /// </summary>
    /// <param name="parameterFilter">new controller specific parameter filter</param>
    /// <param name="parameterFilterHandle">parameter filter handle</param>
    public bool AddParameterFilter(ParameterFilterProxy parameterFilter, ref int parameterFilterHandle)
    {
      // Stays false when no dictionary is loaded.
      var retVal = false;
      // The filter is added to the dictionary, which assigns the handle through the ref argument.
      if (_parameterDictionary != null)
        retVal = _parameterDictionary.AddParameterFilter(parameterFilter, ref parameterFilterHandle);
      // Returns the dictionary's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Sets a parameter filter.
    /// </summary>
    /// <param name="parameterFilterHandle">handle.</param>
    /// <param name="parameterFilter"><see cref="ParameterFilterProxy"/> object.</param>
    public bool SetParameterFilter(int parameterFilterHandle, ParameterFilterProxy parameterFilter)
    {
      // Stays false when no dictionary is loaded.
      var retVal = false;
      // The filter is set under the given handle.
      if (_parameterDictionary != null)
        retVal = _parameterDictionary.SetParameterFilter(parameterFilterHandle, parameterFilter);
      // Returns the dictionary's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Gets a parameter filter.
    /// </summary>
    /// <param name="parameterFilterHandle">handle.</param>
    /// <param name="parameterFilter"><see cref="ParameterFilterProxy"/> object.</param>
    public bool GetParameterFilter(int parameterFilterHandle, ref ParameterFilterProxy parameterFilter)
    {
      // Stays false when no dictionary is loaded.
      var retVal = false;
      // The ref argument is left untouched when no dictionary is loaded.
      if (_parameterDictionary != null)
        retVal = _parameterDictionary.GetParameterFilter(parameterFilterHandle, ref parameterFilter);
      // Returns the dictionary's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Reset a parameter filter.
    /// </summary>
    /// <param name="parameterFilterHandle">handle.</param>
    public bool ResetParameterFilter(int parameterFilterHandle)
    {
      // Stays false when no dictionary is loaded.
      bool retVal = false;
      // A filter can only be reset while a dictionary is loaded.
      if (_parameterDictionary != null)
      {
        // Resets the filter stored under this handle.
        if (_parameterDictionary.ResetParameterFilter(parameterFilterHandle))
        {
          // Success only when the dictionary confirms the reset.
          retVal = true;
        }
      }
      // Reports whether the dictionary reset the filter.
      return retVal;
    }

    /// <summary>
    /// Show a context sensitive help for this controller.
    /// </summary>
    /// <param name="helpId">id of the help</param>
    public bool ShowHelp(uint helpId)
    {
      // Stays false when no help provider is set.
      var retVal = false;
      // Help is shown through the controller's own help provider.
      if (_helpSinkProvider != null)
        retVal = _helpSinkProvider.ShowHelp(helpId);
      // Returns the provider's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Refreshes the context sensitive help.
    /// </summary>
    /// <param name="helpId">id of the help</param>
    public bool RefreshDynamicHelp(uint helpId)
    {
      // Stays false when no help provider is set.
      var retVal = false;
      // The dynamic help is refreshed through the same provider.
      if (_helpSinkProvider != null)
        retVal = _helpSinkProvider.RefreshDynamicHelp(helpId);
      // Returns the provider's result, or false when there is none.
      return retVal;
    }



    /// <summary>
    ///   When overridden in a derived class, raise the <see cref="LabelChanged"/> event, if the user has
    ///   changed controller label.
    /// </summary>
    /// <param name="label">changed label.</param>
    public virtual void OnLabelChanged(string label)
    {
      // Copying the delegate first keeps an unsubscribe on another thread from causing a null
      // call.
      EventHandler<LabelChangedEventArgs> handler = LabelChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, new LabelChangedEventArgs(label));
    }

    /// <summary>
    ///   When overridden in a derived class, raise the <see cref="VersionChanged"/> event, if the user has
    ///   changed version information of controller.
    /// </summary>
    /// <param name="hardwareVersion">changed controller hardware version</param>
    /// <param name="softwareVersion">changed controller software version</param>
    /// <param name="appNumber">changed application number</param>
    /// <param name="appVersion">changed controller software version</param>
    public virtual void OnVersionChanged(ushort hardwareVersion, ushort softwareVersion, ushort appNumber, ushort appVersion)
    {
      // Copied to a local for the same reason as LabelChanged.
      EventHandler<VersionChangedEventArgs> handler = VersionChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, new VersionChangedEventArgs(hardwareVersion, softwareVersion, appNumber, appVersion));
    }

    /// <summary>
    ///   When overridden in a derived class, raise the <see cref="UpdateParameterDictionary"/> event, if the struct content of controller has
    ///   changed.
    /// </summary>
    public virtual void OnUpdateParameterDictionary()
    {
      // Copied to a local before the null check.
      EventHandler handler = UpdateParameterDictionary;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    /// <summary>
    ///   When overridden in a derived class, raise the <see cref="UpdateParameterFilters"/> event, if the content of the parameter filter selection has
    ///   changed.
    /// </summary>
    public virtual void OnUpdateParameterFilters()
    {
      // Copied to a local before the null check.
      EventHandler handler = UpdateParameterFilters;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    /// <summary>
    ///   When overridden in a derived class, raise the <paramref name="handler"/> event,
    ///   if a private parameter has been changed by the controller to update the connected view.
    /// </summary>
    /// <param name="handler">Handler implemented by the connected view.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance.</param>
    public virtual void OnPrivateParameterChanged(EventHandler handler, PrivateParameterChangedEventArgs e)
    {
      // Check if any method is registered to catch the event
      if (handler != null)
      {
        // Raise the event in the connected view
        handler(this, e);
      }
    }

    /// <summary>
    /// Handle PrivateParameterChanged Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandlePrivateParameterEvent(object sender, PrivateParameterChangedEventArgs e)
    {
      // The sender is dropped, so the event is re-raised with this controller as sender.
      OnPrivateParameterEvent(e);
    }

    /// <summary>
    /// Handle CommunicationStatusChanged Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandleCommunicationStatusEvent(object sender, CommunicationStatusChangedEventArgs e)
    {
      // Re-raised with this controller as sender.
      OnRaiseCommunicationStatusEvent(e);
    }

    /// <summary>
    /// Handle EthercatStatusChanged Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandleEthercatStatusEvent(object sender, EthercatStatusChangedEventArgs e)
    {
      // Re-raised with this controller as sender.
      OnRaiseEthercatStatusEvent(e);
    }

    /// <summary>
    /// Handle HandleMessageHistoryEvent Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandleMessageHistoryEvent(object sender, EventArgs e)
    {
      // The original event arguments are passed on unchanged.
      OnRaiseMessageHistoryEvent(e);
    }

    /// <summary>
    /// Handle UserAccessLevelChanged Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandleUserAccessLevelChanged(object sender, UserAccessLevelChangedEventArgs e)
    {
      // Re-raised with this controller as sender.
      OnRaiseUserAccessLevelEvent(e);
    }

    /// <summary>
    /// Handle UserLevelChanged Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandleUserLevelChanged(object sender, UserLevelChangedEventArgs e)
    {
      // Re-raised for the controller and then for the axes.
      OnRaiseUserLevelChangedEvent(e);
    }

    /// <summary>
    /// Handle ParameterFilterChanged Event
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">arguments of the event</param>
    private void HandleParameterFilterChanged(object sender, ParameterFilterChangedEventArgs e)
    {
      // Re-raised with this controller as sender.
      OnRaiseParameterFilterChangedEvent(e);
    }

    /// <summary>
    ///   Raises the <see cref="ParameterFilterChanged"/> event
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void OnRaiseParameterFilterChangedEvent(ParameterFilterChangedEventArgs e)
    {
      // Copied to a local before the null check.
      EventHandler<ParameterFilterChangedEventArgs> handler = ParameterFilterChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    ///   Raises the <see cref="UserAccessLevelChanged"/> event
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void OnRaiseUserAccessLevelEvent(UserAccessLevelChangedEventArgs e)
    {
      // Copied to a local before the null check.
      EventHandler<UserAccessLevelChangedEventArgs> handler = UserAccessLevelChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    ///   Raises the <see cref="CommunicationStateChanged"/> event
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void OnRaiseCommunicationStatusEvent(CommunicationStatusChangedEventArgs e)
    {
      // Copied to a local before the null check.
      EventHandler<CommunicationStatusChangedEventArgs> handler = CommunicationStateChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    ///   Raises the <see cref="EthercatStateChanged"/> event
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void OnRaiseEthercatStatusEvent(EthercatStatusChangedEventArgs e)
    {
      // Copied to a local before the null check.
      EventHandler<EthercatStatusChangedEventArgs> handler = EthercatStateChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    ///   Raises the <see cref="MessageHistoryChanged"/> event
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected virtual void OnRaiseMessageHistoryEvent(EventArgs e)
    {
      // Copied to a local before the null check.
      EventHandler handler = MessageHistoryChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    /// This method is called if the communication state of an axis changed; the controller's state changed event is raised with the axis as sender
    /// </summary>
    /// <param name="sender">The event sender object.</param>
    /// <param name="e">The event arguments.</param>
    protected void OnRaiseCommunicationStateEvent(object sender, CommunicationStatusChangedEventArgs e)
    {
      // Uses the same event as controller status changes. Listeners tell an axis change from a
      // controller change by the sender.
      EventHandler<CommunicationStatusChangedEventArgs> handler = CommunicationStateChanged;
      // Nothing is raised when no one has subscribed.
      if (handler != null)
        handler(sender, e);
    }

    /// <summary>
    /// Raise private parameter event
    /// </summary>
    /// <param name="e">event parameter</param>
    private void OnPrivateParameterEvent(PrivateParameterChangedEventArgs e)
    {
      // Invoke event according to event type
      var uniqueId = e.UniqueId;
      // Keys other than these three, such as "Identifier" and "DeviceName", raise no event.
      if (uniqueId == PrivateParameterStationId)
        OnPrivateParameterChanged(StationIdChanged, e);
      else if (uniqueId == PrivateParameterPositionAddr)
        OnPrivateParameterChanged(PositionAddrChanged, e);
      else if (uniqueId == PrivateParameterName)
        OnLabelChanged(e.Data);
    }

    /// <summary>
    /// Raise user level changed
    /// </summary>
    /// <param name="e">event parameter</param>
    private void OnRaiseUserLevelChangedEvent(UserLevelChangedEventArgs e)
    {
      // Copied to a local before the null check.
      EventHandler<UserLevelChangedEventArgs> handler = UserLevelChanged;
      // The axes are notified only when the controller event has subscribers. Without subscribers
      // no axis learns of the change.
      if (handler != null)
      {
        // Controller listeners are notified before the axes.
        handler(this, e);
        // also raise this event for all axis
        if (_axisProxyList != null)
        {
          // Forwards the change to every axis, in list order.
          foreach (var axisProxy in _axisProxyList)
          {
            // forward user level change to axis
            axisProxy.OnUserLevelChanged(e);
          }
        }
      }
    }

    /// <summary>
    /// Get a boolean option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">boolean value or option</param>
    public bool GetOptionValue(string group, string name, ref bool value)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // Without a provider the ref value is left untouched.
      if (_optionsProvider != null)
        retVal = _optionsProvider.GetOptionValue(group, name, ref value);

      // Returns the provider's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get an integer option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">long value or option</param>
    public bool GetOptionValue(string group, string name, ref long value)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // Without a provider the ref value is left untouched.
      if (_optionsProvider != null)
        retVal = _optionsProvider.GetOptionValue(group, name, ref value);

      // Returns the provider's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get a string option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">string value or option</param>
    public bool GetOptionValue(string group, string name, ref string value)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // Without a provider the ref value is left untouched.
      if (_optionsProvider != null)
        retVal = _optionsProvider.GetOptionValue(group, name, ref value);

      // Returns the provider's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get the minimum value of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="valueMin">minimum value</param>
    public bool GetOptionValueMin(string group, string name, ref long valueMin)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // Without a provider the ref value is left untouched.
      if (_optionsProvider != null)
        retVal = _optionsProvider.GetOptionValueMin(group, name, ref valueMin);

      // Returns the provider's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get the maximum value of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="valueMax">maximum value</param>
    public bool GetOptionValueMax(string group, string name, ref long valueMax)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // Without a provider the ref value is left untouched.
      if (_optionsProvider != null)
        retVal = _optionsProvider.GetOptionValueMax(group, name, ref valueMax);

      // Returns the provider's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Get all enum entries of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="enumEntries">enum entries</param>
    public bool GetOptionEnumEntries(string group, string name, ref List<string> enumEntries)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The provider may replace the list passed by reference.
      if (_optionsProvider != null)
        if (_optionsProvider.GetOptionEnumEntries(group, name, ref enumEntries))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Get the parent option information of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="parentGroup">parent option group</param>
    /// <param name="parentName">parent option name</param>
    /// <param name="parentType">parent option type</param>
    public bool GetParentOptionInfo(string group, string name, ref string parentGroup, ref string parentName, ref string parentType)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // All three ref values are left untouched when there is no provider.
      if (_optionsProvider != null)
        if (_optionsProvider.GetParentOptionInfo(group, name, ref parentGroup, ref parentName, ref parentType))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Set a boolean option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">boolean value</param>
    public bool SetOptionValue(string group, string name, bool value)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The value is written only when a provider is set.
      if (_optionsProvider != null)
        if (_optionsProvider.SetOptionValue(group, name, value))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Set an integer option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">integer value</param>
    public bool SetOptionValue(string group, string name, long value)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The value is written only when a provider is set.
      if (_optionsProvider != null)
        if (_optionsProvider.SetOptionValue(group, name, value))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Set an option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">string value</param>
    public bool SetOptionValue(string group, string name, string value)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The value is written only when a provider is set.
      if (_optionsProvider != null)
        if (_optionsProvider.SetOptionValue(group, name, value))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Set the minimum value of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="valueMin">minimum value</param>
    public bool SetOptionValueMin(string group, string name, long valueMin)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The minimum is written only when a provider is set.
      if (_optionsProvider != null)
        if (_optionsProvider.SetOptionValueMin(group, name, valueMin))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Set the maximum value of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="valueMax">maximum value</param>
    public bool SetOptionValueMax(string group, string name, long valueMax)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The maximum is written only when a provider is set.
      if (_optionsProvider != null)
        if (_optionsProvider.SetOptionValueMax(group, name, valueMax))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Set all enum entries of an option
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="enumEntries">option enum entries</param>
    public bool SetOptionEnumEntries(string group, string name, List<string> enumEntries)
    {
      // Stays false when no options provider is set.
      var retVal = false;
      // The entries are written only when a provider is set.
      if (_optionsProvider != null)
        if (_optionsProvider.SetOptionEnumEntries(group, name, enumEntries))
          retVal = true;

      // True only when the provider succeeded.
      return retVal;
    }

    /// <summary>
    /// Resets the controller.
    /// </summary>
    /// <param name="waitForReboot">wait for reboot to finish</param>
    /// <param name="timeout">The timeout in ms.</param>
    public bool ResetDevice(bool waitForReboot, uint timeout)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // The timeout is passed through unchanged to the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.ResetDevice(waitForReboot, timeout);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Waits for reboot.
    /// </summary>
    /// <param name="timeout">The timeout in ms.</param>
    public bool WaitForReboot(uint timeout)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Waiting is done by the callback, with the given timeout.
      if (_proxyCallback != null)
        retVal = _proxyCallback.WaitForReboot(timeout);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Clears the connection to the controller.
    /// </summary>
    public bool ClearDevice()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.ClearDevice();
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Stores the connection to the controller.
    /// </summary>
    public bool Store()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.Store();
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Restore the connection to the stored connection
    /// </summary>
    public bool Restore()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.Restore();
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Upload from and write to controller file system if nessesary
    /// </summary>
    public bool Upload()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.Upload();
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Read from and download to controller file system if nessesary
    /// </summary>
    public bool Download()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Carried out by the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.Download();
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Suspend communication used by CPLib
    /// </summary>
    /// <param name="closeCommunication">true to stop communication</param>
    /// <param name="forwardSuspendRefreshToRoot">true for forwarding suspend refresh to root controller</param>
    public bool SuspendCommunication(bool closeCommunication, bool forwardSuspendRefreshToRoot)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Both flags are passed through unchanged.
      if (_proxyCallback != null)
        retVal = _proxyCallback.SuspendCommunication(closeCommunication, forwardSuspendRefreshToRoot);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Resume communication used by CPLib
    /// </summary>
    /// <param name="startRefreshing">true to restart new refreshing</param>
    /// <param name="forwardResumeRefreshToRoot">true for forwarding resume refreshing to root controller</param>
    public bool ResumeCommunication(bool startRefreshing, bool forwardResumeRefreshToRoot)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Both flags are passed through unchanged.
      if (_proxyCallback != null)
        retVal = _proxyCallback.ResumeCommunication(startRefreshing, forwardResumeRefreshToRoot);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Prepare the controller to the save state.
    /// </summary>
    /// <param name="backupState">true to backup state</param>
    public bool GotoSaveState(bool backupState)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Uses the callback overload without the root-forwarding flag.
      if (_proxyCallback != null)
        retVal = _proxyCallback.GotoSaveState(backupState);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Prepare the controller to the save state.
    /// </summary>
    /// <param name="backupState">true to backup state</param>
    /// <param name="forwardToRoot">true to forward goto safe state to root controller</param>
    public bool GotoSaveState(bool backupState, bool forwardToRoot)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Passes the root-forwarding flag through to the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.GotoSaveState(backupState, forwardToRoot);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Set the controller to the target state after communication is established and the controller has been refreshed
    /// </summary>
    public bool RestoreState()
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Uses the callback overload without the root-forwarding flag.
      if (_proxyCallback != null)
        retVal = _proxyCallback.RestoreState();
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Set the controller to the target state after communication is established and the controller has been refreshed
    /// </summary>
    /// <param name="forwardToRoot">true to forward restore state to root controller</param>
    public bool RestoreState(bool forwardToRoot)
    {
      // Stays false when no callback is bound.
      var retVal = false;
      // Passes the root-forwarding flag through to the callback.
      if (_proxyCallback != null)
        retVal = _proxyCallback.RestoreState(forwardToRoot);
      // Returns the callback's result, or false when there is none.
      return retVal;
    }

    /// <summary>
    /// Check, if the <paramref name="parameterFilterHandle"/> can be found in the <see cref="ParameterDictionaryProxy"/>::ParameterFilters.
    /// When the <paramref name="parameterFilterHandle"/> can be found, TRUE is returned.
    /// </summary>
    /// <param name="parameterFilterHandle">handle.</param>
    private bool IsParameterFilterAvailable(int parameterFilterHandle)
    {
      // A successful lookup that yields a null filter still counts as not available.
      var retVal = false;
      // Filled by the lookup below.
      ParameterFilterProxy activeUserLevelFilter = null;
      // check if the filter exists in the parameter dictionary
      if (GetParameterFilter(parameterFilterHandle, ref activeUserLevelFilter) && activeUserLevelFilter != null)
      {
        // first filter found, return TRUE
        retVal = true;
      }
      // True only when a non-null filter exists under the handle.
      return retVal;
    }

    /// <summary>
    /// Set the userLevel filter, if user level filter already set reset it.
    /// </summary>
    public bool SetUserLevelFilter(ParameterFilterProxy userLevelFilter)
    {
      // Handle 0 is the slot used for the user level filter.
      var retVal = false;

      // Reset if user level filter already set
      if (IsParameterFilterAvailable(0))
        ResetParameterFilter(0);

      // set user level filter
      if (SetParameterFilter(0, userLevelFilter))
        retVal = true;

      // The result reflects only the set step. A failed reset beforehand is ignored.
      return retVal;
    }
  }
}
