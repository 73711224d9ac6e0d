/*
 * Wraps one analyzer parameter proxy for display, forwarding its name, raw value bytes, length,
 * direction, data type and flags. When the proxy is null, each forwarding getter returns a neutral
 * default. ValueToString turns the raw bytes into text: it picks a decimal or hexadecimal
 * converter from the locally held ValueFormat, and that converter then branches on the parameter's
 * data type. Writes to Value go straight to the proxy, while ValueFormat and Layer live only in
 * this object.
 */
using System;
using System.Linq;
using System.Text;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.MvvmFramework.Models;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data
{
    //parameter ViewModel
    public class AnalyzerParameterViewModel : ModelBase
    {
        //******************************************************************   
        //  Class Fields
        //******************************************************************           
        private readonly AnalyzerParameterProxy _analyzerParameterProxy;        

        /// <summary>
        /// A null proxy is accepted here, and the forwarding getters below fall back to defaults.
        /// The two converters, however, dereference the proxy without checking it.
        /// </summary>
        public AnalyzerParameterViewModel(AnalyzerParameterProxy proxy)
        {
            _analyzerParameterProxy = proxy;            
        }

        public string Name
        {
            get
            {
                string parameterName = string.Empty;

                if (_analyzerParameterProxy != null)
                {
                    parameterName = _analyzerParameterProxy.Name;
                }
                return parameterName;
            }           
        }

        public byte[] Value
        {
            get
            {
                byte[] parameterValue = null;

                if (_analyzerParameterProxy != null)
                {
                    parameterValue = _analyzerParameterProxy.Value;
                }

                return parameterValue;
            }
            set
            {
                if (_analyzerParameterProxy != null)
                {
                    // With a null proxy the assignment is silently dropped, and no property-change
                    // notification is raised in either case.
                    _analyzerParameterProxy.Value = value;
                }
            }
        }

        public uint Length
        {
            get
            {
                uint length = 0;

                if (_analyzerParameterProxy != null)
                {
                    length = _analyzerParameterProxy.Length;
                }
                return length;
            }

        }
        
        public AnalyzerParameterDirection Direction
        {
            get
            {
                AnalyzerParameterDirection direction = AnalyzerParameterDirection.Unknown;

                if (_analyzerParameterProxy != null)
                {
                    direction = _analyzerParameterProxy.Direction;
                }
                return direction;
            }
        }

        public AnalyzerObjectDataType DataType
        {
            get
            {
                AnalyzerObjectDataType paramDataType = AnalyzerObjectDataType.Unknown;

                if (_analyzerParameterProxy != null)
                {
                    paramDataType = _analyzerParameterProxy.DataType;
                }
                return paramDataType;
            }
        }

        public AnalyzerObjectValueStringFormat ValueStringFormat
        {
            get
            {
                // Dec is only the fallback used when there is no proxy. ValueToString never reads
                // this property; it reads ValueFormat instead.
                var valueStringFormat = AnalyzerObjectValueStringFormat.Dec;

                if (_analyzerParameterProxy != null)
                {
                    valueStringFormat = _analyzerParameterProxy.ValueStringFormat;
                }
                return valueStringFormat;
            }
        }        

        public bool IsEditable
        {
            get
            {
                bool isEditable = false;

                if (_analyzerParameterProxy != null)
                {
                    isEditable = _analyzerParameterProxy.IsEditable;
                }
                return isEditable;
            }
        }

        public bool IsVisible
        {
            get
            {
                var isVisible = false;

                if (_analyzerParameterProxy != null)
                {
                    isVisible = _analyzerParameterProxy.IsVisible;
                }
                return isVisible;
            }
        }
    
        /// <summary>
        /// ValueToString reads this property. It starts at the enum's default value and is not
        /// derived from ValueStringFormat.
        /// </summary>
        public ValueFormat ValueFormat { get; set; }

        public AnalyzerLayer Layer { get; set; }

        public string ValueToString()
        {
            string stringValue;

            // Any ValueFormat other than Dec goes to the hex converter. Either converter throws if
            // the proxy is null.
            if (ValueFormat == ValueFormat.Dec)
            {
                //decimal format
                stringValue = GetDecValue(_analyzerParameterProxy);
            }
            else
            {
                //hexadecimal
                stringValue = GetHexValue(_analyzerParameterProxy);
            }

            return stringValue;
        }

        /// <summary>
        /// Gets string from param value in hexadecimal format
        /// </summary>
        private string GetHexValue(AnalyzerParameterProxy parameter)
        {
            string converted = string.Empty;

            // Boolean, Float, String and Domain give the same text as in decimal mode. Only
            // MemoryBlock formatting and the fallback for the remaining types are specific to hex
            // mode.
            if (parameter.DataType == AnalyzerObjectDataType.Boolean)
            {
                converted = string.Format("{0}", BitConverter.ToBoolean(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.MemoryBlock)
            {
                string cc = BitConverter.ToString(parameter.Value);
                if (cc != string.Empty)
                {
                    // Bytes keep their stored order and each is prefixed with 0x, for example
                    // {0x01,0xAB} gives "01-AB" and then "0x01 0xAB". An empty array leaves the
                    // result empty.
                    converted = ("0x" + cc.Replace("-", " 0x"));
                }
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Float)
            {
                // The first 8 bytes are read as a double, and BitConverter throws if fewer than 8
                // bytes are present.
                converted = string.Format("{0}", BitConverter.ToDouble(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.String)
            {
                // Decodes the value bytes as text.
                converted = Encoding.UTF8.GetString(parameter.Value);
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Domain)
            {
                converted = "!!Domain parameter not supported!!";
            }
            else
            {
                // For integer types and any unlisted type, the bytes are reversed and then joined
                // with no separators. For example, {0x34,0x12} becomes {0x12,0x34}, then "12-34",
                // and finally "0x1234".
                string cc = BitConverter.ToString(Enumerable.Reverse(parameter.Value).ToArray());

                if (cc != string.Empty)
                {
                    converted = ("0x" + cc.Replace("-", string.Empty));
                }
            }
            return converted;
        }

        /// <summary>
        /// Gets string from param value in decimal format
        /// </summary>
        private string GetDecValue(AnalyzerParameterProxy parameter)
        {
            string strValue;

            if (parameter.DataType == AnalyzerObjectDataType.Uint8)
            {
                // Only the first byte is read, and an empty array throws. D1 just prints the plain
                // number, so 0xFF prints as 255 here and as -1 in the Int8 branch.
                var valueU8 = parameter.Value[0];

                strValue = string.Format("{0:D1}", valueU8);
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Int8)
            {
                var valueS8 = (sbyte) parameter.Value[0];

                strValue = string.Format("{0:D1}", valueS8);
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Uint16)
            {
                // Multi-byte integers are read by BitConverter from offset 0 in machine byte
                // order, and any extra trailing bytes are ignored. For example, {0x34,0x12} as
                // Uint16 gives 4660 on a little-endian machine, and an array that is too short
                // throws.
                strValue = string.Format("{0:D1}", BitConverter.ToUInt16(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Int16)
            {
                strValue = string.Format("{0:D1}", BitConverter.ToInt16(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Uint32)
            {
                strValue = string.Format("{0:D1}", BitConverter.ToUInt32(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Int32)
            {
                strValue = string.Format("{0:D1}", BitConverter.ToInt32(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Uint64)
            {
                strValue = string.Format("{0:D1}", BitConverter.ToUInt64(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Int64)
            {
                strValue = string.Format("{0:D1}", BitConverter.ToInt64(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Boolean)
            {
                strValue = string.Format("{0}", BitConverter.ToBoolean(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Float)
            {
                // Float is read as an 8-byte double here too, matching the hex branch.
                strValue = string.Format("{0}", BitConverter.ToDouble(parameter.Value, 0));
            }
            else if (parameter.DataType == AnalyzerObjectDataType.String)
            {
                strValue = Encoding.UTF8.GetString(parameter.Value);
            }
            else if (parameter.DataType == AnalyzerObjectDataType.Domain)
            {
                strValue = "!!Domain parameter not supported!!";
            }
            else if (parameter.DataType == AnalyzerObjectDataType.MemoryBlock)
            {
                string temp = BitConverter.ToString(parameter.Value);
                // In decimal mode MemoryBlock is still shown as space-separated 0x-prefixed bytes,
                // so it looks the same as in hex mode.
                strValue = temp != string.Empty ? ("0x" + temp.Replace("-", " 0x")) : string.Empty;
            }
            else
            {
                // Unknown or unlisted data types give an empty string instead of throwing.
                strValue = string.Empty;
            }

            return strValue;
       }
    }
}
