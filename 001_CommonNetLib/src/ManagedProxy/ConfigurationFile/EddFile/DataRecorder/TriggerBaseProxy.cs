/*
 * Binds a trigger base object to its callback interface. The class keeps no other state and only
 * installs, drops and returns that callback.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;

    public class TriggerBaseProxy : IInteropCallbackInit
    {
        private ITriggerBaseProxyCallback _proxyCallback;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            // A null or mismatched callback returns false without replacing the one already held.
            ITriggerBaseProxyCallback proxyCallback = callback as ITriggerBaseProxyCallback;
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
            // Yields null until a matching callback is installed, and again after a reset.
            return _proxyCallback as IInteropCallback;
        }
    }
}
