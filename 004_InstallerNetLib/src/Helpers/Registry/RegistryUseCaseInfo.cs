/*
 * Records which use cases of a product are installed, as DWORD values under the
 * InstallerConstants.InstalledUseCases subkey of the product's Uninstall entry in HKLM, and writes
 * the product's version and size there. The public entry points build the product key name through
 * RegistryHelper. They then hand the name to the private ActualizeUseCaseInfo, which sets each
 * listed use case to 1 and then sets to 0 each existing value that is not in the list. Every
 * method here catches exceptions and logs them; the bool methods then return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Interfaces;
using InstallerNetLib.Logging;


namespace InstallerNetLib.Helpers.Registry
{
  public class RegistryUseCaseInfo : RegistryHelper
  {
    /// <summary>
    /// False means an exception was logged, either here while building the name or in the private
    /// overload.
    /// </summary>
    public bool ActualizeUseCaseInfo(string installerCompactName, string productUniqueId, string installedUseCases)
    {
      var result = false;

      try
      {
        var registryProductKey = GetRegistryProductKeyName(installerCompactName, productUniqueId);
        result = ActualizeUseCaseInfo(registryProductKey, installedUseCases);
      }
      catch (Exception ex)
      {
        SessionLogger.Exception(GetType().Name + "::" + WixLogger.CurrentSource + "  exception", ex);
      }

      return result;
    }

    /// <summary>
    /// Only opens the key, unlike ActualizeUseCaseInfo, which creates it; if OpenSubKey returns
    /// null, the ?. calls skip both writes and nothing is logged.
    /// </summary>
    public void ActualizeProductInformation(string installerCompactName, string productUniqueId, string version, long sizeInKiloByte)
    {
      try
      {
        var registryProductKey = GetRegistryProductKeyName(installerCompactName, productUniqueId);
        using (var uninstallProductKey = SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, registryProductKey, true))
        {
          uninstallProductKey?.SetValue("DisplayVersion", version, SystemRegistryValueType.String);
          uninstallProductKey?.SetValue("EstimatedSize", sizeInKiloByte, SystemRegistryValueType.DWord);
        }

      }
      catch (Exception ex)
      {
        SessionLogger.Exception(GetType().Name + "::" + WixLogger.CurrentSource + "  exception", ex);
      }
    }

    public bool ActualizeUseCaseInfo(WixInstallCustomActionData data)
    {
      var result = false;

      try
      {
        // A null data or product gives an empty list string rather than null, so the update still
        // runs.
        var installedUseCases = data?.Product?.InstalledUseCases ?? string.Empty;
        // With null data this log call throws on data.InstallerCompactName; the catch below logs
        // it and false is returned.
        LogStartActualizeUseCaseInfo(data, installedUseCases);

        var registryProductKey = GetRegistryProductKeyName(data);

        result = ActualizeUseCaseInfo(registryProductKey, installedUseCases);
      }
      catch (Exception ex)
      {
        SessionLogger.Exception(GetType().Name + "::" + WixLogger.CurrentSource + "  exception", ex);
      }

      return result;
    }

    private bool ActualizeUseCaseInfo(string productKeyName, string installedUseCases)
    {
      var result = false;

      try
      {
        // Even a null key from CreateSubKey ends with true, because the helpers below skip a null
        // key.
        using (var productUninstallEntry = SystemRegistry.CreateSubKey(SystemRegistryRootKey.LocalMachine, productKeyName))
        {
          UpdateUseCaseEntries(productUninstallEntry, installedUseCases);

          // Set once the update returns; a missing use case subkey has been created and written
          // by then.
          result = true;
        }
      }
      catch (Exception ex)
      {
        SessionLogger.Exception(GetType().Name + "::" + WixLogger.CurrentSource + "  exception", ex);
      }

      // Placed after the try/catch, so the end message is logged on failure as well.
      LogEndActualizeUseCaseInfo();

      return result;
    }

    private void UpdateUseCaseEntries(ISystemRegistryKey productUninstallEntry, string useCases)
    {
      if (useCases != null)
      {
        // Example: "A;B;A" writes A, B, then A again; duplicates are harmless, since each write
        // sets the same value.
        var useCaseList = useCases.Split(';').ToList();
        foreach (string uniqueUseCaseId in useCaseList)
        {
          UpdateInstalledUseCaseEntry(productUninstallEntry, uniqueUseCaseId);
        }

        // Runs after the writes, so every listed id already exists as a value and only the others
        // can be cleared.
        RemoveNotInstalledUseCaseEntries(productUninstallEntry, useCases);
      }
    }

    private void UpdateInstalledUseCaseEntry(ISystemRegistryKey productUninstallEntry, string uniqueUseCaseId)
    {
      if(productUninstallEntry != null && uniqueUseCaseId != null)
      {
        // The subkey is created or reopened for each id and disposed after one write.
        using (var installedUseCaseKey = productUninstallEntry.CreateSubKey(InstallerConstants.InstalledUseCases ?? ""))
        {
          RegisterBoolean(installedUseCaseKey, uniqueUseCaseId, true /*installed*/);
        }
      }
    }

    private void RemoveNotInstalledUseCaseEntries(ISystemRegistryKey productUninstallEntry, string useCases)
    {
      if (useCases != null && productUninstallEntry != null)
      {
        var useCaseList = useCases.Split(';').ToList();
        using (var installedUseCaseKey = productUninstallEntry.OpenSubKey(InstallerConstants.InstalledUseCases ?? "", true))
        {
          if(installedUseCaseKey != null)
          {
            // Example: values A, B and C with the list "A;B" give [C].
            var foundUseCasesToDeleteFromRegistry = BuildListOfUseCasesToDeleteFromRegistry(installedUseCaseKey, useCaseList);
            RemoveUseCasesFromRegistry(installedUseCaseKey, foundUseCasesToDeleteFromRegistry);
          }
        }
        
      }
    }

    private void RemoveUseCasesFromRegistry(ISystemRegistryKey installedUseCaseKey, List<string> foundUseCasesToDelete)
    {
      if(installedUseCaseKey != null && foundUseCasesToDelete != null)
      {
        foreach (var uniqueUseCaseId in foundUseCasesToDelete)
        {
          // Cleared ids are set to 0, not deleted, so a use case once recorded stays as a value.
          installedUseCaseKey.SetValue(uniqueUseCaseId, 0u, SystemRegistryValueType.DWord);
        }
      }
    }

    private List<string> BuildListOfUseCasesToDeleteFromRegistry(ISystemRegistryKey installedUseCaseKey, List<string> useCaseList)
    {
      var foundUseCasesToDelete = new List<string>();

      var installedEntries = installedUseCaseKey?.GetValueNames();
      if(installedEntries != null && useCaseList != null)
      {
        var installedRegistryEntriesList = installedEntries.ToList();

        foreach (var uniqueUseCaseName in installedRegistryEntriesList)
        {
          // List.Contains uses ordinal, case-sensitive string equality, so "a" does not match "A".
          if (!useCaseList.Contains(uniqueUseCaseName))
            foundUseCasesToDelete.Add(uniqueUseCaseName);
        }
      }

      return foundUseCasesToDelete;
    }

    /// <summary>
    /// Always called with true here; clearing goes through RemoveUseCasesFromRegistry, which writes
    /// 0 directly.
    /// </summary>
    private void RegisterBoolean(ISystemRegistryKey installedUseCaseKey, string uniqueUseCaseId, bool installed)
    {
      uint registryValue = (uint)RegistryUseCaseInfoEnum.NotInstalled;
      if(installed)
        registryValue = (uint)RegistryUseCaseInfoEnum.Installed;

      installedUseCaseKey?.SetValue(uniqueUseCaseId, registryValue, SystemRegistryValueType.DWord);
    }

    private enum RegistryUseCaseInfoEnum : uint
    {
      NotInstalled  = 0,
      Installed     = 1
    }

    private void LogEndActualizeUseCaseInfo()
    {
      SessionLogger.Print(GetType().Name + "::" + WixLogger.CurrentSource + "  domain = '" + Environment.UserDomainName + "' username = '" + Environment.UserName + "' finished actualization of use case infos.");
    }

    /// <summary>
    /// Reads data without a null check; the caller's catch handles null data.
    /// </summary>
    private void LogStartActualizeUseCaseInfo(WixInstallCustomActionData data, string installedUseCases)
    {
      string installerCompactName = data.InstallerCompactName;
      string productUniqueId = data.Product?.Uuid ?? "[null]";

      SessionLogger.Print(GetType().Name + "::" + WixLogger.CurrentSource + "  domain = '" + Environment.UserDomainName + "' username = '" + Environment.UserName + "' InstallerCompactName = '" + installerCompactName +
        "' productUniqueId = '" + productUniqueId + "' installedUseCases = '" + installedUseCases + "'");
    }
  }
}
