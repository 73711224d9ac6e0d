/*
 * Wraps a WiX bootstrapper engine variable collection so that reads and writes depend on whether a
 * name already exists. Get returns default(T) for an unknown name, and Set ignores an unknown
 * name. Add is the one member that writes without that check. The indexer routes through Get and
 * Set, so it follows the same rules.
 */
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

#nullable enable

namespace InstallerBL.Application.Engine.Variables
{
    public class EngineVariables<T> : IEngineVariables<T>
    {
        private Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Engine.Variables<T> _variables;

        public EngineVariables(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Engine.Variables<T> engineVariables) => _variables = engineVariables;

        public T this[string name]
        {
            get => Get(name);
            set => Set(name, value);
        }
        
        public T Get(string name)
        {
            T result = default(T);
            if (_variables.Contains(name))
            {
                result = _variables[name];
            }
            return result;
        }

        public void Set(string name, T value)
        {
            if (_variables.Contains(name))
            {
                _variables[name] = value;
            }
        }

        public bool Contains(string name) => _variables.Contains(name);
        /// <summary>
        /// Unlike Set, this writes through the collection's indexer without checking Contains, so
        /// it is the path for a name that is not yet present.
        /// </summary>
        public void Add(string name, T value) => _variables[name] = value;
    }
}
