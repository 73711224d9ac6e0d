/*
 * Stores an interop callback and forwards SampleMethod calls to it. InitCallbackInterface must
 * succeed before SampleMethod does anything; until then, or after ResetCallbackInterface,
 * SampleMethod returns false and leaves both ref arguments unchanged.
 */
using CommonNetLib.InteropFramework.Interfaces;
using UavEscNetLib.InteropFramework.Sample.Interfaces;

namespace UavEscNetLib.InteropFramework.Sample
{
    // ReSharper disable once InconsistentNaming
    public class SampleUavEscClass : IInteropCallbackInit
    {
        #region Methods

        private ISampleUavEscCallback _sampleCallbackInterface;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var ret = false;

            // A callback that does not implement ISampleUavEscCallback returns false and leaves
            // any previously stored callback in place.
            if (callback as ISampleUavEscCallback != null)
            {
                _sampleCallbackInterface = (ISampleUavEscCallback)callback;
                ret = true;
            }

            return ret;
        }
        public void ResetCallbackInterface()
        {
            _sampleCallbackInterface = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            return _sampleCallbackInterface as IInteropCallback;
        }

        public bool SampleMethod(int value, string text, ref int returnValue, ref string returnText)
        {
            var ret = false;

            if (_sampleCallbackInterface != null)
            {
                // The result and both ref outputs come entirely from the callback.
                ret = _sampleCallbackInterface.CallbackMethod(value, text, ref returnValue, ref returnText);
            }
            return ret;
        }
        #endregion
    }
}
