using CommonNetLib.Controls.Parameters;
using CommonNetLib.Controls.SpinCtrl;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ErrorProtocol.Controls
{
	/// <summary>
	/// Usual parameter view model with special modifications for handling the axis node id.
	/// </summary>
	public class NodeIdParameterEditViewModel : ParameterViewModelBase
	{
		#region Members

		/// <summary> The lost focus command </summary>
		private System.Windows.Input.ICommand _lostFocusCommand;

		/// <summary> The key up command </summary>
		private System.Windows.Input.ICommand _keyUpCommand;

		/// <summary> The spin command </summary>
		private System.Windows.Input.ICommand _spinCommand;

		/// <summary> The axis proxy for accessing axis type </summary>
		private AxisProxy _axis;

		/// <summary> The helper parameter entry for the heartbeat node id parameter </summary>
		private ParameterEntryProxy _parameterEntry;

		/// <summary> Use to show the spinner </summary>
		private bool _isSpinnerVisible = true;

		/// <summary> Spinner mode </summary>
		private SpinMode _spinnterMode = SpinMode.DeltaDecimalWhenPressed;

		/// <summary> Spinner constant delta value </summary>
		private uint _spinnerDelta = 1;

		/// <summary> Spinner constant min delta value </summary>
		private uint _spinnerMinDelta = 1;

		/// <summary> Spinner constant factor value </summary>
		private double _spinnterFactor = 0.01;

		#endregion


		#region Construction (of object)

		/// <summary>
		/// Constructor
		/// </summary>
		public NodeIdParameterEditViewModel(AxisProxy axis)
		{
			_axis = axis;
			// The node id editor never reports its valid state to the parent page.
			ForwardValidStateToParent = false;
		}

		#endregion


		#region Properties (public)

		/// <summary>
		/// Gets the lost focus command.
		/// </summary>
		public System.Windows.Input.ICommand LostFocusCommand
		{
			get { return _lostFocusCommand ?? (_lostFocusCommand = new DelegateCommand(OnLostFocus, () => true)); }
		}

		/// <summary>
		/// Gets the key up command.
		/// </summary>
		public System.Windows.Input.ICommand KeyUpCommand
		{
			get { return _keyUpCommand ?? (_keyUpCommand = new DelegateCommand<System.Windows.Input.KeyEventArgs>(OnKeyUp, e => true)); }
		}

		/// <summary>
		/// Gets the Spin command.
		/// </summary>
		public System.Windows.Input.ICommand SpinCommand
		{
			get { return _spinCommand ?? (_spinCommand = new DelegateCommand<SpinEventArgs>(OnSpin, e => true)); }
		}

		/// <summary>
		/// Get or set the visibility of the spinner.
		/// </summary>
		/// <returns></returns>
		public bool IsSpinnerVisible
		{
			get { return _isSpinnerVisible; }
			set
			{
				if (value != _isSpinnerVisible)
				{
					_isSpinnerVisible = value;
					OnPropertyChanged("IsSpinnerVisible");
				}
			}
		}

		/// <summary>
		/// Get or set the spinner mode.
		/// </summary>
		/// <returns></returns>
		public SpinMode SpinnerMode
		{
			get { return _spinnterMode; }
			set
			{
				if (value != _spinnterMode)
				{
					_spinnterMode = value;
					OnPropertyChanged("SpinnerMode");
				}
			}
		}

		/// <summary>
		/// Get or set the spinner delta.
		/// </summary>
		/// <returns></returns>
		public uint SpinnerDelta
		{
			get { return _spinnerDelta; }
			set
			{
				if (value != _spinnerDelta)
				{
					_spinnerDelta = value;
					OnPropertyChanged("SpinnerDelta");
				}
			}
		}

		/// <summary>
		/// Get or set the spinner min. delta.
		/// </summary>
		/// <returns></returns>
		public uint SpinnerMinDelta
		{
			get { return _spinnerMinDelta; }
			set
			{
				if (value != _spinnerMinDelta)
				{
					_spinnerMinDelta = value;
					OnPropertyChanged("SpinnerMinDelta");
				}
			}
		}

		/// <summary>
		/// Get or set the spinner factor.
		/// </summary>
		/// <returns></returns>
		public double SpinnerFactor
		{
			get { return _spinnterFactor; }
			set
			{
				_spinnterFactor = value;
				OnPropertyChanged("SpinnerFactor");
			}
		}

		#endregion


		#region Methods (public)

		/// <summary>
		/// Sets the model and registers for changed events.
		/// While constructing the view model use the
		/// method InitModelData() to initialize the data
		/// after successful calling InitModel(...)
		/// to provide localized data.
		/// </summary>
		/// <param name="parameterModel">The parameter model.</param>
		/// <returns>true = success | false = failed</returns>
		public override bool InitModel(IParameterModel parameterModel)
		{
			var ok = false;

			if (base.InitModel(parameterModel))
			{
				// init spinner
				InitSpinnerMode(parameterModel);

				ok = true;
			}

			return ok;
		}

		/// <summary>
		/// Adds the helper model to the view model.
		/// </summary>
		/// <param name="parameterEntry"></param>
		public void AddHelperModel(ParameterEntryProxy parameterEntry)
		{
			_parameterEntry = parameterEntry;
		}

		/// <summary>
		/// Init the attributes of this viewmodel with localized data.
		/// </summary>
		/// <returns>true = success | false = failed</returns>
		public override bool InitModelData()
		{
			var ok = false;

			if (ParameterModel != null)
			{
				// load meta data
				Label = ParameterModel.Label;
				Format = ConvertFormat(ParameterModel.DefaultValueFormat, ParameterModel.DecimalPlaces, ParameterModel.SizeInBytes, ParameterModel.DataType, ParameterModel.AccessType);
				DecimalPlaces = ParameterModel.DecimalPlaces;

				InitReadOnly();

				// init ranges
				InitStringValues();
				InitIntValues();
				InitDoubleValues();

				ok = true;
			}

			return ok;
		}

		/// <summary>
		/// Intializes the spinner mode, delta, min. delta and factor.
		/// </summary>
		/// <param name="parameterModel"></param>
		/// <returns></returns>
		public bool InitSpinnerMode(IParameterModel parameterModel)
		{
			bool result = false;
			if (parameterModel != null && parameterModel.SpinnerMode != null)
			{
				SpinnerMode = (SpinMode)parameterModel.SpinnerMode.Mode;
				SpinnerDelta = parameterModel.SpinnerMode.Delta;
				SpinnerMinDelta = parameterModel.SpinnerMode.MinDelta;
				SpinnerFactor = parameterModel.SpinnerMode.Factor;
				result = true;
			}
			return result;
		}

		#endregion

		#region Methods (private)

		/// <summary>
		/// Gets the second node id out of the swapped parameter,
		/// which is the second heartbeat consumer node id.
		/// </summary>
		/// <param name="nodeId"></param>
		/// <returns></returns>
		private bool GetSecondNodeId(ref long nodeId)
		{
			var ok = false;

			if (_parameterEntry != null)
			{
				// The struct variable name must match the one the page uses for the same consumer
				// entry.
				var nodeIdStructVariableProxy = _parameterEntry.GetStructVariable("SCanHeartbeat_NodeId");
				if (nodeIdStructVariableProxy != null)
				{
					var message = string.Empty;
					ok = nodeIdStructVariableProxy.GetValue(ref nodeId, ref message);
				}
			}

			return ok;
		}

		/// <summary>
		/// Updates the current value to be valid if needed.
		/// </summary>
		public void UpdateInvalidValue()
		{
			// the invalid typed node id has to be limited to suitable values
			if (!IsValid)
			{
				// Order matters: the value is first clamped into the range and then rounded, so
				// the written value satisfies both.
				LimitValueToMinMaxRange();
				LimitValueToRoundingIncrement();

				// transfer only valid values
				WriteModelData();
			}
		}

		/// <summary>
		/// Executes the logic if the LostFocus event is triggered.
		/// </summary>
		protected virtual void OnLostFocus()
		{
			var newNodeId = default(long);

			if (IsValid)
			{
				// get node id
				newNodeId = IntValue;

				// get second node id
				long secondNodeId = 0;
				// Node id 0 means the other consumer is off, so two zero ids are not treated as a
				// clash.
				if (GetSecondNodeId(ref secondNodeId) && newNodeId != 0 && newNodeId == secondNodeId) 
				{
					// shows that the node id is used by another heartbeat consumer already
					CanErrorWarningDialogs.NodeIdAlreadyUsedErrorDialog(_axis, newNodeId, _parameterEntry);

					// If both are at the maximum the id steps down by one, for example 127 becomes
					// 126; otherwise the value stored in the parameter is restored.
					if (secondNodeId == IntValueMax && newNodeId == IntValueMax)
					{
						newNodeId = IntValueMax - 1;
					}
					else
					{
						// If the read fails newNodeId keeps the clashing value and that value is
						// written.
						GetActualNodeId(ref newNodeId);
					}

					// update the value in the UI field with the new adapted value
					IntValue = newNodeId;
				}

				// transfer only valid values
				WriteModelData();
			}
			else
			{
				// An invalid typed value is not written; the field is reset to the value stored in
				// the parameter.
				if (GetActualNodeId(ref newNodeId))
				{
					// update the value in the UI field with the new adapted value
					IntValue = newNodeId;
				}
			}
		}

		/// <summary>
		/// Gets the out of the paramter.
		/// </summary>
		/// <param name="nodeId"></param>
		/// <returns></returns>
		private bool GetActualNodeId(ref long nodeId)
		{
			var ok = false;

			if (ParameterModel != null)
			{
				var message = string.Empty;
				ok = ParameterModel.GetValue(ref nodeId, ref message);
			}

			return ok;
		}

		/// <summary>
		/// Executes the logic if KeyUp event is triggered.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnKeyUp(System.Windows.Input.KeyEventArgs e)
		{
			if (IsValid && e.Key == System.Windows.Input.Key.Return)
			{
				WriteModelData();
			}
		}

		/// <summary>
		/// Called while spinning.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSpin(SpinEventArgs e)
		{
			if (e != null && !IsReadOnly)
			{
				// Spinning with duplicate checks only applies to hex or the default format; in
				// other formats only the write below runs.
				if (Format == CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat.DF_HEX || Format == default(CommonNetLib.Controls.TextBoxCtrl.DaltelixTextBox.EDataFormat))
				{
					// get new node id
					var newNodeId = e.GetNewValue(IntValue, IntValueMin, IntValueMax);

					// get second node id
					long secondNodeId = 0;
					if (GetSecondNodeId(ref secondNodeId) && newNodeId != 0 && newNodeId == secondNodeId)
					{
						// On a clash at the edge of the range the id moves inward by one, so 127
						// becomes 126 and 1 becomes 2 with range 1..127.
						if (secondNodeId == IntValueMax && newNodeId == IntValueMax)
						{
							newNodeId = IntValueMax - 1;
						}
						else if (secondNodeId == IntValueMin && newNodeId == IntValueMin)
						{
							newNodeId = IntValueMin + 1;
						}
						else
						{
							// Otherwise the spin is applied a second time to skip over the other
							// consumer's id, for example from 4 past 5 to 6 when spinning up.
							newNodeId = e.GetNewValue(newNodeId, IntValueMin, IntValueMax);
						}
					}

					// update the value in the UI field
					IntValue = newNodeId;
				}

				// transfer only valid values
				WriteModelData();
			}
		}

		#endregion
	}
}
