/*
 * Wraps an OpenMcdf compound file so callers can read streams and list entries by a
 * backslash-separated storage path. Init closes any stream and compound file kept from an earlier
 * call before opening the new one, so the parser holds one file at a time until the next Init.
 * GetFile and GetItemNames split the path into storage names. The private recursive overloads then
 * walk down one storage per name, consuming the list as they go, and act on the storage they
 * reach.
 */
namespace CommonNetLib.Common.Files.Compound.Parser
{
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using CommonNetLib.Common.Files.Compound.Definitions;
  using OpenMcdf;

  public class OpenMcdfParser
  {
    private CompoundFile StructuredFile { get; set; }
    /// <summary>
    /// Kept only so that the next Init can close it.
    /// </summary>
    private Stream FileStream { get; set; }

    public bool Init(Stream fileStream, FileAccess fileAccess)
    {
      return InitStructuredFile(fileStream, fileAccess);
    }

    public bool GetFile(string filePath, string fileName, ref Stream fileStream)
    {
      var result = false;
      CFStream stream = null;

      // Before a successful Init both lookups fail: GetFile returns false and leaves fileStream as
      // it was.
      if (StructuredFile?.RootStorage != null)
      {
        if (!string.IsNullOrEmpty(filePath))
        {
          // For example Fw\Sub becomes the list Fw, Sub; the recursive overload removes each name
          // as it descends.
          var storageTreeNames = filePath.Split('\\').ToList();
          result = GetFile(StructuredFile.RootStorage, storageTreeNames, fileName, ref stream);
        }
        else
        {
          result = StructuredFile.RootStorage.TryGetStream(fileName, out stream);
        }
      }

      if (stream != null && stream.IsStream)
      {
        // The caller gets the stream's bytes copied into a MemoryStream that does not depend on
        // the compound file staying open.
        fileStream = new MemoryStream(stream.GetData());
        result = true;
      }
      
      return result;
    }

    public bool GetItemNames(string filePath, CompoundFileItemType type, out List<string> storageNames)
    {
      var result = false;
      // Stays null, not an empty list, when no file is open.
      storageNames = null;
      
      if (StructuredFile?.RootStorage != null)
      {
        if (!string.IsNullOrEmpty(filePath))
        {
          var storageTreeNames = filePath.Split('\\').ToList();
          result = GetItemNames(StructuredFile.RootStorage, storageTreeNames, type, out storageNames);
        }
        else
        {
          result = GetItemNames(StructuredFile.RootStorage, type, out storageNames);
        }
      }

      return result;
    }

    private bool InitStructuredFile(Stream fileStream, FileAccess fileAccess)
    {
      var result = false;

      // CloseFile always returns true, so the old stream and compound file are always closed
      // before the new ones are taken.
      if (CloseFile())
      {
        FileStream = fileStream;

        if (fileAccess == FileAccess.ReadWrite)
        {
          // ReadWrite opens in update mode with sector recycling, erasing of freed sectors and no
          // validation exceptions. Any other access opens with the library's default read-only
          // settings.
          StructuredFile = new CompoundFile(FileStream, CFSUpdateMode.Update, CFSConfiguration.SectorRecycle |
                                                                              CFSConfiguration.EraseFreeSectors |
                                                                              CFSConfiguration.NoValidationException);
        }
        else
        {
          StructuredFile = new CompoundFile(FileStream);
        }

        if (StructuredFile != null)
        {
          result = true;
        }
      }

      return result;
    }

    private bool CloseFile()
    {
      if (FileStream != null)
      {
        FileStream.Close();
        FileStream = null;
      }

      if (StructuredFile != null)
      {
        StructuredFile.Close();
        StructuredFile = null;
      }

      return true;
    }

    private bool GetFile(CFStorage storage, List<string> storageTreeNames, string fileName, ref CFStream stream)
    {
      bool result;
      
      // Each call takes the first name off the list and goes one storage deeper; once the list is
      // empty the stream is looked up in the storage reached.
      if (storageTreeNames != null && storageTreeNames.Any())
      {
        var nextStorage = GetNextStorage(storage, ref storageTreeNames);
        result = GetFile(nextStorage, storageTreeNames, fileName, ref stream);
      }
      else
      {
        result = GetFile(storage, fileName, ref stream);
      }

      return result;
    }
    
    private bool GetFile(CFStorage storage, string fileName, ref CFStream stream)
    {
      var result = false;
      
      if (storage != null)
      {
        result = storage.TryGetStream(fileName, out stream);
      }

      return result;
    }

    private bool GetItemNames(CFStorage storage, List<string> storageTreeNames, CompoundFileItemType type, out List<string> storageNames)
    {
      bool result;

      if (storageTreeNames != null && storageTreeNames.Any())
      {
        var nextStorage = GetNextStorage(storage, ref storageTreeNames);
        result = GetItemNames(nextStorage, storageTreeNames, type, out storageNames);
      }
      else
      {
        result = GetItemNames(storage, type, out storageNames);
      }
      
      return result;
    }
    
    private bool GetItemNames(CFStorage storage, CompoundFileItemType type, out List<string> storageNames)
    {
      // A local list is used because an out parameter cannot be captured by a local function.
      var names = new List<string>();

      void GetItemInfos(CFItem item)
      {
        AddItemName(type, item, ref names);
      }

      if (storage != null)
      {
        // Only direct children are visited, since recursion is off; a null storage returns an
        // empty list and true.
        storage.VisitEntries(GetItemInfos, false);
      }

      storageNames = names;
      
      return true;
    }

    private static void AddItemName(CompoundFileItemType type, CFItem item, ref List<string> names)
    {
      // Root, Storage and Stream add only items of that kind, All adds every item, and any other
      // type value adds nothing.
      if (item != null && names != null)
      {
        switch (type)
        {
          case CompoundFileItemType.Root:
            if (item.IsRoot)
            {
              names.Add(item.Name);
            }

            break;

          case CompoundFileItemType.Storage:
            if (item.IsStorage)
            {
              names.Add(item.Name);
            }

            break;

          case CompoundFileItemType.Stream:
            if (item.IsStream)
            {
              names.Add(item.Name);
            }

            break;

          case CompoundFileItemType.All:
            names.Add(item.Name);

            break;
        }
      }
    }

    private CFStorage GetNextStorage(CFStorage storage, ref List<string> storageTreeNames)
    {
      CFStorage result = null;
      
      if (storage != null)
      {
        result = storage.GetStorage(storageTreeNames.First());
        // Shortens the caller's list, which is how the recursion advances to the next name.
        storageTreeNames.RemoveAt(0);
      }

      return result;
    }
  }
}
