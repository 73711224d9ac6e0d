/*
 * Groups the control-word and status-word editors of a device control panel and enables or
 * disables them together based on the axis's communication status. Both child view models are
 * created lazily with this object as their parent and share its axis proxy and connection manager.
 * While shown, it listens for communication state changes, and each Show resyncs the enabled state
 * from the axis's current status.
 */
#region

using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;

#endregion

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Parameters
{
	public sealed class ParametersViewModel : UiElementViewModel
	{
		private readonly AxisProxy _axisProxy;
		private readonly ParameterViewConnectionManagerProxy _connectionManager;
		private bool _isParameterGroupEnabled;
		private ControlwordViewModel _controlWordViewModel;
		private StatuswordViewModel _statusWordViewModel;

		public ParametersViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
			: base("ParametersViewModel")
		{
			_axisProxy = axisProxy;
			_connectionManager = connectionManager;

			SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
			SetHelpId(32, 2, 0, 0);
		}

		private ControlwordViewModel CreateControlwordViewModel()
		{
			var result = new ControlwordViewModel(_axisProxy, _connectionManager);
			result.InitParent(this);

			return result;
		}

		public ControlwordViewModel ControlWordViewModel
		{
			// Created on first read with this object as parent; the setter swaps the instance and
			// notifies bindings. The status-word property below follows the same pattern.
			get { return _controlWordViewModel ?? (_controlWordViewModel = CreateControlwordViewModel()); }
			set
			{
				_controlWordViewModel = value;
				OnPropertyChanged("ControlWordViewModel");
			}
		}

		private StatuswordViewModel CreateStatuswordViewModel()
		{
			var result = new StatuswordViewModel(_axisProxy, _connectionManager);
			result.InitParent(this);

			return result;
		}

		public StatuswordViewModel StatusWordViewModel
		{
			get { return _statusWordViewModel ?? (_statusWordViewModel = CreateStatuswordViewModel()); }
			set
			{
				_statusWordViewModel = value;
				OnPropertyChanged("StatusWordViewModel");
			}
		}

		public bool IsParameterGroupEnabled
		{
			get { return _isParameterGroupEnabled; }
			// Written only by UpdateEditControlEnableState; every set raises a change
			// notification, even when the value is unchanged.
			set
			{
				_isParameterGroupEnabled = value;
				OnPropertyChanged("IsParameterGroupEnabled");
			}
		}

		/// <summary>
		/// Subscribed only while shown, so state changes while hidden are not applied. Instead,
		/// Show resyncs the enabled state from the axis.
		/// </summary>
		private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
		{
			// An Unknown status in the event is replaced with the axis's current status by
			// UpdateControls.
			UpdateControls(args.NewStatus);
		}

		public override bool Show()
		{
			var result = base.Show();

			// Subscribing before the status read below means a change that arrives between the two
			// steps is not missed.
			RegisterEvents();

			if (_axisProxy != null)
			{
				UpdateControls(_axisProxy.CommunicationStatus);
			}

			return result;
		}

		public override bool Hide()
		{
			UnregisterEvents();
			return base.Hide();
		}

		private void RegisterEvents()
		{
			if (_axisProxy != null)
			{
				_axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
			}
		}

		private void UnregisterEvents()
		{
			if (_axisProxy != null)
			{
				_axisProxy.CommunicationStateChanged -= OnCommunicationStateChanged;
			}
		}

		private void UpdateEditControlEnableState(CommunicationStatus communicationStatus)
		{
			// Only Unknown, Paused and Offline disable the group; any other status enables it.
			if ((CommunicationStatus.Unknown == communicationStatus) ||
			    (CommunicationStatus.Paused == communicationStatus) ||
			    (CommunicationStatus.Offline == communicationStatus))
			{
				IsParameterGroupEnabled = false;
			}
			else
			{
				IsParameterGroupEnabled = true;
			}
		}

		private void UpdateControls(CommunicationStatus communicationStatus)
		{
			// Callers ensure a non-null axis proxy: Show checks it, and the event is subscribed
			// only when the proxy exists. For example, an event carrying Unknown enables the group
			// when the axis reports a status other than Unknown, Paused or Offline, and leaves it
			// disabled when the axis also reports Unknown.
			if (CommunicationStatus.Unknown == communicationStatus)
			{
				communicationStatus = _axisProxy.CommunicationStatus;
			}

			UpdateEditControlEnableState(communicationStatus);
		}
	};
}
