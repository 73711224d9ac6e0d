/*
 * Binds five drive parameters (target velocity, profile type, profile acceleration, profile
 * deceleration and quick stop deceleration) to editor view models for a profile velocity mode
 * panel, and enables the inputs from the axis communication status and operation mode. The
 * constructor subscribes to status events, loads the label resources, gives each editor
 * placeholder settings and computes the first enabled state. Initialize in Maximized mode connects
 * each parameter through the connection manager. Show starts automatic updates on those
 * connections and Hide stops them. Release in Maximized mode detaches each editor and disconnects
 * its parameter, so Initialize and Release must be called with the same mode.
 */
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.Themes;
using System;
using System.Reflection;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel
{
	public sealed class ProfileVelocityModePanelInputsViewModel : UiElementViewModel
	{
		/// <summary>
		/// Must be non-null: the constructor subscribes to its event, and UpdateControls reads its
		/// communication status without a null check.
		/// </summary>
		private readonly AxisProxy _axisProxy;
		/// <summary>
		/// Must be non-null for the same reasons; it supplies the operation mode event and the
		/// current operation mode.
		/// </summary>
		private readonly AxisStatusManagerProxy _statusManager;
		/// <summary>
		/// May be null: connecting then fails, and releasing is skipped.
		/// </summary>
		private readonly ParameterViewConnectionManagerProxy _connectionManager;
		/// <summary>
		/// The editor view models stay null until their properties first create them, so the same
		/// instance gets the placeholder setup and is later bound to its connection.
		/// </summary>
		private ParameterEditViewModel _targetVelocityViewModel = null;
		private ParameterComboViewModel _profileTypeViewModel = null;
		private ParameterEditViewModel _profileAccelerationViewModel = null;
		private ParameterEditViewModel _profileDecelerationViewModel = null;
		private ParameterEditViewModel _quickStopDecelerationViewModel = null;
		private ResourceDictionary _resourceDictionary = null;
		/// <summary>
		/// Each connection stays null until Initialize connects it and is set back to null after a
		/// successful release. A non-null connection decides both the label source and whether
		/// automatic updates can start.
		/// </summary>
		private ViewConnectedParameterProxy _targetVelocityConnection = null;
		private ViewConnectedParameterProxy _profileTypeConnection = null;
		private ViewConnectedParameterProxy _profileAccelerationConnection = null;
		private ViewConnectedParameterProxy _profileDecelerationConnection = null;
		private ViewConnectedParameterProxy _quickStopDecelerationConnection = null;
		/// <summary>
		/// Private status flags
		/// </summary>
		private bool _isEnabledControl = false;

		#region Constructors
		/// <summary>
		/// The base name identifies this UI element. Resources must be loaded before any label
		/// getter runs, because those getters use _resourceDictionary without a null check.
		/// </summary>
		public ProfileVelocityModePanelInputsViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager)
			: base("ProfileVelocityModePanelInputs")
		{
			_axisProxy = axisProxy;
			_statusManager = statusManager;
			_connectionManager = connectionManager;

			// Subscribing first means status changes raised while the rest of construction runs
			// already reach UpdateControls.
			InitEvents();
			InitResources();
			InitControls();

			// initialize controls
			UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);

			// set visibility GUI element specific
			SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
		}
		#endregion Constructors


		#region Properties
		/// <summary>
		/// Null when the axis proxy is null. The Init*Connection methods read DcsCanOpenDrive from
		/// it without a check, so axis info must exist by the time Initialize runs in Maximized
		/// mode.
		/// </summary>
		private IAxisInfo AxisInfo
		{
			get { return _axisProxy?.AxisInfo; }
		}

		/// <summary>
		/// Provides string from resource dictionary for label (dictionary of translations)
		/// </summary>
		private string ParameterTargetVelocity
		{
			get
			{
				// A missing key gives null instead of throwing. The cast assumes the resource
				// entry is a string.
				if( _resourceDictionary.Contains( ResourceKeys.ParameterTargetVelocity ) )
				{
					return (string)_resourceDictionary[ResourceKeys.ParameterTargetVelocity];
				}

				return null;
			}
		}

		private string ParameterProfileType
		{
			get
			{
				if( _resourceDictionary.Contains( ResourceKeys.ParameterProfileType ) )
				{
					return (string)_resourceDictionary[ResourceKeys.ParameterProfileType];
				}

				return null;
			}
		}

		private string ParameterProfileAcceleration
		{
			get
			{
				if( _resourceDictionary.Contains( ResourceKeys.ParameterProfileAcceleration ) )
				{
					return (string)_resourceDictionary[ResourceKeys.ParameterProfileAcceleration];
				}

				return null;
			}
		}

		private string ParameterProfileDeceleration
		{
			get
			{
				if( _resourceDictionary.Contains( ResourceKeys.ParameterProfileDeceleration ) )
				{
					return (string)_resourceDictionary[ResourceKeys.ParameterProfileDeceleration];
				}

				return null;
			}
		}

		private string ParameterQuickStopDeceleration
		{
			get
			{
				if( _resourceDictionary.Contains( ResourceKeys.ParameterQuickStopDeceleration ) )
				{
					return (string)_resourceDictionary[ResourceKeys.ParameterQuickStopDeceleration];
				}

				return null;
			}
		}

		/// <summary>
		/// Before connecting, the label comes from the resource text. After connecting, it comes
		/// from the connection's own label. The Init*Connection methods raise change notifications
		/// so bound views pick up the switch.
		/// </summary>
		public string ParameterTargetVelocityLabel
		{
			get
			{
				if( null != _targetVelocityConnection )
				{
					return _targetVelocityConnection.Label;
				}

				return ParameterTargetVelocity;
			}
		}

		public string ParameterProfileTypeLabel
		{
			get
			{
				if( null != _profileTypeConnection )
				{
					return _profileTypeConnection.Label;
				}

				return ParameterProfileType;
			}
		}

		public string ParameterProfileAccelerationLabel
		{
			get
			{
				if( null != _profileAccelerationConnection )
				{
					return _profileAccelerationConnection.Label;
				}

				return ParameterProfileAcceleration;
			}
		}

		public string ParameterProfileDecelerationLabel
		{
			get
			{
				if( null != _profileDecelerationConnection )
				{
					return _profileDecelerationConnection.Label;
				}

				return ParameterProfileDeceleration;
			}
		}

		public string ParameterQuickStopDecelerationLabel
		{
			get
			{
				if( null != _quickStopDecelerationConnection )
				{
					return _quickStopDecelerationConnection.Label;
				}

				return ParameterQuickStopDeceleration;
			}
		}

		public bool IsEnabledControl
		{
			get { return _isEnabledControl; }
			// A change notification is raised on every assignment, even when the value is the
			// same. UpdateControls assigns this on every status or mode event.
			set
			{
				_isEnabledControl = value;
				OnPropertyChanged( "IsEnabledControl" );
			}
		}

		public ParameterEditViewModel TargetVelocityViewModel
		{
			// Created on first access with integer data format. Later reads return the same
			// instance, so the placeholder setup and the connection binding apply to one object.
			get { return _targetVelocityViewModel ?? (_targetVelocityViewModel = new ParameterEditViewModel( CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT )); }
		}

		public ParameterComboViewModel ProfileTypeViewModel
		{
			get { return _profileTypeViewModel ?? (_profileTypeViewModel = new ParameterComboViewModel()); }
		}

		public ParameterEditViewModel ProfileAccelerationViewModel
		{
			get { return _profileAccelerationViewModel ?? (_profileAccelerationViewModel = new ParameterEditViewModel( CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT )); }
		}

		public ParameterEditViewModel ProfileDecelerationViewModel
		{
			get { return _profileDecelerationViewModel ?? (_profileDecelerationViewModel = new ParameterEditViewModel( CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT )); }
		}

		public ParameterEditViewModel QuickStopDecelerationViewModel
		{
			get { return _quickStopDecelerationViewModel ?? (_quickStopDecelerationViewModel = new ParameterEditViewModel( CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_INT )); }
		}
		#endregion Properties

		/// <summary>
		/// Only Maximized mode connects parameters, and base initialization runs only after they
		/// connect. For example, in Maximized mode a failed connection returns false and
		/// base.Initialize is never called. In any other mode, base.Initialize runs directly.
		/// </summary>
		public override bool Initialize( object source, UiElementInitializeMode mode )
		{
			bool ret = true;

			if( UiElementInitializeMode.Maximized == mode )
			{
				ret = ConnectViewModelParameters();
			}

			if( ret )
			{
				ret = base.Initialize( source, mode );
			}

			return ret;
		}

		/// <summary>
		/// Each later connection is tried only while the earlier ones succeeded. Connections made
		/// before a failure stay connected until Release disconnects them.
		/// </summary>
		private bool ConnectViewModelParameters()
		{
			bool ret = InitTargetVelocityConnection();

			if( ret )
			{
				ret = InitProfileTypeConnection();
			}

			if( ret )
			{
				ret = InitProfileAccelerationConnection();
			}

			if( ret )
			{
				ret = InitProfileDecelerationConnection();
			}

			if( ret )
			{
				ret = InitQuickStopDecelerationConnection();
			}

			return ret;
		}

		/// <summary>
		/// Create parameter connection with proper subscription to reflect possible changes
		/// in the DCS.
		/// </summary>
		/// <returns>true in case of success else false</returns>
		private bool InitTargetVelocityConnection()
		{
			// The drive description gives the index and subindex of each parameter's object entry,
			// and ConnectParameter uses them to find the parameter.
			DcsCanOpenDrive drv = AxisInfo.DcsCanOpenDrive;
			bool ret = false;

			if( null != _connectionManager )
			{
				// ConnectParameter writes the connection straight into the field. With no manager,
				// ret stays false and the field keeps its previous value.
				ret = _connectionManager.ConnectParameter( drv.TargetVelocity.Index, drv.TargetVelocity.SubIndex, out _targetVelocityConnection );
			}

			if( ret )
			{
				// The read mode is set before the edit model is bound to the connection.
				_targetVelocityConnection.ReadAccessMode = ReadAccessMode.Cache;
				TargetVelocityViewModel.InitModel( _targetVelocityConnection );

				// The label getter now returns the connection's label instead of the resource
				// text, so bound views are told to read it again.
				OnPropertyChanged( "ParameterTargetVelocityLabel" );
			}

			return ret;
		}

		private bool InitProfileTypeConnection()
		{
			DcsCanOpenDrive drv = AxisInfo.DcsCanOpenDrive;
			bool ret = false;

			if( null != _connectionManager )
			{
				ret = _connectionManager.ConnectParameter( drv.ProfileType.Index, drv.ProfileType.SubIndex, out _profileTypeConnection );
			}

			if( ret )
			{
				_profileTypeConnection.ReadAccessMode = ReadAccessMode.Cache;
				ProfileTypeViewModel.InitModel( _profileTypeConnection );

				OnPropertyChanged( "ParameterProfileTypeLabel" );
			}

			return ret;
		}

		private bool InitProfileAccelerationConnection()
		{
			DcsCanOpenDrive drv = AxisInfo.DcsCanOpenDrive;
			bool ret = false;

			if( null != _connectionManager )
			{
				ret = _connectionManager.ConnectParameter( drv.ProfileAcceleration.Index, drv.ProfileAcceleration.SubIndex, out _profileAccelerationConnection );
			}

			if( ret )
			{
				_profileAccelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
				ProfileAccelerationViewModel.InitModel( _profileAccelerationConnection );

				OnPropertyChanged( "ParameterProfileAccelerationLabel" );
			}

			return ret;
		}

		private bool InitProfileDecelerationConnection()
		{
			DcsCanOpenDrive drv = AxisInfo.DcsCanOpenDrive;
			bool ret = false;

			if( null != _connectionManager )
			{
				ret = _connectionManager.ConnectParameter( drv.ProfileDeceleration.Index, drv.ProfileDeceleration.SubIndex, out _profileDecelerationConnection );
			}

			if( ret )
			{
				_profileDecelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
				ProfileDecelerationViewModel.InitModel( _profileDecelerationConnection );

				OnPropertyChanged( "ParameterProfileDecelerationLabel" );
			}

			return ret;
		}

		private bool InitQuickStopDecelerationConnection()
		{
			DcsCanOpenDrive drv = AxisInfo.DcsCanOpenDrive;
			bool ret = false;

			if( null != _connectionManager )
			{
				ret = _connectionManager.ConnectParameter( drv.QuickStopDeceleration.Index, drv.QuickStopDeceleration.SubIndex, out _quickStopDecelerationConnection );
			}

			if( ret )
			{
				_quickStopDecelerationConnection.ReadAccessMode = ReadAccessMode.Cache;
				QuickStopDecelerationViewModel.InitModel( _quickStopDecelerationConnection );

				OnPropertyChanged( "ParameterQuickStopDecelerationLabel" );
			}

			return true;
		}

		/// <summary>
		/// Base Show runs first, and automatic updates start in a fixed order only while each
		/// earlier step succeeds. A null connection makes its AutoUpdate method return false. So if
		/// Initialize did not connect (for example, a mode other than Maximized), Show returns
		/// false and the later parameters are not started.
		/// </summary>
		public override bool Show()
		{
			bool ret = base.Show();

			if( ret )
			{
				ret = AutoUpdateTargetVelocity( true );
			}

			if( ret )
			{
				ret = AutoUpdateProfileType( true );
			}

			if( ret )
			{
				ret = AutoUpdateProfileAcceleration( true );
			}

			if( ret )
			{
				ret = AutoUpdateProfileDeceleration( true );
			}

			if( ret )
			{
				ret = AutoUpdateQuickStopDeceleration( true );
			}

			return ret;
		}

		/// <summary>
		/// Mirrors Show. A failure from base.Hide or from an earlier stop leaves the remaining
		/// connections still updating.
		/// </summary>
		public override bool Hide()
		{
			bool ret = base.Hide();

			if( ret )
			{
				ret = AutoUpdateTargetVelocity( false );
			}

			if( ret )
			{
				ret = AutoUpdateProfileType( false );
			}

			if( ret )
			{
				ret = AutoUpdateProfileAcceleration( false );
			}

			if( ret )
			{
				ret = AutoUpdateProfileDeceleration( false );
			}

			if( ret )
			{
				ret = AutoUpdateQuickStopDeceleration( false );
			}

			return ret;
		}

		/// <summary>
		/// Returns false when there is no connection. When starting, the model data is initialized
		/// before updates begin, and updates run at low priority. Stopping does not touch the
		/// model.
		/// </summary>
		private bool AutoUpdateTargetVelocity( bool start )
		{
			bool ret = false;

			if( null != _targetVelocityConnection )
				{
				if( start )
				{
					TargetVelocityViewModel.InitModelData();

					ret = _targetVelocityConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low );
				}
				else
				{
					ret = _targetVelocityConnection.StopAutoUpdate();
				}
			}

			return ret;
		}

		private bool AutoUpdateProfileType( bool start )
		{
			bool ret = false;

			if( null != _profileTypeConnection )
			{
				if( start )
				{
					ProfileTypeViewModel.InitModelData();

					ret = _profileTypeConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low );
				}
				else
				{
					ret = _profileTypeConnection.StopAutoUpdate();
				}
			}

			return ret;
		}

		private bool AutoUpdateProfileAcceleration( bool start )
		{
			bool ret = false;

			if( null != _profileAccelerationConnection )
			{
				if( start )
				{
					ProfileAccelerationViewModel.InitModelData();

					ret = _profileAccelerationConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low );
				}
				else
				{
					ret = _profileAccelerationConnection.StopAutoUpdate();
				}
			}

			return ret;
		}

		private bool AutoUpdateProfileDeceleration( bool start )
		{
			bool ret = false;

			if( null != _profileDecelerationConnection )
			{
				if( start )
				{
					ProfileDecelerationViewModel.InitModelData();

					ret = _profileDecelerationConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low );
				}
				else
				{
					ret = _profileDecelerationConnection.StopAutoUpdate();
				}
			}

			return ret;
		}

		private bool AutoUpdateQuickStopDeceleration( bool start )
		{
			bool ret = false;

			if( null != _quickStopDecelerationConnection )
			{
				if( start )
				{
					QuickStopDecelerationViewModel.InitModelData();

					ret = _quickStopDecelerationConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low );
				}
				else
				{
					ret = _quickStopDecelerationConnection.StopAutoUpdate();
				}
			}

			return ret;
		}

		#region Event handling
		/// <summary>
		/// Only the communication status is known from this event. Passing Unknown for the mode
		/// makes UpdateControls read the current mode from the status manager.
		/// </summary>
		private void OnCommunicationStateChanged( object sender, CommunicationStatusChangedEventArgs args )
		{
			UpdateControls( args.NewStatus, Cia402OperationMode.Unknown );
		}

		/// <summary>
		/// Only the mode is known here. Passing Unknown for the status makes UpdateControls read it
		/// from the axis proxy.
		/// </summary>
		private void OnOperationModeChanged( object sender, Cia402OperationModeChangedEventArgs args )
		{
			UpdateControls( CommunicationStatus.Unknown, args.NewOperationMode );
		}

		/// <summary>
		/// Either argument may be Unknown, meaning "not known from the event"; it is then read from
		/// the proxies, so each event handler passes only the value it carries. Inputs are enabled
		/// only when the mode is profile velocity mode and the communication status is not Unknown,
		/// Offline or Disconnected.
		/// </summary>
		private void UpdateControls( CommunicationStatus communicationStatus, Cia402OperationMode operationMode )
		{
			if( CommunicationStatus.Unknown == communicationStatus )
			{
				// If the proxy also reports Unknown, the status stays Unknown and the inputs end
				// up disabled.
				communicationStatus = _axisProxy.CommunicationStatus;
			}

			if( Cia402OperationMode.Unknown == operationMode )
			{
				operationMode = _statusManager.Cia402OperationMode;
			}

			// only if axis property page operation mode selected AND communication state valid
			// then the control is enabled
			if( Cia402OperationMode.ProfileVelocityMode == operationMode )
			{
				// Example: a communication event with NewStatus Offline while the status manager
				// reports ProfileVelocityMode leads here and disables the inputs. With NewStatus
				// of any other value that is not Unknown or Disconnected, they are enabled.
				if( ((CommunicationStatus.Unknown == communicationStatus) ||
					 (CommunicationStatus.Offline == communicationStatus) ||
					 (CommunicationStatus.Disconnected == communicationStatus)) )
				{
					IsEnabledControl = false;
				}
				else
				{
					IsEnabledControl = true;
				}
			}
			else
			{
				// Any mode other than profile velocity disables the inputs, whatever the
				// communication status.
				IsEnabledControl = false;
			}
		}
		#endregion Event handling

		#region Release
		/// <summary>
		/// Parameters are disconnected only in Maximized mode, matching where Initialize connected
		/// them. Base release runs in every case, and its result is the return value.
		/// </summary>
		public override bool Release( object source, UiElementInitializeMode mode )
		{
			if( UiElementInitializeMode.Maximized == mode )
			{
				DisconnectViewModelParameters();
			}

			return base.Release( source, mode );
		}

		/// <summary>
		/// Without a manager nothing is released, and existing connections keep their fields.
		/// </summary>
		private void DisconnectViewModelParameters()
		{
			if( null != _connectionManager )
			{
				ReleaseTargetVelocityConnection();
				ReleaseProfileTypeConnection();
				ReleaseProfileAccelerationConnection();
				ReleaseProfileDecelerationConnection();
				ReleaseQuickStopDecelerationConnection();
			}
		}

		private void ReleaseTargetVelocityConnection()
		{
			// The && makes sure ReleaseModel is called only for an existing connection. If
			// ReleaseModel returns false, the parameter stays connected and the field stays set,
			// so a later Release tries again.
			if( (null != _targetVelocityConnection) && TargetVelocityViewModel.ReleaseModel( _targetVelocityConnection ) )
			{
				_connectionManager.DisconnectParameter( _targetVelocityConnection );

				_targetVelocityConnection = null;
			}
		}

		private void ReleaseProfileTypeConnection()
		{
			// Same rule as the target velocity release: disconnect and clear only after the combo
			// model has let go of the connection.
			if( (null != _profileTypeConnection) && ProfileTypeViewModel.ReleaseModel( _profileTypeConnection ) )
			{
				_connectionManager.DisconnectParameter( _profileTypeConnection );

				_profileTypeConnection = null;
			}
		}

		private void ReleaseProfileAccelerationConnection()
		{
			// Same rule: the connection is kept if the edit model does not release it.
			if( (null != _profileAccelerationConnection) && ProfileAccelerationViewModel.ReleaseModel( _profileAccelerationConnection ) )
			{
				_connectionManager.DisconnectParameter( _profileAccelerationConnection );

				_profileAccelerationConnection = null;
			}
		}

		private void ReleaseProfileDecelerationConnection()
		{
			// Same rule: the connection is kept if the edit model does not release it.
			if( (null != _profileDecelerationConnection) && ProfileDecelerationViewModel.ReleaseModel( _profileDecelerationConnection ) )
			{
				_connectionManager.DisconnectParameter( _profileDecelerationConnection );

				_profileDecelerationConnection = null;
			}
		}

		private void ReleaseQuickStopDecelerationConnection()
		{
			// Same rule: the connection is kept if the edit model does not release it.
			if( (null != _quickStopDecelerationConnection) && QuickStopDecelerationViewModel.ReleaseModel( _quickStopDecelerationConnection ) )
			{
				_connectionManager.DisconnectParameter( _quickStopDecelerationConnection );

				_quickStopDecelerationConnection = null;
			}
		}
		#endregion Release

		#region Event subscription
		/// <summary>
		/// Subscribes once per instance. Both handlers call UpdateControls, which reads both
		/// proxies, so the proxies must outlive any event they raise to this instance.
		/// </summary>
		private void InitEvents()
		{
			// subscribe to communication state events
			_axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
			// Operation mode changes come from the status manager, not from the axis proxy.
			_statusManager.Cia402OperationModeChanged += OnOperationModeChanged;
		}
		#endregion Event subscription

		#region Control definition
		/// <summary>
		/// Gives the lazily created editors their display defaults before any connection exists, so
		/// the view shows valid values before Initialize runs.
		/// </summary>
		private void InitControls()
		{
			InitTargetVelocityControl();
			InitProfileTypeControl();
			InitProfileAccelerationControl();
			InitProfileDecelerationControl();
		   InitQuickStopDecelerationControl();
		}
		#endregion Control definition

		#region Check texts
		private void InitResources()
		{
			// The pack URI is built from the executing assembly's name, so Generic.xaml is loaded
			// from the assembly that contains this class.
			_resourceDictionary = new ResourceDictionary() { Source = new Uri( $"/{Assembly.GetExecutingAssembly().GetName().Name};component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute ) };
		}
		#endregion Check texts

		#region parameter ui definitions
		private void InitTargetVelocityControl()
		{
			// The editor's own label is hidden, and the text is offered through
			// ParameterTargetVelocityLabel instead.
			TargetVelocityViewModel.ShowLabel = false;
			TargetVelocityViewModel.Unit = "rpm";

			// dummy min/max values and dummy value for correct design view of control
			// will be intialized with connection to real parameters in when connecting the DCS
			TargetVelocityViewModel.IntValueMin = long.MinValue;
			// With the full long range, the placeholder 0 and any value that arrives later both
			// fall inside the limits.
			TargetVelocityViewModel.IntValueMax = long.MaxValue;
			TargetVelocityViewModel.IntValue = 0;
		}

		private void InitProfileTypeControl()
		{
			// The combo has no unit or numeric range, only a placeholder string until it is bound.
			ProfileTypeViewModel.ShowLabel = false;

			// dummy value for correct design view of control
			ProfileTypeViewModel.StringValue = "Undefined";
		}

		private void InitProfileAccelerationControl()
		{
			// Same pattern as target velocity, with an acceleration unit.
			ProfileAccelerationViewModel.ShowLabel = false;
			ProfileAccelerationViewModel.Unit = "rpm/s";

			// dummy min/max values and dummy value for correct design view of control
			// will be intialized with connection to real parameters in when connecting the DCS
			ProfileAccelerationViewModel.IntValueMin = long.MinValue;
			ProfileAccelerationViewModel.IntValueMax = long.MaxValue;
			ProfileAccelerationViewModel.IntValue = 0;
		}

		private void InitProfileDecelerationControl()
		{
			// Same pattern, with a deceleration unit.
			ProfileDecelerationViewModel.ShowLabel = false;
			ProfileDecelerationViewModel.Unit = "rpm/s";

			// dummy min/max values and dummy value for correct design view of control
			// will be intialized with connection to real parameters in when connecting the DCS
			ProfileDecelerationViewModel.IntValueMin = long.MinValue;
			ProfileDecelerationViewModel.IntValueMax = long.MaxValue;
			ProfileDecelerationViewModel.IntValue = 0;
		}

		private void InitQuickStopDecelerationControl()
		{
			// Same pattern, with a deceleration unit.
			QuickStopDecelerationViewModel.ShowLabel = false;
			QuickStopDecelerationViewModel.Unit = "rpm/s";

			// dummy min/max values and dummy value for correct design view of control
			// will be intialized with connection to real parameters in when connecting the DCS
			QuickStopDecelerationViewModel.IntValueMin = long.MinValue;
			QuickStopDecelerationViewModel.IntValueMax = long.MaxValue;
			QuickStopDecelerationViewModel.IntValue = 0;
		}
		#endregion parameter ui definitions
	}
}
