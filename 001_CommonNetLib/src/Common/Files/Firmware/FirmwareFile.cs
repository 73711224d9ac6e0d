/*
 * Reads the firmware summaries held in a compound firmware file. The path constructor clears the
 * file's read-only attribute and opens the file for reading, swallowing any exception, so a file
 * that fails to open just yields no entries. GetFirmwareInfo merges the caller's firmware names
 * with the defaults and lists the top-level storages. It takes Summary.txt from each storage whose
 * name contains one of those names, reads each one as a SummaryFile into a FirmwareInfo, and then
 * stamps every info in the list with the given path.
 */
namespace CommonNetLib.Common.Files.Firmware
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using CommonNetLib.Common.Files.Compound;
  using CommonNetLib.Common.Files.Firmware.Files;
  using CommonNetLib.Common.Files.Firmware.Infos;
  using CommonNetLib.Common.Files.Interfaces;
  
  public class FirmwareFile : CompoundFile
  {
    private const string SummaryFileName = "Summary.txt";
    private readonly List<string> _defaultFirmwareNames = new List<string>() {"Epos4Firmware", "EsconFirmware"};

    public FirmwareFile()
    {
    }
    
    public FirmwareFile(string filePath)
    {
      try
      {
        // The file is opened only when its attributes could be read and rewritten; a missing file
        // leaves the parser without an open file.
        if (ClearReadOnlyFlag(filePath))
        {
          OpenFile(filePath, FileMode.Open, FileAccess.Read);
        }
      }
      catch (System.Exception)
      {
      }
    }

    private List<string> FirmwareNames { get; set; }

    public bool GetFirmwareInfo(List<string> firmwareNames, string filePath, ref List<IFirmwareInfo> firmwareInfos)
    {
      var list = new List<Stream>();

      MergeFirmwareNames(firmwareNames);
      // GetSummaryFiles returns true even when no storage matches, so an empty set of summaries
      // still counts as success.
      var result = GetSummaryFiles(ref list);
      
      if (result)
      {
        result = GetFirmwareInfo(list, ref firmwareInfos);
      }
      
      if (result)
      {
        // Sets the path on every entry in the list, including entries the caller added before this
        // call.
        AddFilePath(filePath, ref firmwareInfos);
      }

      return result;
    }

    private bool GetSummaryFiles(ref List<Stream> summaryFiles)
    {
      GetItemNames(string.Empty, CommonNetLib.Common.Files.Compound.Definitions.CompoundFileItemType.Storage, out var storageNames);

      if (storageNames != null)
      {
        foreach (var firmwareName in storageNames)
        {
          if (IsValidFirmwareName(firmwareName))
          {
            Stream stream = null;
            if (GetFile(firmwareName, SummaryFileName, ref stream))
            {
              summaryFiles.Add(stream);
            }
          }
        }
      }
      
      return true;
    }
    
    private bool GetFirmwareInfo(List<Stream> fileStreams, ref List<IFirmwareInfo> firmwareInfos)
    {
      var result = true;

      // A null list skips the loop and returns true. A summary that fails to parse is left out
      // while the others are still added, and the result becomes false.
      if (fileStreams != null && firmwareInfos != null)
      {
        foreach (var stream in fileStreams)
        {
          var firmwareInfo = new FirmwareInfo();
          var summaryFile = new SummaryFile(stream);
          
          if (summaryFile.GetFirmwareInfo(ref firmwareInfo))
          {
            firmwareInfos.Add(firmwareInfo);
          }
          else
          {
            result = false;
          }
        }
      }

      return result;
    }

    private void AddFilePath(string filePath, ref List<IFirmwareInfo> firmwareInfos)
    {
      if (firmwareInfos != null)
      {
        foreach (var info in firmwareInfos)
        {
          info.FilePathName = filePath;
        }
      }
    }
    
    private bool IsValidFirmwareName(string firmwareName)
    {
      // This is a substring match: a storage named Epos4FirmwareV2 passes because it contains
      // Epos4Firmware. MergeFirmwareNames must have run first to fill FirmwareNames.
      return FirmwareNames.Any(firmwareName.Contains);
    }

    private static bool ClearReadOnlyFlag(string filePath)
    {
      var result = false;

      try
      {
        if (File.Exists(filePath))
        {
          var flags = File.GetAttributes(filePath);

          if (flags != default(FileAttributes))
          {
            File.SetAttributes(filePath, flags & ~FileAttributes.ReadOnly);
            result = true;
          }
        }
      }
      catch (Exception)
      {
        result = false;
      }

      return result;
    }
    
    private void MergeFirmwareNames(List<string> firmwareNames)
    {
      // Union drops duplicates, so a caller name that equals a default name appears once.
      FirmwareNames = firmwareNames != null
        ? firmwareNames.Union(_defaultFirmwareNames).ToList()
        : _defaultFirmwareNames;
    }
  }
}
