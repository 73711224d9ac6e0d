/*
 * Forwards user-level queries and changes to a callback object that is registered at run time, and
 * raises events for user-level, access-level and parameter-filter changes. InitCallbackInterface
 * stores the callback only when it implements IUserLevelManagerProxyCallback, and
 * ResetCallbackInterface clears it. While no callback is stored, each query returns a fixed
 * default (Unknown, null, an empty string or false) and calls nothing. Each query passes a ref
 * variable to the callback and keeps what was written there only when the callback returns true.
 * Calling one of the On... methods raises the matching event synchronously on the calling thread.
 */
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.UserLevelManager.Definitions;
using CommonNetLib.ManagedProxy.UserLevelManager.Events;
using CommonNetLib.ManagedProxy.UserLevelManager.Interfaces;
using System;

namespace CommonNetLib.ManagedProxy.UserLevelManager
{
    public class UserLevelManagerProxy : IInteropCallbackInit
    {
        /// <summary>
        /// The one registered callback. Null means none is registered, so every forwarding method
        /// tests it before use.
        /// </summary>
        private IUserLevelManagerProxyCallback _proxyCallback;

        /// <summary>
        /// A null argument, or one that doesn't implement IUserLevelManagerProxyCallback, returns
        /// false and leaves any earlier callback registered. A failed call therefore does not
        /// unregister anything.
        /// </summary>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool result = false;
            IUserLevelManagerProxyCallback proxyCallback = callback as IUserLevelManagerProxyCallback;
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

        /// <summary>
        /// Returns null when no callback is registered.
        /// </summary>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        public event EventHandler<UserAccessLevelChangedEventArgs> UserAccessLevelChanged;
        public event EventHandler<ParameterFilterChangedEventArgs> ParameterFilterChanged;

        public event EventHandler<UserLevelChangedEventArgs> UserLevelChanged;


        /// <summary>
        /// The callback's answer counts only when it returns true. If it returns false, anything it
        /// wrote into result is dropped and Unknown comes back, so a caller cannot tell a refused
        /// query from having no callback.
        /// </summary>
        public UserAccessLevel GetUserAccessLevel(int functionId, string functionData)
        {

            UserAccessLevel accessLevel = UserAccessLevel.Unknown;
            if (_proxyCallback != null)
            {
                UserAccessLevel result = UserAccessLevel.Unknown;
                if (_proxyCallback.GetUserAccessLevel(functionId, functionData, ref result))
                {
                    accessLevel = result;
                }
            }

            return accessLevel;
        }

        /// <summary>
        /// Returns null both when there is no callback and when the callback returns false, so
        /// callers must handle a null filter.
        /// </summary>
        public ParameterFilterProxy CreateParameterFilter(int functionId, string functionData)
        {
            ParameterFilterProxy parameterFilter = null;
            if (_proxyCallback != null)
            {
                ParameterFilterProxy result = null;
                if (_proxyCallback.CreateParameterFilter(functionId, functionData, ref result))
                {
                    parameterFilter = result;
                }
            }

            return parameterFilter;
        }

        /// <summary>
        /// An empty string means either no callback or a refused query; it does not show that the
        /// label itself is empty.
        /// </summary>
        public string GetActiveUserLevelLabel()
        {
            string userLevel = string.Empty;
            if (_proxyCallback != null)
            {
                string result = string.Empty;
                if (_proxyCallback.GetActiveUserLevelLabel(ref result))
                {
                    userLevel = result;
                }
            }

            return userLevel;
        }

        /// <summary>
        /// Follows the same rules as the label query: with no callback or on refusal, the result is
        /// an empty string.
        /// </summary>
        public string GetActiveUserLevelId()
        {
            string userLevel = string.Empty;
            if (_proxyCallback != null)
            {
                string result = string.Empty;
                if (_proxyCallback.GetActiveUserLevelId(ref result))
                {
                    userLevel = result;
                }
            }

            return userLevel;
        }

        /// <summary>
        /// Returns true only when a callback is registered and it accepts the id; in every other
        /// case nothing is forwarded and the result is false.
        /// </summary>
        public bool SetActiveUserLevelId(string userLevelId)
        {
            bool result = false;
            if (_proxyCallback != null)
            {
                if (_proxyCallback.SetActiveUserLevelId(userLevelId))
                {
                    result = true;
                }
            }

            return result;
        }

        public bool SetActiveUserLevelLabel(string userLevelLabel)
        {
            bool result = false;
            if (_proxyCallback != null)
            {
                if (_proxyCallback.SetActiveUserLevelLabel(userLevelLabel))
                {
                    result = true;
                }
            }

            return result;
        }
        
        public virtual void OnUserLevelChanged(string oldLevel, string newLevel, bool asLabel)
        {
            // The delegate is copied into a local before the null test. A handler that
            // unsubscribes on another thread between the test and the call therefore cannot cause
            // a NullReferenceException.
            EventHandler<UserLevelChangedEventArgs> handler = UserLevelChanged;
            if (handler != null)
                handler(this, new UserLevelChangedEventArgs(oldLevel, newLevel, asLabel));
        }

        public virtual void OnUserAccessLevelChanged(int functionId, string functionData, UserAccessLevel oldLevel, UserAccessLevel newLevel)
        {
            EventHandler<UserAccessLevelChangedEventArgs> handler = UserAccessLevelChanged;
            if (handler != null)
                handler(this, new UserAccessLevelChangedEventArgs(functionId, functionData, oldLevel, newLevel));
        }

        public virtual void OnParameterFilterChanged(int functionId, string functionData)
        {
            EventHandler<ParameterFilterChangedEventArgs> handler = ParameterFilterChanged;
            if (handler != null)
                handler(this, new ParameterFilterChangedEventArgs(functionId, functionData));
        }
    }
}
