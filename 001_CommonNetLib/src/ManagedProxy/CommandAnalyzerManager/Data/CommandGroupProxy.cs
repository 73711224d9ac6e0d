/*
 * Represents a named group of analyzer commands that can also hold nested groups, so groups form a
 * tree. The name is read live from an ICommandGroupProxyCallback. The Commands and CommandGroups
 * lists are plain managed collections that this class creates empty and never fills; callers
 * populate them and can change them in place through the getters.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces;

namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data
{
    public class CommandGroupProxy : IInteropCallbackInit
    {
        #region internal data
        /// <summary>
        /// Null until InitCallbackInterface accepts a callback of this type; Name falls back to an
        /// empty string while it is null.
        /// </summary>
        private ICommandGroupProxyCallback _proxyCallback;
        private readonly List<AnalyzerCommandProxy> _commands;
        private readonly List<CommandGroupProxy> _commandGroups;
        #endregion


        #region construction
        public CommandGroupProxy()
        {
            _commands = new List<AnalyzerCommandProxy>();
            _commandGroups = new List<CommandGroupProxy>();
        }

        #endregion


        #region public interface

        public List<AnalyzerCommandProxy> Commands
        {
            get { return _commands; }
        }
        
        public List<CommandGroupProxy> CommandGroups
        {
            get { return _commandGroups; }
        }

        
        public string Name
        {
            get
            {
                var value = string.Empty;
                if (_proxyCallback != null)
                {
                    _proxyCallback.GetName(ref value);
                }
                return value;
            }
        }

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;
            // A callback of any other type is rejected with false and the current one is kept.
            var proxyCallback = callback as ICommandGroupProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }
            return result;
        }


        public void ResetCallbackInterface()
        {
            // Only the callback is dropped; Commands and CommandGroups keep their contents.
            _proxyCallback = null;
        }


        public IInteropCallback GetCallbackInterface()
        {
            // Null when no callback is attached.
            return _proxyCallback as IInteropCallback;
        }
        #endregion
    }  
}
