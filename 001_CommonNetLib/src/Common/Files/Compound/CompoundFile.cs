namespace CommonNetLib.Common.Files.Compound
{
  using System.Collections.Generic;
  using System.IO;
  using CommonNetLib.Common.Files.Compound.Definitions;
  using CommonNetLib.Common.Files.Compound.Parser;
  using CommonNetLib.Common.Files.Interfaces;

  /// <summary>
  /// Thin wrapper over the OpenMcdf parser; each opened file replaces the previous one.
  /// </summary>
  public class CompoundFile : ICompoundFile
  {
    private OpenMcdfParser OpenMcdfParser { get; } = new OpenMcdfParser();
    
    /// <summary>
    /// The FileStream is handed over to the parser, which closes it when a new file is opened.
    /// A file that is no compound file is closed again before the parser's exception goes on.
    /// </summary>
    public bool OpenFile(string filePath, FileMode fileMode = FileMode.Open, FileAccess fileAccess = FileAccess.Read)
    {
      Stream fileStream = new FileStream(filePath, fileMode, fileAccess);
      try
      {
        return OpenMcdfParser.Init(fileStream, fileAccess);
      }
      catch
      {
        fileStream.Close();
        throw;
      }
    }

    public bool Init(Stream stream, FileAccess fileAccess)
    {
      return OpenMcdfParser.Init(stream, fileAccess);
    }

    public bool GetFile(string filePath, string fileName, ref Stream fileStream)
    {
      return OpenMcdfParser.GetFile(filePath, fileName, ref fileStream);
    }

    public bool GetItemNames(string filePath, CompoundFileItemType type, out List<string> storageNames)
    {
      return OpenMcdfParser.GetItemNames(filePath, type, out storageNames);
    }
  }
}
