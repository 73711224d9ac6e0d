/*
 * Forwards ShowHelp and RefreshDynamicHelp calls to an IHelpSinkProviderProxyCallback registered
 * through InitCallbackInterface. Until a matching callback is set, or after
 * ResetCallbackInterface, both calls do nothing and return false.
 */
using CommonNetLib.HelpFramework.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.HelpFramework
{
    public class HelpSinkProviderProxy : IInteropCallbackInit
    {
        private IHelpSinkProviderProxyCallback _proxyCallback;

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool retVal = false;

            var proxyCallback = callback as IHelpSinkProviderProxyCallback;
            // A callback of another type is rejected and leaves any previously stored callback in
            // place.
            if (proxyCallback != null)
            {
                this._proxyCallback = proxyCallback;
                retVal = true;
            }

            return retVal;
        }

        public void ResetCallbackInterface()
        {
            this._proxyCallback = null;
        }

        /// <summary>
        /// Returns null when no callback is set.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return this._proxyCallback as IInteropCallback;
        }

        public bool ShowHelp(uint helpId)
        {
            bool retVal = false;

            if (this._proxyCallback != null)
            {
                retVal = this._proxyCallback.ShowHelp(helpId);
            }

            return retVal;
        }

        public bool RefreshDynamicHelp(uint helpId)
        {
            bool retVal = false;

            if (this._proxyCallback != null)
            {
                retVal = this._proxyCallback.RefreshDynamicHelp(helpId);
            }

            return retVal;
        }
    }
}
