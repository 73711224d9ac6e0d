using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.Common;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ErrorProtocol.Controls;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs;
using CommonNetLib.CommunicationModel.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ErrorProtocol
{
	/// <summary>
	/// Viewmodel for the wizard page handling the CAN error protocol (heartbeat) settings.
	/// </summary>
	public class ErrorProtocolPageViewModel : CanWizardPageViewModel
	{
		#region Constant Members

		/// <summary> The parameter value for heartbeat time reset </summary>
		private const long HeartbeatTimeResetValue = 0;

		/// <summary> The parameter value for heartbeat node id reset </summary>
		private const long HeartbeatNodeResetValue = 0;

		/// <summary> The parameter value for a reseted heartbeat node id </summary>
		private const long HeartbeatNodeResetedValue = 0;

		/// <summary> The parameter value for an activated heartbeat node id </summary>
		private const long HeartbeatNodeActivatedValue = 1;

		/// <summary> The parameter value for an activated heartbeat consumer time default value [ms] </summary>
		private const long HeartbeatConsumerTimeDefaultValue = 120;

		/// <summary> The parameter value for an activated heartbeat producer time default value [ms] </summary>
		private const long HeartbeatProducerTimeDefaultValue = 100;

		#endregion


		#region Members

		/// <summary> The view model fo heartbeat consumer 1 node id </summary>
		private NodeIdParameterEditViewModel _nodeId1ViewModel;

		/// <summary> The view model fo heartbeat consumer 1 time </summary>
		private ParameterEditViewModel _heartbeatTime1ViewModel;

		/// <summary> The view model fo heartbeat consumer 2 node id </summary>
		private NodeIdParameterEditViewModel _nodeId2ViewModel;

		/// <summary> The view model fo heartbeat consumer 2 time </summary>
		private ParameterEditViewModel _heartbeatTime2ViewModel;

		/// <summary> The view model fo heartbeat producer</summary>
		private ParameterEditViewModel _heartbeatProducerViewModel;

		/// <summary> The parameter model for the device name </summary>
		private ParameterEntryProxy _deviceNameParameterEntry;

		/// <summary> The parameter entry for heartbeat consumer 1 </summary>
		private ParameterEntryProxy _heartbeatConsumer1ParameterEntry;

		/// <summary> The parameter entry for heartbeat consumer 2 </summary>
		private ParameterEntryProxy _heartbeatConsumer2ParameterEntry;

		/// <summary> The parameter entry for heartbeat producer </summary>
		private ParameterEntryProxy _heartbeatProducerParameterEntry;

		/// <summary> The parameter struct variable proxy for nodeId consumer 1</summary>
		private ParameterStructVariableProxy _nodeId1StructVariableProxy;

		/// <summary> The parameter struct variable proxy for heartbeatTime consumer 1</summary>
		private ParameterStructVariableProxy _heartbeatTime1StructVariableProxy;

		/// <summary> The parameter struct variable proxy for nodeId consumer 2</summary>
		private ParameterStructVariableProxy _nodeId2StructVariableProxy;

		/// <summary> The parameter struct variable proxy for heartbeatTime consumer 2</summary>
		private ParameterStructVariableProxy _heartbeatTime2StructVariableProxy;

		#endregion


		#region Construction (of object)

		/// <summary>
		/// Constructor.
		/// </summary>
		public ErrorProtocolPageViewModel()
		{
			// The label and description are set before any parameter lookup, so the page shows its
			// title even when Initialize later fails and disables it.
			InitLabelDescription();
			// Touching the view model properties here creates all five sub view models, so they
			// exist before InitParameterViewModels hands them their models.
			InitControls();
			SetHelpId(48, 6, 4, 0);
		}

		#endregion


		#region Properties (public)

		/// <summary>
		/// Gets the EDD device name.
		/// </summary>
		public string DeviceName
		{
			get
			{
				string deviceName = "Device";

				if (_deviceNameParameterEntry != null)
				{
					// Only the first 10 bytes of the device name are read; longer names come back
					// cut short and shorter ones keep trailing zero bytes in the string.
					var byteArray = new byte[10];
					_deviceNameParameterEntry.GetValue(ref byteArray);
					// Encoding.Default is the system ANSI code page, so non-ASCII bytes decode
					// differently depending on the machine.
					deviceName = System.Text.Encoding.Default.GetString(byteArray);
				}

				return deviceName;
			}
		}

		/// <summary>
		/// Returns true as soon as the heartbeat consumer node 1 is activated.
		/// </summary>
		public bool IsHeartbeatConsumer1Active
		{
			get
			{
				bool isActive = false;

				if (_heartbeatConsumer1ParameterEntry != null)
				{
					long nodeId = HeartbeatNodeResetValue;
					string message = string.Empty;
					// A consumer counts as active only when the read succeeds and the node id is
					// non-zero; a failed read reports inactive.
					if (_heartbeatConsumer1ParameterEntry.GetValue(ref nodeId, ref message) && nodeId != HeartbeatNodeResetValue)
					{
						isActive = true;
					}
				}

				return isActive;
			}

			set
			{
				// The setter raises no PropertyChanged itself; the UI updates through
				// OnNodeId1Changed when the struct variable reports the write.
				ActivateHeartbeatConsumer1(value);
			}
		}

		/// <summary>
		/// The view model for heartbeat consumer 1 node id.
		/// </summary>
		public NodeIdParameterEditViewModel NodeId1ViewModel
		{
			get
			{
				return _nodeId1ViewModel ?? (_nodeId1ViewModel = CreateNodeIdParameterEditViewModel());
			}
		}

		/// <summary>
		/// The view model for heartbeat consumer 1 heartbeat time.
		/// </summary>
		public ParameterEditViewModel HeartbeatTime1ViewModel
		{
			get
			{
				return _heartbeatTime1ViewModel ?? (_heartbeatTime1ViewModel = CreateParameterEditViewModel());
			}
		}

		/// <summary>
		/// Gets saved node id after deactivation.
		/// </summary>
		private long SavedHeartbeatConsumer1NodeId { get; set; }

		/// <summary>
		/// Returns true as soon as the heartbeat consumer node 2 is activated.
		/// </summary>
		public bool IsHeartbeatConsumer2Active
		{
			get
			{
				bool isActive = false;

				if (_heartbeatConsumer2ParameterEntry != null)
				{
					long nodeId = HeartbeatNodeResetValue;
					string message = string.Empty;
					if (_heartbeatConsumer2ParameterEntry.GetValue(ref nodeId, ref message) && nodeId != HeartbeatNodeResetValue)
					{
						isActive = true;
					}
				}

				return isActive;
			}

			set
			{
				ActivateHeartbeatConsumer2(value);
			}
		}

		/// <summary>
		/// The view model for heartbeat consumer 2 node id.
		/// </summary>
		public NodeIdParameterEditViewModel NodeId2ViewModel
		{
			get
			{
				return _nodeId2ViewModel ?? (_nodeId2ViewModel = CreateNodeIdParameterEditViewModel());
			}
		}

		/// <summary>
		/// The view model for heartbeat consumer 2 heartbeat time.
		/// </summary>
		public ParameterEditViewModel HeartbeatTime2ViewModel
		{
			get
			{
				return _heartbeatTime2ViewModel ?? (_heartbeatTime2ViewModel = CreateParameterEditViewModel());
			}
		}

		/// <summary>
		/// Gets saved node id after deactivation.
		/// </summary>
		private long SavedHeartbeatConsumer2NodeId { get; set; }

		/// <summary>
		/// Returns true as soon as the heartbeat producer is activated.
		/// </summary>
		public bool IsHeartbeatProducerActive
		{
			get
			{
				bool isActive = false;

				if (_heartbeatProducerParameterEntry != null)
				{
					long time = HeartbeatTimeResetValue;
					string message = string.Empty;
					// The producer has no separate enable flag: a time of 0 means off, any other
					// time means on.
					if (_heartbeatProducerParameterEntry.GetValue(ref time, ref message) && time != HeartbeatTimeResetValue)
					{
						isActive = true;
					}
				}

				return isActive;
			}

			set
			{
				long time;

				if (value)
				{
					// heartbeat producer is activated
					time = HeartbeatProducerTimeDefaultValue;
				}
				else
				{
					// heartbeat producer is deactivated
					time = HeartbeatTimeResetValue;
				}

				if (_heartbeatProducerParameterEntry != null)
				{
					// Without a parameter entry the value is not written, but PropertyChanged is
					// still raised, so the getter then reports false.
					_heartbeatProducerParameterEntry.SetValue(time);
				}

				OnPropertyChanged("IsHeartbeatProducerActive");
			}
		}

		/// <summary>
		/// The view model for heartbeat producer heartbeat time.
		/// </summary>
		public ParameterEditViewModel HeartbeatProducerViewModel
		{
			get
			{
				return _heartbeatProducerViewModel ?? (_heartbeatProducerViewModel = CreateParameterEditViewModel());
			}
		}

		#endregion


		#region Methods (private)

		/// <summary>
		/// Creates a ParameterEditViewModel instance.
		/// </summary>
		/// <returns></returns>
		private ParameterEditViewModel CreateParameterEditViewModel()
		{
			var parameterEditViewModel = new ParameterEditViewModel();
			// ForwardValidStateToParent is false, so an invalid heartbeat time does not mark the
			// whole page invalid.
			parameterEditViewModel.InitParent(this, false);
			parameterEditViewModel.ForwardValidStateToParent = false;
			// With ResetToPreviousValue set, an invalid entry is reverted instead of being kept in
			// the field.
			parameterEditViewModel.ResetToPreviousValue = true;
			return parameterEditViewModel;
		}

		/// <summary>
		/// Creates a NodeIdParameterEditViewModel instance.
		/// </summary>
		/// <returns></returns>
		private NodeIdParameterEditViewModel CreateNodeIdParameterEditViewModel()
		{
			// Axis is read in the constructor here, before Initialize has run, so the node id
			// dialogs get whatever axis the base class holds at that point.
			var nodeIdParameterEditViewModel = new NodeIdParameterEditViewModel(Axis);
			nodeIdParameterEditViewModel.InitParent(this, false);
			return nodeIdParameterEditViewModel;
		}

		/// <summary>
		/// Initializes the controls.
		/// </summary>
		private void InitControls()
		{
			NodeId1ViewModel.IsReadOnly					= false;
			NodeId1ViewModel.ShowLabel					= false;
			HeartbeatTime1ViewModel.IsReadOnly			= false;
			HeartbeatTime1ViewModel.ShowLabel			= false;

			NodeId2ViewModel.IsReadOnly					= false;
			NodeId2ViewModel.ShowLabel					= false;
			HeartbeatTime2ViewModel.IsReadOnly			= false;
			HeartbeatTime2ViewModel.ShowLabel			= false;

			HeartbeatProducerViewModel.IsReadOnly		= false;
			HeartbeatProducerViewModel.ShowLabel		= false;
		}

		/// <summary>
		/// Gets the label and description from the axis specific resource dictionary.
		/// </summary>
		private void InitLabelDescription()
		{
			Label			= (string) CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[CommonNetLib.Themes.ResourceKeys.LabelErrorProtocol];
			Description		= (string) CommonNetLib.Common.ResourceDictionaries.ResourceDictionary[CommonNetLib.Themes.ResourceKeys.DescriptionErrorProtocolPage];
		}

		/// <summary>
		/// Step 1 called on pre-navigation. (Minimized)
		/// </summary>
		/// <param name="source"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		public override bool Initialize(object source, UiElementInitializeMode mode)
		{
			var result = false;

			// Parameter lookup runs only in Minimized mode; any other mode leaves result false and
			// skips base.Initialize.
			if (mode == UiElementInitializeMode.Minimized)
			{
				result = InitParameterViewModels();
			}

			if (result)
			{
				result = base.Initialize(source, mode);
			}

			return result;
		}

		/// <summary>
		/// Creates the sub view models for the individual parameters.
		/// Called on navigation. (Maximized).
		/// </summary>
		public override bool Show()
		{
			// InitModelData needs the models set by InitParameterViewModels, so Show must follow a
			// successful Minimized Initialize.
			var ok = HeartbeatTime1ViewModel.InitModelData();

			if (ok)
				ok = NodeId1ViewModel.InitModelData();

			if (ok)
				ok = HeartbeatTime2ViewModel.InitModelData();

			if (ok)
				ok = NodeId2ViewModel.InitModelData();

			if (ok)
				ok = HeartbeatProducerViewModel.InitModelData();

			// Ranges and units are applied after InitModelData, which would otherwise overwrite
			// the clamped IntValueMin and IntValueMax.
			if (ok)
			{
				InitNodeIdRange(_nodeId1StructVariableProxy, NodeId1ViewModel);
				UpdateHeartbeatTimeUnit(_heartbeatTime1StructVariableProxy, HeartbeatTime1ViewModel);

				InitNodeIdRange(_nodeId2StructVariableProxy, NodeId2ViewModel);
				UpdateHeartbeatTimeUnit(_heartbeatTime2StructVariableProxy, HeartbeatTime2ViewModel);
			}

			return ok && base.Show();
		}

		/// <summary>
		/// Initialize the parameter view models.
		/// </summary>
		/// <returns></returns>
		private bool InitParameterViewModels()
		{
			var ok = InitDeviceNameViewModel();

			if (ok)
				ok = InitHeartbeatConsumer1ViewModel();

			if (ok)
				ok = InitHeartbeatConsumer2ViewModel();

			if (ok)
				ok = InitHeartbeatProducerViewModel();

			// The helper models must be added after both consumer entries have been found, since
			// each node id view model reads the other consumer's entry.
			if (ok)
				ok = InitHelperViewModels();

			// A failure in any lookup disables the whole page rather than showing part of it.
			IsEnabled = ok;

			return ok;
		}

		/// <summary>
		/// Initializes the device name viewmodel.
		/// </summary>
		/// <returns></returns>
		private bool InitDeviceNameViewModel()
		{
			var ok = false;

			var dcsCanOpenCommunication = AxisInfo.DcsCanOpenCommunication;

			// get device name parameter from the EDD
			if (SearchParameter(dcsCanOpenCommunication.ManufacturerDeviceName.Index, dcsCanOpenCommunication.ManufacturerDeviceName.SubIndex, out _deviceNameParameterEntry))
			{
				ok = true;
			}

			return ok;
		}

		/// <summary>
		/// Initializes the helper view models.
		/// </summary>
		/// <returns></returns>
		private bool InitHelperViewModels()
		{
			// add opposite node id parameter helper model to the view model to get the swapped node id ranges
			NodeId1ViewModel.AddHelperModel(_heartbeatConsumer2ParameterEntry);
			// Each node id editor gets the opposite consumer's entry, so OnLostFocus and OnSpin
			// can refuse a node id the other consumer already uses.
			NodeId2ViewModel.AddHelperModel(_heartbeatConsumer1ParameterEntry);

			return true;
		}

		/// <summary>
		/// Initializes the node id minimum and maximum range
		/// </summary>
		/// <param name="nodeIdStructVariableProxy"></param>
		/// <param name="nodeIdViewModel"></param>
		private void InitNodeIdRange(ParameterStructVariableProxy nodeIdStructVariableProxy, NodeIdParameterEditViewModel nodeIdViewModel)
		{
			// set the node id range to 1-127 (min-max) if the parameter range differs from it
			if (nodeIdStructVariableProxy != null && nodeIdViewModel != null)
			{
				long nodeIdMin = 0;
				long nodeIdMax = 0;
				if (nodeIdStructVariableProxy.GetRange(ref nodeIdMin, ref nodeIdMax))
				{
					// The range is forced to 1..127 whenever the parameter's minimum is not 1 or
					// its maximum is above 127; a maximum below 127 with minimum 1 is kept as it
					// is.
					if (nodeIdMin != HeartbeatNodeActivatedValue || nodeIdMax > 127)
					{
						nodeIdViewModel.IntValueMin = HeartbeatNodeActivatedValue;
						nodeIdViewModel.IntValueMax = 127;
					}
				}
			}
		}

		/// <summary>
		/// Update the heartbeat time unit
		/// </summary>
		/// <param name="heartbeatTimeStructVariableProxy"></param>
		/// <param name="heartbeatTimeViewModel"></param>
		private void UpdateHeartbeatTimeUnit(ParameterStructVariableProxy heartbeatTimeStructVariableProxy, ParameterEditViewModel heartbeatTimeViewModel)
		{
			if (heartbeatTimeStructVariableProxy != null && heartbeatTimeViewModel != null)
			{
				long heartbeatTime = 0;
				string message = string.Empty;
				// The unit is set only when the read succeeds with an empty message; otherwise the
				// unit the view model already had stays unchanged.
				if (heartbeatTimeStructVariableProxy.GetValue(ref heartbeatTime, ref message) && message == string.Empty)
				{
					heartbeatTimeViewModel.Unit = "ms";
				}
			}
		}

		/// <summary>
		/// Gets the next node id in an relation to the existing node id.
		/// </summary>
		/// <param name="nodeIdStructVariableProxy"></param>
		/// <returns></returns>
		private long GetNextNodeId(ParameterStructVariableProxy nodeIdStructVariableProxy)
		{
			long result = HeartbeatNodeResetedValue;

			if (nodeIdStructVariableProxy != null)
			{
				// get current value
				long nodeId = GetActualNodeId(nodeIdStructVariableProxy);

				// get range
				long min = -1;
				long max = -1;
				// If the range cannot be read the result stays 0, which leaves the consumer node
				// id reset.
				if (nodeIdStructVariableProxy.GetRange(ref min, ref max))
				{
					// Picks a node id near the given one. With range 1..127: given 5 gives 1,
					// given 1 gives 2, and given 127 with maximum 127 gives 126 only when 1 is
					// outside the range.
					if (nodeId != HeartbeatNodeActivatedValue && min <= HeartbeatNodeActivatedValue && max >= HeartbeatNodeActivatedValue)
					{
						nodeId = HeartbeatNodeActivatedValue;
					}
					else if (nodeId + HeartbeatNodeActivatedValue <= max)
					{
						nodeId += HeartbeatNodeActivatedValue;
					}
					else if (nodeId - HeartbeatNodeActivatedValue >= HeartbeatNodeActivatedValue)
					{
						nodeId -= HeartbeatNodeActivatedValue;
					}
					else
					{
						// 0 is returned when no neighbouring id fits, for example a range of just
						// 1..1 when the given id is already 1.
						nodeId = HeartbeatNodeResetedValue;
					}

					result = nodeId;
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the actual node id out of the parameter value.
		/// </summary>
		/// <param name="nodeIdStructVariableProxy"></param>
		/// <returns></returns>
		private long GetActualNodeId(ParameterStructVariableProxy nodeIdStructVariableProxy)
		{
			long nodeId = HeartbeatNodeResetedValue;

			if (nodeIdStructVariableProxy != null)
			{
				long actuallyNodeId = HeartbeatNodeResetedValue;
				string message = string.Empty;
				if (nodeIdStructVariableProxy.GetValue(ref actuallyNodeId, ref message))
				{
					nodeId = actuallyNodeId;
				}
			}

			return nodeId;
		}

		/// <summary>
		/// Gets the node id out of the parameter value if it is enabled and != 0.
		/// If it is disabled or == 0 the last set node id or the next free one will be returned.
		/// </summary>
		/// <param name="nodeIdStructVariableProxy"></param>
		/// <returns></returns>
		private long GetNodeId(ParameterStructVariableProxy nodeIdStructVariableProxy, long savedNodeIdParameter)
		{
			// get actual value
			long nodeId = GetActualNodeId(nodeIdStructVariableProxy);

			// if 
			// 1. there is a saved node id and
			// 2. the saved node id is not equal to the actual one
			if (savedNodeIdParameter != HeartbeatNodeResetedValue && savedNodeIdParameter != nodeId)
			{
				// use saved node id
				nodeId = savedNodeIdParameter;
			}
			else
			{
				// use next node id
				nodeId = GetNextNodeId(nodeIdStructVariableProxy);
			}

			return nodeId;
		}

		#endregion


		#region Heartbeat Consumer 1

		/// <summary>
		/// Initializes the heartbeat consumer 1 viewmodel.
		/// </summary>
		/// <returns></returns>
		private bool InitHeartbeatConsumer1ViewModel()
		{
			var ok = false;

			var dcsCanOpenCommunication = AxisInfo.DcsCanOpenCommunication;

			// get hesrtbeat consumer 1 node id parameter from the EDD
			if (SearchParameter(dcsCanOpenCommunication.HeartbeatTimeConsumer1.Index, dcsCanOpenCommunication.HeartbeatTimeConsumer1.SubIndex, out _heartbeatConsumer1ParameterEntry))
			{
				InitNodeId1Model();
				InitHeartbeatTime1Model();

				ok = true;
			}

			return ok;
		}

		/// <summary>
		/// Initializes the model of the heartbeat consumer 1 node id attributes.
		/// </summary>
		public void InitNodeId1Model()
		{
			if (_heartbeatConsumer1ParameterEntry != null)
			{
				// get node id structure from parameter entry
				_nodeId1StructVariableProxy = _heartbeatConsumer1ParameterEntry.GetStructVariable("SCanHeartbeat_NodeId");
				NodeId1ViewModel.InitModel(_nodeId1StructVariableProxy);

				// register for changed event
				_nodeId1StructVariableProxy.Changed += OnNodeId1Changed;
			}
		}

		/// <summary>
		/// Initializes the model of the heartbeat consumer 1 heartbeat time attributes.
		/// </summary>
		public void InitHeartbeatTime1Model()
		{
			if (_heartbeatConsumer1ParameterEntry != null)
			{
				// get heartbeat time structure from parameter entry
				_heartbeatTime1StructVariableProxy = _heartbeatConsumer1ParameterEntry.GetStructVariable("SCanHeartbeat_HeartbeatTime");
				HeartbeatTime1ViewModel.InitModel(_heartbeatTime1StructVariableProxy);

				// register for changed event
				_heartbeatTime1StructVariableProxy.Changed += OnHeartbeatTime1Changed;
			}
		}

		/// <summary>
		/// Enables or disables the heartbeat consumer 1 accordingly to the state.
		/// </summary>
		/// <param name="state"></param>
		private void ActivateHeartbeatConsumer1(bool state)
		{
			long nodeId;
			long time;

			if (state)
			{
				// set to activated

				NodeId1ViewModel.IntValueMin = HeartbeatNodeActivatedValue;

				// evaluate new node id parameter value
				nodeId = GetNodeId(_nodeId2StructVariableProxy, SavedHeartbeatConsumer1NodeId);

				// set default time value
				time = HeartbeatConsumerTimeDefaultValue;
			}
			else
			{
				// set to deactivated

				// get actual node id and
				// save triggered node id
				nodeId = GetActualNodeId(_nodeId1StructVariableProxy);
				// A node id of 0 is not saved, so toggling off an already reset consumer keeps the
				// earlier saved id.
				if (nodeId != HeartbeatNodeResetedValue)
				{
					SavedHeartbeatConsumer1NodeId = nodeId;
				}

				// The minimum drops to 0 before 0 is written, so the reset value passes the
				// editor's range check.
				NodeId1ViewModel.IntValueMin = HeartbeatNodeResetedValue;

				nodeId = HeartbeatNodeResetedValue;
				time = HeartbeatTimeResetValue;
			}

			// set new node id parameter value
			if (_nodeId1StructVariableProxy != null)
			{
				_nodeId1StructVariableProxy.SetValue(nodeId);
			}

			// set new heartbeat time to default
			if (_heartbeatTime1StructVariableProxy != null)
			{
				_heartbeatTime1StructVariableProxy.SetValue(time);
			}
		}

		#endregion

		
		#region Heartbeat Consumer 2

		/// <summary>
		/// Initializes the heartbeat consumer 2 viewmodel.
		/// </summary>
		/// <returns></returns>
		private bool InitHeartbeatConsumer2ViewModel()
		{
			var ok = false;

			var dcsCanOpenCommunication = AxisInfo.DcsCanOpenCommunication;

			// get heartbeat consumer 2 node id parameter from the EDD
			if (SearchParameter(dcsCanOpenCommunication.HeartbeatTimeConsumer2.Index, dcsCanOpenCommunication.HeartbeatTimeConsumer2.SubIndex, out _heartbeatConsumer2ParameterEntry))
			{
				InitNodeId2Model();
				InitHeartbeatTime2Model();

				ok = true;
			}

			return ok;
		}

		/// <summary>
		/// Initializes the model of the heartbeat consumer 2 node id attributes.
		/// </summary>
		public void InitNodeId2Model()
		{
			if (_heartbeatConsumer2ParameterEntry != null)
			{
				// get node id structure from parameter entry
				_nodeId2StructVariableProxy = _heartbeatConsumer2ParameterEntry.GetStructVariable("SCanHeartbeat_NodeId");
				NodeId2ViewModel.InitModel(_nodeId2StructVariableProxy);

				// register for changed event
				_nodeId2StructVariableProxy.Changed += OnNodeId2Changed;
			}
		}

		/// <summary>
		/// Initializes the model of the heartbeat consumer 2 heartbeat time attributes.
		/// </summary>
		public void InitHeartbeatTime2Model()
		{
			if (_heartbeatConsumer2ParameterEntry != null)
			{
				// get heartbeat time structure from parameter entry
				_heartbeatTime2StructVariableProxy = _heartbeatConsumer2ParameterEntry.GetStructVariable("SCanHeartbeat_HeartbeatTime");
				HeartbeatTime2ViewModel.InitModel(_heartbeatTime2StructVariableProxy);

				// register for changed event
				_heartbeatTime2StructVariableProxy.Changed += OnHeartbeatTime2Changed;
			}
		}

		/// <summary>
		/// Enables or disables the heartbeat consumer 2 accordingly to the state.
		/// </summary>
		/// <param name="state"></param>
		private void ActivateHeartbeatConsumer2(bool state)
		{
			long nodeId;
			long time;

			if (state)
			{
				// set to activated

				NodeId2ViewModel.IntValueMin = HeartbeatNodeActivatedValue;

				// evaluate new node id parameter value
				nodeId = GetNodeId(_nodeId1StructVariableProxy, SavedHeartbeatConsumer2NodeId);

				// set default time value
				time = HeartbeatConsumerTimeDefaultValue;
			}
			else
			{
				// set to deactivated

				// get actual node id and
				// save triggered node id
				nodeId = GetActualNodeId(_nodeId2StructVariableProxy);
				if (nodeId != HeartbeatNodeResetedValue)
				{
					SavedHeartbeatConsumer2NodeId = nodeId;
				}

				// The minimum drops to 0 before 0 is written, so the reset value passes the
				// editor's range check.
				NodeId2ViewModel.IntValueMin = HeartbeatNodeResetedValue;

				nodeId = HeartbeatNodeResetedValue;
				time = HeartbeatTimeResetValue;
			}

			// set new node id parameter value
			if (_nodeId2StructVariableProxy != null)
			{
				_nodeId2StructVariableProxy.SetValue(nodeId);
			}

			// set new heartbeat time to default
			if (_heartbeatTime2StructVariableProxy != null)
			{
				_heartbeatTime2StructVariableProxy.SetValue(time);
			}
		}

		#endregion


		#region Heartbeat Producer

		/// <summary>
		/// Initializes the heartbeat producer viewmodel.
		/// </summary>
		/// <returns></returns>
		private bool InitHeartbeatProducerViewModel()
		{
			var ok = false;

			var dcsCanOpenCommunication = AxisInfo.DcsCanOpenCommunication;

			// get hesrtbeat producer time parameter from the EDD
			if (SearchParameter(dcsCanOpenCommunication.HeartbeatTimeProducer.Index, dcsCanOpenCommunication.HeartbeatTimeProducer.SubIndex, out _heartbeatProducerParameterEntry))
			{
				InitHeartbeatProducerModel();
				ok = true;
			}

			return ok;
		}

		/// <summary>
		/// Initializes the model of the heartbeat producer attributes.
		/// </summary>
		public void InitHeartbeatProducerModel()
		{
			if (_heartbeatProducerParameterEntry != null)
			{
				// get parameter
				HeartbeatProducerViewModel.InitModel(_heartbeatProducerParameterEntry);

				// register for changed event
				_heartbeatProducerParameterEntry.Changed += OnHeartbeatProducerChanged;
			}
		}
		
		#endregion

		#region EventHandler

		private void OnNodeId1Changed(object sender, GenericEventArgs<IParameterModel> args)
		{
			// is heartbeat consumer 1 now activated?
			OnPropertyChanged("IsHeartbeatConsumer1Active");
		}

		private void OnHeartbeatTime1Changed(object sender, GenericEventArgs<IParameterModel> args)
		{
			// The unit is refreshed from the changed variable, since a new value may now read back
			// with or without a message.
			UpdateHeartbeatTimeUnit(args.Parameter as ParameterStructVariableProxy, HeartbeatTime1ViewModel);

			// is heartbeat consumer 1 now activated?
			OnPropertyChanged("IsHeartbeatConsumer1Active");
		}

		private void OnNodeId2Changed(object sender, GenericEventArgs<IParameterModel> args)
		{
			// is heartbeat consumer 2 now activated?
			OnPropertyChanged("IsHeartbeatConsumer2Active");
		}

		private void OnHeartbeatTime2Changed(object sender, GenericEventArgs<IParameterModel> args)
		{
			UpdateHeartbeatTimeUnit(args.Parameter as ParameterStructVariableProxy, HeartbeatTime2ViewModel);

			// is heartbeat consumer 2 now activated?
			OnPropertyChanged("IsHeartbeatConsumer2Active");
		}

		private void OnHeartbeatProducerChanged(object sender, GenericEventArgs<IParameterModel> args)
		{
			// is heartbeat producer now activated?
			OnPropertyChanged("IsHeartbeatProducerActive");
		}

		#endregion


	}
}
