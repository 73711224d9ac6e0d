/*
 * Binds a trigger group to its callback interface and reads the group's unique id through it.
 * InitCallbackInterface must succeed before GetUniqueId can return anything but an empty string.
 */
namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;

    public class TriggerGroupProxy : IInteropCallbackInit
    {
        private ITriggerGroupProxyCallback _proxyCallback;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            // A null or mismatched callback returns false and keeps the earlier one.
            ITriggerGroupProxyCallback proxyCallback = callback as ITriggerGroupProxyCallback;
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
            return _proxyCallback as IInteropCallback;
        }

        public string GetUniqueId()
        {
            // With no callback installed this returns an empty string instead of calling through.
            return _proxyCallback != null ? _proxyCallback.GetUniqueId() : string.Empty;
        }
    }
}
