/*
 * Binds a recorder parameters object to its callback interface. It offers no data of its own: it
 * only installs, drops and returns that callback.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;

    public class RecorderParametersProxy : IInteropCallbackInit
    {
        private IRecorderParametersProxyCallback _proxyCallback;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            // Null or a callback of another type returns false and leaves the earlier callback in
            // place.
            IRecorderParametersProxyCallback proxyCallback = callback as IRecorderParametersProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            // Null before the first successful init and after a reset.
            return _proxyCallback as IInteropCallback;
        }
    }
}
