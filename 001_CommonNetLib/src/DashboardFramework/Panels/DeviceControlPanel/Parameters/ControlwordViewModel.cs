/*
 * Presents a drive's control word as a hex-formatted parameter editor with a bitset tooltip whose
 * bit labels depend on the drive's reported mode of operation. A Maximized Initialize connects the
 * control word and the mode-of-operation display through the connection manager, and continues
 * only if the control word connects. Show starts low-priority auto-update of both, fills the
 * model, builds the tooltip once and then subscribes to change events. Hide stops the updates and
 * removes the subscriptions, and a Maximized Release disconnects both parameters. Each change
 * event rebuilds the whole tooltip from the changed parameter plus the other stored connection.
 */
#region

using System;
using System.Reflection;
using System.Windows;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.TextBoxCtrl;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses.Tooltips;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.Themes;

#endregion

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Parameters
{
	public class ControlwordViewModel
		: ParameterEditViewModel
	{
		private readonly AxisProxy _axisProxy;
		private readonly ParameterViewConnectionManagerProxy _connectionManager;

		/// <summary>
		/// Both connections stay null until a Maximized Initialize connects them, and they go back
		/// to null only after a successful disconnect, so every reader checks for null before use.
		/// </summary>
		private ViewConnectedParameterProxy _connectedParameterControlWord;
		private ViewConnectedParameterProxy _connectedParameterModeOfOperation;

		/// <summary>
		/// Loaded once in the constructor and then read by UpdateTooltipBitsetEntries for every bit
		/// label.
		/// </summary>
		private ResourceDictionary _resourceDictionary;

		private BitsetTooltipViewModel _tooltipViewModel;

		public ControlwordViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
			: base(DaltelixTextBox.EDataFormat.DF_HEX)
		{
			// The element starts hidden, with no label and no spinner; its visibility for the
			// Maximized mode is handed to SetAfterInitVisibility below.
			IsVisible = false;
			ShowLabel = false;
			IsSpinnerVisible = false;

			_axisProxy = axisProxy;
			_connectionManager = connectionManager;

			SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

			InitResources();
		}

		/// <summary>
		/// Null when no axis proxy was supplied; the connect methods check this before they reach
		/// the drive description.
		/// </summary>
		private IAxisInfo AxisInfo
		{
			get { return (_axisProxy != null) ? _axisProxy.AxisInfo : null; }
		}

		private BitsetTooltipViewModel CreateBitsetTooltipViewModel()
		{
			var result = new BitsetTooltipViewModel();
			result.InitParent(this);

			return result;
		}

		public BitsetTooltipViewModel TooltipViewModel
		{
			// Created on first read with this view model as its parent; the setter replaces the
			// instance and raises a change notification so bindings follow the new object.
			get { return _tooltipViewModel ?? (_tooltipViewModel = CreateBitsetTooltipViewModel()); }
			set
			{
				_tooltipViewModel = value;
				OnPropertyChanged("TooltipViewModel");
			}
		}

		/// <summary>
		/// Rebuilds the tooltip from the changed control word carried by the event and the stored
		/// mode-of-operation connection; events with null args are ignored.
		/// </summary>
		private void OnControlWordChanged(object sender, GenericEventArgs<IParameterModel> args)
		{
			if (args != null)
			{
				this.UpdateTooltip(args.Parameter, _connectedParameterModeOfOperation);
			}
		}

		/// <summary>
		/// Same rebuild, but takes the mode from the event and the control word from the stored
		/// connection.
		/// </summary>
		private void OnModeOfOperationChanged(object sender, GenericEventArgs<IParameterModel> args)
		{
			if (args != null)
			{
				this.UpdateTooltip(_connectedParameterControlWord, args.Parameter);
			}
		}

		private void InitResources()
		{
			// Builds a component URI to Themes/Generic.xaml inside the executing assembly, so the
			// labels come from the assembly that holds this class rather than from the calling
			// application.
			_resourceDictionary = new ResourceDictionary
			                      {
				                      Source =
					                      new Uri(String.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name),
					                              UriKind.RelativeOrAbsolute)
			                      };
		}

		/// <summary>
		/// Rebuilds from the two stored connections; Show calls this for the first tooltip, before
		/// the change events are subscribed.
		/// </summary>
		private void UpdateTooltip()
		{
			UpdateTooltip(_connectedParameterControlWord, _connectedParameterModeOfOperation);
		}

		private void UpdateTooltip(IParameterModel controlWordModel, IParameterModel operationModeDisplayModel)
		{
			// Starts as Unknown, so a missing or unreadable mode display falls through to the
			// all-reserved default labels.
			var operationMode = Cia402OperationMode.Unknown;
			// Cleared first because every rebuild appends its sixteen entries again.
			TooltipViewModel.Clear();

			// The header call is where the mode gets read, so it must run before the bit labels,
			// which depend on that mode.
			UpdateTooltipHeader(controlWordModel, operationModeDisplayModel, ref operationMode);

			UpdateTooltipBitsetEntries(operationMode);

			// A failed or skipped read leaves ParameterValue untouched by this method.
			UpdateTooltipState(controlWordModel);
		}

		private void UpdateTooltipState(IParameterModel controlWordModel)
		{
			var message = string.Empty;
			long value = 0;

			if ((controlWordModel != null) && (controlWordModel.GetValue(ref value, ref message)))
			{
				TooltipViewModel.ParameterValue = value;
			}
		}

		private void UpdateTooltipBitsetEntries(Cia402OperationMode operationMode)
		{
			// The first four labels are the same in every mode, and each switch branch adds twelve
			// more, so the tooltip always holds sixteen entries, one per bit of the 16-bit control
			// word starting at bit 0.
			TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelSwitchOn]);
			TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelEnableVoltage]);
			TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelQuickStop]);
			TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelEnableOperation]);

			// The mode picks the labels for bits 4 to 15. Any mode without its own branch,
			// including Unknown, gets reserved labels only.
			switch (operationMode)
			{
				// Profile position: bits 4 to 6 handle the setpoint, bit 7 is fault reset, bit 8
				// is halt, bits 9 to 14 are reserved and bit 15 is endless movement.
				case Cia402OperationMode.ProfilePositionMode:
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelNewSetpoint]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelChangeSetImmediately]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelAbsRel]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelFaultReset]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelHalt]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelEndlessMovement]);
					break;
				// Profile velocity: bits 4 to 6 are reserved, bit 7 is fault reset, bit 8 is halt
				// and bits 9 to 15 are reserved.
				case Cia402OperationMode.ProfileVelocityMode:
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelFaultReset]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelHalt]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					break;
				// Homing: bit 4 starts the homing operation, bits 5 and 6 are reserved, bit 7 is
				// fault reset, bit 8 is halt and bits 9 to 15 are reserved.
				case Cia402OperationMode.HomingMode:
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelHomingOperationStart]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelFaultReset]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelHalt]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					break;
				default:
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					TooltipViewModel.Add((string) _resourceDictionary[ResourceKeys.LabelReserved]);
					break;
			}
		}

		/// <summary>
		/// Reads the control word as a hex string for the header and the mode display as a number.
		/// The mode is returned through the ref parameter and keeps the value passed in when that
		/// read fails. Both reads share one message variable, whose content is never used.
		/// </summary>
		private void UpdateTooltipHeader(IParameterModel controlWordModel,
		                                 IParameterModel operationModeDisplayModel, ref Cia402OperationMode operationMode)
		{
			var message = string.Empty;
			long modeOfOperation = 0;
			var controlwordHex = string.Empty;

			if ((controlWordModel != null) && (controlWordModel.GetValue(ref controlwordHex, ref message, ValueFormat.Hex)))
			{
				TooltipViewModel.ParameterName = controlWordModel.Label;
				TooltipViewModel.ParameterValueDisplay = controlwordHex;
			}

			if ((operationModeDisplayModel != null) && (operationModeDisplayModel.GetValue(ref modeOfOperation, ref message)))
			{
				// The number is cast to the enum without a range check, so a value that matches no
				// branch lands in the default case of the bitset switch.
				operationMode = (Cia402OperationMode) modeOfOperation;
			}
		}

		/// <summary>
		/// In Maximized mode the base initialization runs only after the control word connects, and
		/// a failed connection returns false without calling base.Initialize. Other modes skip
		/// connecting entirely.
		/// </summary>
		public override bool Initialize(object source, UiElementInitializeMode mode)
		{
			var result = false;
			if (mode == UiElementInitializeMode.Maximized)
			{
				result = ConnectParameters();
				if (result)
				{
					result = base.Initialize(source, mode);
				}
			}
			else
			{
				result = base.Initialize(source, mode);
			}

			return result;
		}

		public override bool Release(object source, UiElementInitializeMode mode)
		{
			bool result;

			if (mode == UiElementInitializeMode.Maximized)
			{
				result = DisconnectParameters();
				// The compound &= still evaluates base.Release when the disconnects fail, and the
				// result is false if either part fails.
				result &= base.Release(source, mode);
			}
			else
			{
				result = base.Release(source, mode);
			}

			return result;
		}

		/// <summary>
		/// Auto-update starts and the model is filled before the first tooltip build. Events are
		/// subscribed last, so the handlers cannot run before that tooltip exists.
		/// </summary>
		public override bool Show()
		{
			var result = base.Show();
			StartParametersAutoUpdate();

			InitModelData();

			UpdateTooltip();

			RegisterEvents();

			return result;
		}

		/// <summary>
		/// Reverses Show before base.Hide, so no change event rebuilds the tooltip while the
		/// element is hidden.
		/// </summary>
		public override bool Hide()
		{
			StopParametersAutoUpdate();

			UnregisterEvents();
			return base.Hide();
		}

		/// <summary>
		/// Returns false when there is no axis info or connection manager, or when the manager
		/// refuses the connection; on success the out field holds the connected proxy.
		/// </summary>
		private bool ConnectControlWordParameter()
		{
			var result = false;
			if ((AxisInfo != null) && (_connectionManager != null))
			{
				var drive = AxisInfo.DcsCanOpenDrive;

				result = _connectionManager.ConnectParameter(drive.ControlWord.Index,
				                                             drive.ControlWord.SubIndex,
				                                             out _connectedParameterControlWord);
			}
			return result;
		}

		/// <summary>
		/// The result of this connection is ignored, so the editor still works without a mode
		/// display; the tooltip then shows reserved labels for bits 4 to 15.
		/// </summary>
		private void ConnectModeOfOperationDisplayParameter()
		{
			if ((AxisInfo != null) && (_connectionManager != null))
			{
				var drive = AxisInfo.DcsCanOpenDrive;

				_connectionManager.ConnectParameter(drive.ModesOfOperationDisplay.Index,
				                                    drive.ModesOfOperationDisplay.SubIndex,
				                                    out _connectedParameterModeOfOperation);
			}
		}

		/// <summary>
		/// The control word is required: InitModel binds the editor to it, and the mode display is
		/// connected only after that connection succeeds.
		/// </summary>
		private bool ConnectParameters()
		{
			var result = ConnectControlWordParameter();

			if (result)
			{
				InitModel(_connectedParameterControlWord);
			}

			if (result)
			{
				ConnectModeOfOperationDisplayParameter();
			}

			return result;
		}

		/// <summary>
		/// The field is cleared only after a successful disconnect, so a failed attempt keeps the
		/// reference for a later Release to retry; with nothing connected, this reports success.
		/// </summary>
		private bool DisconnectControlWordParameter()
		{
			var result = true;
			if ((_connectedParameterControlWord != null) && (_connectionManager != null))
			{
				result = _connectionManager.DisconnectParameter(_connectedParameterControlWord);
				if (result)
				{
					_connectedParameterControlWord = null;
				}
			}
			return result;
		}

		private bool DisconnectModeOfOperationParameter()
		{
			var result = true;
			if ((_connectionManager != null) && (_connectedParameterModeOfOperation != null))
			{
				result = _connectionManager.DisconnectParameter(_connectedParameterModeOfOperation);

				if (result)
				{
					_connectedParameterModeOfOperation = null;
				}
			}

			return result;
		}

		private bool DisconnectParameters()
		{
			// The non-short-circuit & makes both disconnects run even when the first one fails.
			return DisconnectControlWordParameter() & DisconnectModeOfOperationParameter();
		}

		/// <summary>
		/// Show and Hide must alternate, because each Show adds one subscription per connected
		/// parameter and only Hide removes it.
		/// </summary>
		private void RegisterEvents()
		{
			if (_connectedParameterControlWord != null)
			{
				_connectedParameterControlWord.Changed += OnControlWordChanged;
			}

			if (_connectedParameterModeOfOperation != null)
			{
				_connectedParameterModeOfOperation.Changed += OnModeOfOperationChanged;
			}
		}

		private void UnregisterEvents()
		{
			if (_connectedParameterControlWord != null)
			{
				_connectedParameterControlWord.Changed -= OnControlWordChanged;
			}

			if (_connectedParameterModeOfOperation != null)
			{
				_connectedParameterModeOfOperation.Changed -= OnModeOfOperationChanged;
			}
		}

		/// <summary>
		/// Both parameters poll at low priority until Hide calls StopParametersAutoUpdate.
		/// </summary>
		private void StartParametersAutoUpdate()
		{
			if (_connectedParameterControlWord != null)
			{
				_connectedParameterControlWord.StartAutoUpdate(ViewConnectedParameterPriority.Low);
			}

			if (_connectedParameterModeOfOperation != null)
			{
				_connectedParameterModeOfOperation.StartAutoUpdate(ViewConnectedParameterPriority.Low);
			}
		}

		private void StopParametersAutoUpdate()
		{
			if (_connectedParameterControlWord != null)
			{
				_connectedParameterControlWord.StopAutoUpdate();
			}

			if (_connectedParameterModeOfOperation != null)
			{
				_connectedParameterModeOfOperation.StopAutoUpdate();
			}
		}
	};
}
