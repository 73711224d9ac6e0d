/*
 * Wraps one parameter of an analyzer command whose data is held behind an
 * IAnalyzerParameterProxyCallback. Each property asks the callback on every read and nothing is
 * cached here. Before InitCallbackInterface succeeds, and after ResetCallbackInterface, reads fall
 * back to defaults: an empty name, false flags, a null value, zero length, Unknown direction and
 * data type, and Dec format.
 */
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data
{
    public class AnalyzerParameterProxy : IInteropCallbackInit
    {
        #region internal data
        /// <summary>
        /// Set only through InitCallbackInterface and cleared by ResetCallbackInterface; null means
        /// detached, which every getter checks before calling out.
        /// </summary>
        private IAnalyzerParameterProxyCallback _proxyCallback;
        #endregion
        #region public interface
        public string Name
        {
            get
            {
                // Starts empty so a detached proxy, or a callback that leaves the ref untouched,
                // yields an empty name rather than null.
                var value = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetName(ref value);
                }
                return value;
            }
        }

        public bool IsVisible
        {
            get
            {
                var isVisible = false;
                if (_proxyCallback != null)
                {
                    isVisible = _proxyCallback.IsVisible();
                }
                return isVisible;
            }
        }

        public bool IsEditable
        {
            get
            {
                var isEditable = false;
                if (_proxyCallback != null)
                {
                    isEditable = _proxyCallback.IsEditable();
                }
                return isEditable;
            }
        }

        public byte[] Value
        {
            get
            {
                uint length = 0;
                // Null here, not an empty array, marks a detached proxy; an attached one reporting
                // length 0 gives an empty array instead.
                byte[] value = null;
                if (_proxyCallback != null)
                {
                    // Two calls are needed: the length is fetched first so a buffer of exactly
                    // that size is handed to GetValue by ref, e.g. a length of 4 gives a 4-byte
                    // array; because it is passed by ref the callback may also replace the array.
                    _proxyCallback.GetValueLength(ref length);
                    value = new byte[length];
                    _proxyCallback.GetValue(ref value);
                }
                return value;
            }
            set
            {
                // Writes go straight to the callback and nothing is stored in this object, so the
                // next read of Value shows whatever the callback keeps.
                _proxyCallback.SetValue(value);
            }
        }

        public uint Length
        {
            get
            {
                uint length = 0;
                if (_proxyCallback != null)
                {
                    // Uses the same GetValueLength call as Value but without allocating or
                    // fetching the bytes.
                    _proxyCallback.GetValueLength(ref length);
                }
                return length;
            }
        }

        public AnalyzerParameterDirection Direction
        {
            get
            {
                var direction = AnalyzerParameterDirection.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetDirection(ref direction);
                }
                return direction;
            }

        }

        public AnalyzerObjectDataType DataType
        {
            get
            {
                var dataType = AnalyzerObjectDataType.Unknown;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetDataType(ref dataType);
                }
                return dataType;
            }
        }

        public AnalyzerObjectValueStringFormat ValueStringFormat
        {
            get
            {
                // Defaults to Dec rather than an Unknown member, so a detached parameter still
                // reports decimal format.
                var format = AnalyzerObjectValueStringFormat.Dec;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetStringFormat(ref format);
                }
                return format;
            }
        }




        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            // The as-cast gives null for a callback of any other type, so a mismatch returns false
            // and keeps any earlier callback in place.
            var proxyCallback = callback as IAnalyzerParameterProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }
            return result;
        }


        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }


        public IInteropCallback GetCallbackInterface()
        {
            // Null before a successful init or after a reset.
            return _proxyCallback as IInteropCallback;
        }

        #endregion
    }
}
