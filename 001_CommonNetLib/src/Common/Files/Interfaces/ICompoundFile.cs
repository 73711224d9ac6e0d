/*
 * Declares access to a compound file, opened from a path or a stream, from which named streams are
 * read and item names listed; every call reports success.
 */
namespace CommonNetLib.Common.Files.Interfaces
{
  using System.Collections.Generic;
  using System.IO;
  using CommonNetLib.Common.Files.Compound.Definitions;

  public interface ICompoundFile
  {
    bool OpenFile(string filePath, FileMode fileMode = FileMode.Open, FileAccess fileAccess = FileAccess.Read);
    bool Init(Stream stream, FileAccess fileAccess);
    bool GetFile(string filePath, string fileName, ref Stream fileStream);
    bool GetItemNames(string filePath, CompoundFileItemType type, out List<string> storageNames);
  }
}
