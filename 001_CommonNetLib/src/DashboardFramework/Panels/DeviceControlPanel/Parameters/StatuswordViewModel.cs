/*
 * Read-only hex display of an axis's status word, with a tooltip that names each of its 16 bits.
 * Initialize in Maximized mode connects the status word and the modes of operation display. Show
 * starts their low-priority polling and subscribes to their changes, and every change rebuilds the
 * tooltip through UpdateTooltip. Hide and Release undo these steps in the same split. The labels
 * of bits 12 and 13 depend on the mode of operation read from the second parameter.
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
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.Themes;

#endregion

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Parameters
{
	/// <summary>
	/// Shows the drive status word in hex with a per-bit tooltip, the counterpart of
	/// ControlwordViewModel. Bits 12 and 13 are labelled after the mode of operation display.
	/// </summary>
	public class StatuswordViewModel
		: ParameterEditViewModel
	{
		/// <summary>
		/// Labels of bits 0 to 11 in bit order; UpdateTooltip adds them first, so each label's
		/// position in this array is its bit number.
		/// </summary>
		private static readonly ResourceKey[] CommonBits =
		{
			ResourceKeys.LabelStatuswordReadyToSwitchOn, ResourceKeys.LabelStatuswordSwitchedOn,
			ResourceKeys.LabelStatuswordOperationEnable, ResourceKeys.LabelStatuswordFault,
			ResourceKeys.LabelStatuswordVoltageEnabled, ResourceKeys.LabelStatuswordQuickStop,
			ResourceKeys.LabelStatuswordSwitchedOnDisable, ResourceKeys.LabelStatuswordWarning,
			ResourceKeys.LabelStatuswordReserved, ResourceKeys.LabelStatuswordRemote,
			ResourceKeys.LabelStatuswordTargetReached, ResourceKeys.LabelStatuswordInternalLimitActive
		};

		private readonly AxisProxy _axisProxy;
		private readonly ParameterViewConnectionManagerProxy _connectionManager;

		private ViewConnectedParameterProxy _connectedParameterStatusWord;
		private ViewConnectedParameterProxy _connectedParameterModeOfOperation;

		/// <summary>
		/// Loaded from this assembly's Generic.xaml so that LabelOf can look up the label strings
		/// by ResourceKey.
		/// </summary>
		private ResourceDictionary _resourceDictionary;

		private BitsetTooltipViewModel _tooltipViewModel;

		public StatuswordViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager)
			: base(DaltelixTextBox.EDataFormat.DF_HEX)
		{
			IsVisible = false;
			ShowLabel = false;
			IsSpinnerVisible = false;
			IsReadOnly = true;

			_axisProxy = axisProxy;
			_connectionManager = connectionManager;

			SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

			_resourceDictionary = new ResourceDictionary
			{
				Source = new Uri(String.Format("/{0};component/Themes/Generic.xaml", Assembly.GetExecutingAssembly().GetName().Name),
				                 UriKind.RelativeOrAbsolute)
			};
		}

		/// <summary>
		/// Created on first read and tied to this view model with InitParent; only the setter
		/// raises PropertyChanged, so the lazy creation raises no change.
		/// </summary>
		public BitsetTooltipViewModel TooltipViewModel
		{
			get
			{
				if (_tooltipViewModel == null)
				{
					_tooltipViewModel = new BitsetTooltipViewModel();
					_tooltipViewModel.InitParent(this);
				}
				return _tooltipViewModel;
			}
			set
			{
				_tooltipViewModel = value;
				OnPropertyChanged("TooltipViewModel");
			}
		}

		private void OnParameterChanged(object sender, GenericEventArgs<IParameterModel> args)
		{
			UpdateTooltip();
		}

		private string LabelOf(ResourceKey key)
		{
			return (string)_resourceDictionary[key];
		}

		private void UpdateTooltip()
		{
			var message = string.Empty;
			var hex = string.Empty;
			long value = 0;
			long modeOfOperation = 0;
			// The tooltip is rebuilt from scratch on every call; message serves only as the unit
			// output of the reads below.
			TooltipViewModel.Clear();

			if ((_connectedParameterStatusWord != null) && _connectedParameterStatusWord.GetValue(ref hex, ref message, ValueFormat.Hex))
			{
				TooltipViewModel.ParameterName = _connectedParameterStatusWord.Label;
				TooltipViewModel.ParameterValueDisplay = hex;
			}
			if (_connectedParameterModeOfOperation != null)
			{
				_connectedParameterModeOfOperation.GetValue(ref modeOfOperation, ref message);
			}

			foreach (var key in CommonBits)
			{
				TooltipViewModel.Add(LabelOf(key));
			}
			// Bits 12 and 13 are added here, so each branch adds exactly two labels; any mode not
			// listed marks both bits as reserved.
			switch ((Cia402OperationMode)modeOfOperation)
			{
				case Cia402OperationMode.ProfilePositionMode:
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordSetpointAck));
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordFollowingError));
					break;
				case Cia402OperationMode.ProfileVelocityMode:
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordSpeed));
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordMaxSlippageError));
					break;
				case Cia402OperationMode.HomingMode:
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordHomingAttained));
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordHomingError));
					break;
				case Cia402OperationMode.CyclicSyncPositionMode:
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordDriveFollowsCommandValue));
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordFollowingError));
					break;
				case Cia402OperationMode.CyclicSyncVelocityMode:
				case Cia402OperationMode.CyclicSyncTorqueMode:
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordDriveFollowsCommandValue));
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordReserved));
					break;
				default:
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordReserved));
					TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordReserved));
					break;
			}
			// Bits 14 and 15 complete the 16 labels.
			TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordNotUsed));
			TooltipViewModel.Add(LabelOf(ResourceKeys.LabelStatuswordPositionReferencedToHomePosition));

			if ((_connectedParameterStatusWord != null) && _connectedParameterStatusWord.GetValue(ref value, ref message))
			{
				TooltipViewModel.ParameterValue = value;
			}
		}

		/// <summary>
		/// Modes other than Maximized go straight to the base. In Maximized mode the status word
		/// must connect, or base.Initialize is skipped and false is returned. The mode of operation
		/// connection is not checked, so without it the tooltip only loses its mode-dependent
		/// labels.
		/// </summary>
		public override bool Initialize(object source, UiElementInitializeMode mode)
		{
			if (mode != UiElementInitializeMode.Maximized)
			{
				return base.Initialize(source, mode);
			}
			var drive = (_axisProxy != null) ? _axisProxy.AxisInfo.DcsCanOpenDrive : null;
			var result = (drive != null) && (_connectionManager != null)
			             && _connectionManager.ConnectParameter(drive.StatusWord.Index, drive.StatusWord.SubIndex, out _connectedParameterStatusWord);
			if (result)
			{
				// InitModel binds the edit box to the status word before the base class
				// initializes.
				InitModel(_connectedParameterStatusWord);
				_connectionManager.ConnectParameter(drive.ModesOfOperationDisplay.Index, drive.ModesOfOperationDisplay.SubIndex,
				                                    out _connectedParameterModeOfOperation);
				result = base.Initialize(source, mode);
			}
			return result;
		}

		public override bool Release(object source, UiElementInitializeMode mode)
		{
			// The status word result is assigned and the mode result is combined with &=, so any
			// failed disconnect yields false; both fields are cleared either way.
			var result = true;
			if ((mode == UiElementInitializeMode.Maximized) && (_connectionManager != null))
			{
				if (_connectedParameterStatusWord != null)
				{
					result = _connectionManager.DisconnectParameter(_connectedParameterStatusWord);
					_connectedParameterStatusWord = null;
				}
				if (_connectedParameterModeOfOperation != null)
				{
					result &= _connectionManager.DisconnectParameter(_connectedParameterModeOfOperation);
					_connectedParameterModeOfOperation = null;
				}
			}
			// The non-short-circuit & runs base.Release even when a disconnect failed.
			return base.Release(source, mode) & result;
		}

		/// <summary>
		/// Polling and subscriptions start only here, after base.Show. UpdateTooltip runs once so
		/// that the tooltip is filled before the first change arrives.
		/// </summary>
		public override bool Show()
		{
			var result = base.Show();
			foreach (var parameter in new[] { _connectedParameterStatusWord, _connectedParameterModeOfOperation })
			{
				if (parameter != null)
				{
					parameter.StartAutoUpdate(ViewConnectedParameterPriority.Low);
					parameter.Changed += OnParameterChanged;
				}
			}
			InitModelData();
			UpdateTooltip();
			return result;
		}

		/// <summary>
		/// Stops polling and unsubscribes before base.Hide; the connections stay until Release.
		/// </summary>
		public override bool Hide()
		{
			foreach (var parameter in new[] { _connectedParameterStatusWord, _connectedParameterModeOfOperation })
			{
				if (parameter != null)
				{
					parameter.StopAutoUpdate();
					parameter.Changed -= OnParameterChanged;
				}
			}
			return base.Hide();
		}
	};
}
