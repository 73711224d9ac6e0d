/*
 * Base for registry helpers: it creates one ISystemRegistry on first use of SystemRegistry and
 * builds key names from an installer compact name and a product id. Derived classes pair
 * GetRegistryProductKeyName with SystemRegistry to reach the product's entry under the Uninstall
 * path. CreateRegistry is virtual, so a subclass can supply another registry. The overloads that
 * take data return an empty name when data is null.
 */
using System;
using Microsoft.Win32;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Interfaces;
using InstallerNetLib.Logging;
using InstallerNetLib.Registry.Factory;


namespace InstallerNetLib.Helpers.Registry
{
  public class RegistryHelper
  {
    private ISystemRegistry _systemRegistry;
    protected ISystemRegistry SystemRegistry
    {
      get
      {
        // Created on first access; later calls get the same instance while it is not null.
        if (_systemRegistry == null)
        {
          _systemRegistry = CreateRegistry();
        }

        return _systemRegistry;
      }
    }

    public RegistryHelper()
    {
      SessionLogger.Print(GetType().Name + "::" + WixLogger.CurrentSource + "  constructor");
    }

    /// <summary>
    /// Virtual so a derived class can return another ISystemRegistry; the SystemRegistry getter
    /// calls it while nothing is cached.
    /// </summary>
    protected virtual ISystemRegistry CreateRegistry()
    {
      return new SystemRegistryFactory().CreateRegistry("Windows");
    }

    protected static string GetRegistryInstallerKeyName(WixInstallCustomActionData data)
    {
      var result = string.Empty;

      if (data != null)
      {
        result = GetRegistryInstallerKeyName(data.InstallerCompactName);
      }

      return result;
    }

    /// <summary>
    /// Example: "Tool" gives "Tool_Software"; null or empty gives an empty string.
    /// </summary>
    protected static string GetRegistryInstallerKeyName(string installerCompactName)
    {
      var result = string.Empty;

      if(!string.IsNullOrEmpty(installerCompactName))
      {
        result = installerCompactName + "_" + "Software";
      }

      return result;
    }

    protected static string GetRegistryProductKeyName(WixInstallCustomActionData data)
    {
      var result = string.Empty;

      if (data != null)
      {
        // A missing product or Uuid becomes the literal "[null]", so a key name is still built.
        string productUniqueId = data.Product?.Uuid ?? "[null]";
        result = GetRegistryProductKeyName(data.InstallerCompactName, productUniqueId);
      }

      return result;
    }

    protected static string GetRegistryProductKeyName(string installerCompactName, string productUniqueId)
    {
      var uninstallRegPath = GetUninstallRegPath();

      // Example: on a 32-bit OS, "Tool" and "42" give
      // SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Tool_42; a null compact name is not
      // checked here and just joins as empty text.
      return uninstallRegPath + "\\" + installerCompactName + "_" + productUniqueId;
    }

    protected static string GetUninstallRegPath()
    {
      // The Wow6432Node path is picked on any 64-bit OS, whatever the bitness of the running
      // process.
      if (!Environment.Is64BitOperatingSystem)
      {
        return @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        
      }
      else
      {
        return @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
      }
    }
  }
}
