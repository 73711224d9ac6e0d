using System;
using InstallerNetLib.Interfaces;

namespace InstallerNetLib.Registry.Factory
{
    public class SystemRegistryFactory
    {
        /// <summary>
        /// "Windows" gives the registry of the running system.
        /// </summary>
        public ISystemRegistry CreateRegistry(string platform)
        {
            if (platform == "Windows")
            {
                return new WindowsRegistry();
            }
            throw new ArgumentException($"No registry for platform '{platform}'.", nameof(platform));
        }
    }
}
