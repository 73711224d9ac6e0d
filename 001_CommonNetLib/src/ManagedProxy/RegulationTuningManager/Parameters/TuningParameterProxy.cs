using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters.Interfaces;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters
{
	/// <summary>
	/// Proxy for a parameter of a parameter dictionary that is in the unmanaged code. The same callback interface will be used for the parameter class to access the unmanaged module via a relevant unmanaged callback interface.
	/// </summary>
	public class TuningParameterProxy : IParameterModel, IParameterRounding, IInteropCallbackInit
	{
		#region local members
		// callback interface to unmanaged code
		private ITuningParameterProxyCallback _proxyCallback = null;
		#endregion local members

		#region IInteropCallbackInit Members
		/// <summary>
		/// This function can be called to initialize the callback interface implementation in the managed environment. In this case implementation of the tuning parameter callback interface
		/// will be used to access the unmanaged module via relevant unmanaged callback interface.
		/// </summary>
		/// <param name="callback">unmanaged callback interface</param>
		/// <returns>True, if intialization was successful</returns>
		public bool InitCallbackInterface(IInteropCallback callback)
		{
			bool success = false;

			ITuningParameterProxyCallback parameterProxyCallback = callback as ITuningParameterProxyCallback;
			if (parameterProxyCallback != null)
			{
				this._proxyCallback = parameterProxyCallback;
				success = true;
			}

			return success;
		}

		/// <summary>
		/// This function can be called to reset callback interface implementation in the managed environment. This will disable further access to the unmanaged module.
		/// </summary>
		public void ResetCallbackInterface()
		{
			// After a reset, all getters fall back to their defaults: 0, empty string, false,
			// Unknown, NoAccess or null.
			this._proxyCallback = null;
		}

		/// <summary>
		/// Returns the used callback interface.
		/// </summary>
		/// <returns>A reference to the callback interface IInteropCallback, or null if there is no such interface.</returns>
		public IInteropCallback GetCallbackInterface()
		{
			return this._proxyCallback as IInteropCallback;
		}
		#endregion IInteropCallbackInit Members

		#region IParameterInfo members members 
		/// <summary>
		/// {index:subindex} 4 bytes parameter index
		/// </summary>
		public ushort Index
		{
			get
			{
				ushort parameterIndex = 0;
				if (null != this._proxyCallback)
				{
					// Without a callback, 0 is returned, which cannot be told apart from a real
					// index 0.
					parameterIndex = this._proxyCallback.GetIndex();
				}
				return parameterIndex;
			}
		}

		/// <summary>
		/// parameter subindex
		/// </summary>
		public byte SubIndex
		{
			get
			{
				byte parameterSubindex = 0;
				if (null != this._proxyCallback)
				{
					parameterSubindex = this._proxyCallback.GetSubIndex();
				}
				return parameterSubindex;
			}
		}

		/// <summary>
		/// unique identifier
		/// </summary>
		public string UniqueId
		{
			get
			{
				string uniqueId = string.Empty;
				if (null != this._proxyCallback)
				{
					uniqueId = this._proxyCallback.GetUniqueId();
				}
				return uniqueId;
			}
		}

		/// <summary>
		/// dictionary label (parameter name)
		/// </summary>
		public string Label
		{
			get
			{
				string label = string.Empty;
				if (null != this._proxyCallback)
				{
					label = this._proxyCallback.GetParameterName();
				}
				return label;
			}
		}

		/// <summary>
		/// parameters visibility, if false then parameter is not implemented in existing modules
		/// </summary>
		public bool Visible
		{
			get
			{
				bool visible = false;
				if (null != this._proxyCallback)
				{
					visible = this._proxyCallback.IsVisible();
				}
				return visible;
			}
		}

		/// <summary>
		/// signed/unsigned integer, float or enum
		/// </summary>
		public DataType DataType
		{
			get
			{
				DataType newValue = DataType.Unknown;
				if (null != this._proxyCallback)
				{
					DataType newValueTemplate = DataType.Unknown;
					if (this._proxyCallback.GetDataType(ref newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}

		/// <summary>
		/// string to identify DataType by user mainly for logging
		/// </summary>
		public string DataTypeLabel
		{
			get
			{
				string label = string.Empty;
				// The label is always empty, whatever the data type.
				return label;
			}
		}

		/// <summary>
		/// variable size
		/// </summary>
		public uint SizeInBytes
		{
			get
			{
				uint sizeInBytes = 0;
				if (null != this._proxyCallback)
				{
					sizeInBytes = this._proxyCallback.GetSizeInBytes();
				}
				return sizeInBytes;
			}
		}

		/// <summary>
		/// sizeInBits
		/// </summary>
		public uint SizeInBits
		{
			get
			{
				uint sizeInBits = 0;
				if (null != this._proxyCallback)
				{
					sizeInBits = this._proxyCallback.GetSizeInBits();
				}
				return sizeInBits;
			}
		}

		/// <summary>
		/// bit info, bit index in the input byte pattern and number of bits e.g. "(0:3),(3:4),(7:1)" or empty string
		/// </summary>
		public string BitInfo
		{
			get
			{
				string bitInfo = string.Empty;
				if (null != this._proxyCallback)
				{
					bitInfo = this._proxyCallback.GetBitInfo();
				}
				return bitInfo;
			}
		}

		/// <summary>
		/// accessType
		/// </summary>
		public AccessType AccessType
		{
			get
			{
				AccessType newValue = AccessType.NoAccess;
				if (null != this._proxyCallback)
				{
					AccessType newValueTemplate = AccessType.NoAccess;
					if (this._proxyCallback.GetAccessType(ref newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}

		/// <summary>
		/// string to identify AccessType by user mainly for logging
		/// </summary>
		public string AccessTypeLabel
		{
			get
			{
				string label = string.Empty;
				// The label is always empty, whatever the access type.
				return label;
			}
		}

		/// <summary>
		/// true, if written by master
		/// </summary>
		public bool IsWritable
		{
			get
			{
				bool writable = false;
				if (null != this._proxyCallback)
				{
					writable = this._proxyCallback.IsWritable();
				}
				return writable;
			}
		}

		/// <summary>
		/// true, if read by master
		/// </summary>
		public bool IsReadable
		{
			get
			{
				bool readable = false;
				if (null != this._proxyCallback)
				{
					readable = this._proxyCallback.IsReadable();
				}
				return readable;
			}
		}

		/// <summary>
		/// true, if visible in a variable browser
		/// </summary>
		public bool IsVisible
		{
			get
			{
				bool visible = false;
				if (null != this._proxyCallback)
				{
					visible = this._proxyCallback.IsVisible();
				}
				return visible;
			}
		}

		/// <summary>
		/// true, if persistent
		/// </summary>
		public bool IsPersistent
		{
			get
			{
				// This is a constant; it is not queried from native code.
				return true;
			}
		}

		/// <summary>
		/// true, if only for debugging, not shown in normal user level
		/// </summary>
		public bool IsDebugOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// checks if the parameter is supported on the controller type
		/// </summary>
		public bool IsSupported
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// returns true if variable belongs to user level
		/// </summary>
		/// <param name="userLevel">user level</param>
		/// <returns>true if variable belongs to user access level</returns>
		public bool IsUserLevelAvailable(string userLevel)
		{
			// userLevel is ignored, and every level is reported as available.
			return true;
		}

		/// <summary>
		/// value maximum and minimum.
		/// </summary>
		/// <typeparam name="T">The type parameter. It should described signed int64, unsigned int64 or double.</typeparam>
		/// <param name="minValue">minimum of the values</param>
		/// <param name="maxValue">maximum of the values</param>
		/// <returns>TRUE, if the range of test values could be computed</returns>
		public bool GetRange<T>(ref T minValue, ref T maxValue)
		{
			bool rangeComputed = false;
			if (null != this._proxyCallback)
			{
				#region double
				// Only double, Int64 and UInt64 are handled. Any other T returns false and leaves
				// minValue and maxValue untouched.
				if (typeof(T) == typeof(double))
				{
					double min = 0.0;
					double max = 0.0;
					if (this._proxyCallback.GetRange(ref min, ref max))
					{
						// A generic T cannot be cast directly from double, so the value is boxed
						// to object and unboxed. This succeeds because the typeof check guarantees
						// T is exactly double.
						minValue = (T)(object)min;
						maxValue = (T)(object)max;
						rangeComputed = true;
					}
				}
				#endregion double
				#region signed
				else if (typeof(T) == typeof(Int64))
				{
					long min = 0;
					long max = 0;
					if (this._proxyCallback.GetRange(ref min, ref max))
					{
						minValue = (T)(object)min;
						maxValue = (T)(object)max;
						rangeComputed = true;
					}
				}
				#endregion signed
				#region unsigned
				else if (typeof(T) == typeof(UInt64))
				{
					ulong min = 0;
					ulong max = 0;
					if (this._proxyCallback.GetRange(ref min, ref max))
					{
						minValue = (T)(object)min;
						maxValue = (T)(object)max;
						rangeComputed = true;
					}
				}
				#endregion unsigned
			}
			return rangeComputed;
		}

		/// <summary>
		/// value maximum and minimum. correspondending messages
		/// </summary>
		/// <typeparam name="T">The type parameter.</typeparam>
		/// <param name="minValue">to get the minimum of the values</param>
		/// <param name="maxValue">to get the maximum of the values</param>
		/// <param name="minMessage">to get the message that describes why the minimum is as it is(can be empty)</param>
		/// <param name="maxMessage">to get the message that describes why the maximum is as it is(can be empty)</param>
		/// <returns>to get the value of minimum and maximum(and the reason why they are as they are), and TRUE if the range of test values could be computed</returns>
		public bool GetRange<T>(ref T minValue, ref T maxValue, ref string minMessage, ref string maxMessage)
		{
			// The message parameters are never written and keep whatever the caller passed in.
			return this.GetRange<T>(ref minValue, ref maxValue);
		}

		/// <summary>
		/// range of an enum for each value
		/// </summary>
		/// <typeparam name="T">The type parameter.</typeparam>
		/// <param name="enumRange">returned enum range</param>
		/// <returns>success</returns>
		public bool GetEnumRange<T>(ref List<T> enumRange)
		{
			// This always returns false and leaves enumRange untouched.
			return false;
		}

		/// <summary>
		/// default value format
		/// </summary>
		public ValueFormat DefaultValueFormat
		{
			get
			{
				ValueFormat newValue = ValueFormat.Unknown;
				if (null != this._proxyCallback)
				{
					ValueFormat newValueTemplate = ValueFormat.Unknown;
					if (this._proxyCallback.GetDefaultValueFormat(ref newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}

		/// <summary>
		/// decimal places
		/// </summary>
		public uint DecimalPlaces
		{
			get
			{
				uint newValue = 0;
				if (null != this._proxyCallback)
				{
					uint newValueTemplate = 0;
					if (this._proxyCallback.GetDecimalPlaces(ref newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}

		/// <summary>
		/// returns the current value as a byte array
		/// </summary>
		/// <param name="value">byte array containing the value</param>
		/// <returns>success</returns>
		public bool GetValue(ref byte[] value)
		{
			// This always returns false and leaves the byte array untouched.
			return false;
		}

		/// <summary>
		/// return converted value
		/// </summary>
		/// <param name="value">out param for the converted value</param>
		/// <param name="unit">out param for the unit of the value</param>
		/// <param name="format">out param for the value format</param>
		/// <returns>true on success</returns>
		public bool GetValue(ref string value, ref string unit, ValueFormat format)
		{
			bool valueReturned = false;

			if (null != this._proxyCallback)
			{
				// format selects the text form that native code produces for value and unit.
				valueReturned = this._proxyCallback.GetValue(ref value, ref unit, format);
			}

			return valueReturned;
		}

		/// <summary>
		/// reads the current value of the parameter as value-unit pair.
		/// </summary>
		/// <typeparam name="T">The type parameter.</typeparam>
		/// <param name="value">value returned</param>
		/// <param name="unit">unit of value</param>
		/// <returns>success</returns>
		public bool GetValue<T>(ref T value, ref string unit)
		{
			bool success = false;
			if (null != this._proxyCallback)
			{
				#region double
				// unit is passed to native code only for the three supported types. For other T,
				// both value and unit come back unchanged with false.
				if (typeof(T) == typeof(double))
				{
					double valueDouble = 0.0;
					if (this._proxyCallback.GetValue(ref valueDouble, ref unit))
					{
						value = (T)(object)valueDouble;
						success = true;
					}
				}
				#endregion double
				#region signed
				else if (typeof(T) == typeof(Int64))
				{
					Int64 valueSigned = 0;
					if (this._proxyCallback.GetValue(ref valueSigned, ref unit))
					{
						value = (T)(object)valueSigned;
						success = true;
					}
				}
				#endregion signed
				#region unsigned
				else if (typeof(T) == typeof(UInt64))
				{
					UInt64 valueUnsigned = 0;
					if (this._proxyCallback.GetValue(ref valueUnsigned, ref unit))
					{
						value = (T)(object)valueUnsigned;
						success = true;
					}
				}
				#endregion unsigned
			}
			return success;
		}

		/// <summary>
		/// sets value for T (double, signed or unsigned 64 bit integer)
		/// </summary>
		/// <typeparam name="T">double, Int64 or UInt64</typeparam>
		/// <param name="value">value in native unit</param>
		/// <returns>true on success</returns>
		public bool SetValue<T>(T value)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				#region double
				if (typeof(T) == typeof(double))
				{
					// The unboxing cast is valid only because the typeof check above guarantees T
					// is double. A T of int falls through all branches and returns false, with no
					// conversion.
					double valueDouble = (double)(object)value;
					if (this._proxyCallback.SetValue(valueDouble))
					{
						success = true;
					}
				}
				#endregion double
				#region signed
				else if (typeof(T) == typeof(Int64))
				{
					Int64 valueSigned = (Int64)(object)value;
					if (this._proxyCallback.SetValue(valueSigned))
					{
						success = true;
					}
				}
				#endregion signed
				#region unsigned
				else if (typeof(T) == typeof(UInt64))
				{
					UInt64 valueUnsigned = (UInt64)(object)value;
					if (this._proxyCallback.SetValue(valueUnsigned))
					{
						success = true;
					}
				}
				#endregion unsigned
			}

			return success;
		}

		/// <summary>
		/// returns the description of an enum value, or an empty string
		/// </summary>
		/// <param name="value">enum value as string</param>
		/// <param name="description">description</param>
		/// <returns>true on success</returns>
		public bool GetValueDescription(string value, ref string description)
		{
			return false;
		}

		/// <summary>
		/// returns the description of a value
		/// </summary>
		/// <typeparam name="T">any type (handles every type of number)</typeparam>
		/// <param name="value">value</param>
		/// <param name="description">description</param>
		/// <returns>true on success</returns>
		public bool GetValueDescription<T>(T value, ref string description)
		{
			return false;
		}

		/// <summary>
		/// sets enum value for variablePath
		/// </summary>
		/// <param name="value">value in string format</param>
		/// <returns>true on success</returns>
		public bool SetValue(string value)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				success = this._proxyCallback.SetValue(value);
			}
			
			return success;
		}

		/// <summary>
		/// Get quantity default
		/// </summary>
		/// <param name="value">out param for the default value as string</param>
		/// <param name="unit">out param for the default values unit as string</param>
		/// <param name="format">the value format</param>
		/// <returns>true on success</returns>
		public bool GetDefaultValue(ref string value, ref string unit, ValueFormat format)
		{
			return false;
		}

		/// <summary>
		/// Get quantity default
		/// </summary>
		/// <typeparam name="T">The type parameter. It should described signed int64, unsigned int64 or double.</typeparam>
		/// <param name="value">default value</param>
		/// <param name="unit">out param for unit</param>
		/// <returns>success</returns>
		public bool GetDefaultValue<T>(ref T value, ref string unit)
		{
			return false;
		}

		/// <summary>
		/// Get quantity default and change the existing value to the default value.
		/// </summary>
		/// <returns>success</returns>
		public bool SetDefaultValue()
		{
			// Reports success without doing anything and without contacting native code.
			return true;
		}

		/// <summary>
		/// return raw value (not converted, if raw value is enum value IntValue is returned
		/// </summary>
		/// <typeparam name="T">type of value</typeparam>
		/// <param name="value">uncovnerted value</param>
		/// <returns>true on success</returns>
		public bool GetRawValue<T>(ref T value)
		{
			return false;
		}

		/// <summary>
		/// gets the data variables getter
		/// </summary>
		/// <param name="dataUniqueId">Data unique id</param>
		/// <param name="dataValue">The data value.</param>
		/// <returns>True on success, false on error</returns>
		public bool GetDataValue(string dataUniqueId, ref double[] dataValue)
		{
			bool success = false;

			if (null != this._proxyCallback)
			{
				// dataValue is passed by ref, so native code may replace the array. Without a
				// callback, the caller's array is returned as it was.
				success = this._proxyCallback.GetDataValue(dataUniqueId, ref dataValue);
			}

			return success;
		}

		/// <summary>
		/// spinner mode
		/// </summary>
		public ParameterSpinnerMode SpinnerMode
		{
			get
			{
				// null means either that no callback is set or that the native query failed.
				// Callers must check for null before use.
				ParameterSpinnerMode newValue = null;
				if (null != this._proxyCallback)
				{
					// Native code fills the fields of this fresh instance. It is handed out only
					// if the call succeeds.
					ParameterSpinnerMode newValueTemplate = new ParameterSpinnerMode();
					if (this._proxyCallback.GetSpinnerMode(newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}

		/// <summary>
		/// rounding increment
		/// </summary>
		public double RoundingIncrement
		{
			get
			{
				double newValue = 0.0;
				if (null != this._proxyCallback)
				{
					double newValueTemplate = 0.0;
					if (this._proxyCallback.GetRoundingIncrement(ref newValueTemplate))
					{
						newValue = newValueTemplate;
					}
				}
				return newValue;
			}
		}

		/// <summary>
		/// Gets the uniqueId value for an enumVariables value (e.g. struct member with underlying enum type)
		/// </summary>
		/// <param name="structVariableUniqueId">uniqueId of the (parent) struct variable that contains the enum member</param>
		/// <param name="index">index value</param>
		/// <param name="uniqueId">uniqueId of the enum variable</param>
		/// <returns>True on success</returns>
		public bool GetEnumVariableUniqueId(string structVariableUniqueId, int index, ref string uniqueId)
		{
			return false;
		}
		#endregion IParameterInfo members

		#region IParameterModel members
		/// <summary>
		/// indicate that parameter value should be refreshed
		/// </summary>
		public event EventHandler<GenericEventArgs<IParameterModel>> Changed;

		/// <summary>
		/// indicates that the parameter range was changed
		/// </summary>
		public event EventHandler<GenericEventArgs<IParameterModel>> RangeChanged;

		/// <summary>
		/// indicates that the parameter initial (default) value was changed
		/// </summary>
		public event EventHandler<GenericEventArgs<IParameterModel>> InitialValueChanged;

		/// <summary>
		/// On parameter changed event
		/// </summary>
		public virtual void OnParameterChanged()
		{
			// The delegate is copied locally for the same reason as in the manager's event
			// raisers. The event argument carries this parameter, so listeners can re-read its
			// value or range.
			EventHandler<GenericEventArgs<IParameterModel>> handler = this.Changed;
			if (null != handler)
			{
				handler(this, new GenericEventArgs<IParameterModel>(this));
			}
		}

		/// <summary>
		/// On range changed event
		/// </summary>
		public virtual void OnRangeChanged()
		{
			EventHandler<GenericEventArgs<IParameterModel>> handler = this.RangeChanged;
			if (null != handler)
			{
				handler(this, new GenericEventArgs<IParameterModel>(this));
			}
		}

		/// <summary>
		/// On initial value changed
		/// </summary>
		public virtual void OnInitialValueChanged()
		{
			EventHandler<GenericEventArgs<IParameterModel>> handler = this.InitialValueChanged;
			if (null != handler)
			{
				handler(this, new GenericEventArgs<IParameterModel>(this));
			}
		}
		#endregion IParameterModel members

		#region IParameterRounding members
		/// <summary>
		/// Gets parameter rounding text
		/// </summary>
		public string TooltipText
		{
			get
			{
				string text = string.Empty;
				if (null != this._proxyCallback)
				{
					text = this._proxyCallback.GetTooltipText();
				}
				return text;
			}
		}
		#endregion IParameterRounding members
	}
}
