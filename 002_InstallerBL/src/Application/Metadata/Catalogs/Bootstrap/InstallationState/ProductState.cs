/*
 * Saves a product's installation state to an XML file and loads it back. The file name comes from
 * UniqueId. The file lives either in a standard folder under the program data catalog or in a
 * per-Version subfolder of it. Read prefers the standard file and falls back to the versioned one,
 * and it removes the versioned copy once a standard read succeeds. BeginBuildStateModel,
 * AddRelease and Serialize rebuild the model, and Serialize writes only to the standard location.
 * Each ProductReleaseState child holds one release, and ActiveReleaseUniqueIdRef selects the
 * current one.
 */
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces.Language;
using InstallerNetLib.Definitions;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState
{
  public class ProductState : InstallationStateBase, IProductState, IProductStatePersister
  {
    private readonly string _aObjectId;
    private const string UniqueIdAttributeName = "uniqueID";
    private const string VersionAttributeName = "Version";
    private const string InstalledAttributeName = "Installed";
    private const string ActiveReleaseUniqueIdRefAttributeName = "ActiveReleaseUniqueIdRef";
    private const string XmlNsAttributeName = "xmlns:xsi";
    private const string XsiNoNamespaceSchemaAttributeName = "xsi:noNamespaceSchemaLocation";
    private const string XmlNsAttributeValue = "http://www.w3.org/2001/XMLSchema-instance";
    private const string XsiNoNamespaceSchemaAttributeValue = "ProductState.xsd";

    public ProductState()
    {
      _aObjectId = Guid.NewGuid().ToString();
      LogMessageConstructorCall(MethodBase.GetCurrentMethod()?.Name);
      ProductReleaseStates = new List<ProductReleaseState>();
    }

    public string AObjectId => _aObjectId ?? "null";

    public string UniqueId
    {
      get;
      set;
    }

    public string Version
    {
      get;
      set;
    }

    public bool Installed
    {
      get;
      set;
    }

    /// <summary>
    /// Starts false and is set to true only by Read after a successful standard-location read. This
    /// makes the versioned-file cleanup run only on the first such read for this object.
    /// </summary>
    public bool StandardLocationUsed
    {
      get;
      private set;
    }

    /// <summary>
    /// Matched against ProductReleaseState.UniqueId by FindActiveProductReleaseState.
    /// </summary>
    public string ActiveReleaseUniqueIdRef
    {
      get;
      set;
    }

    private List<ProductReleaseState> ProductReleaseStates
    {
      get;
      set;
    }

    /// <summary>
    /// Depends on UniqueId, so UniqueId must be set before Read, Serialize or any delete. With a
    /// null UniqueId the name is just the prefix followed by the extension.
    /// </summary>
    private string ProductStoreFileName => GetProductStateFilename(UniqueId);

    #region static functions

    /// <summary>
    /// Concatenates prefix, id and extension with no separator.
    /// </summary>
    public static string GetProductStateFilename(string uniqueId)
    {
      return InstallerConstants.ProductStoreFileNamePrefix + uniqueId + InstallerConstants.ProductStoreFileNameExtension;
    }
    #endregion

    /// <summary>
    /// Returns the first release whose UniqueId equals ActiveReleaseUniqueIdRef by ordinal string
    /// comparison, or null if none matches. When ActiveReleaseUniqueIdRef is null, the first
    /// release with a null id matches.
    /// </summary>
    public ProductReleaseState FindActiveProductReleaseState()
    {
      ProductReleaseState result = null;
      foreach (ProductReleaseState productReleaseState in ProductReleaseStates)
      {
        if (productReleaseState.UniqueId != ActiveReleaseUniqueIdRef)
          continue;
        result = productReleaseState;
        break;
      }

      return result;
    }
    #region Serializing and Deserializing

    /// <summary>
    /// Tries the standard file first. On success, the versioned file is removed, together with its
    /// folder if that is left empty, and then StandardLocationUsed is set. That versioned path is
    /// built from the Version just read from the standard file. Only if the standard read fails is
    /// the versioned file for the current Version tried.
    /// </summary>
    public bool Read()
    {
      bool boolResult = ReadStandardProductState();
      if (boolResult)
      {
        if (!StandardLocationUsed)
        {
          DeleteVersionedProductState();
        }
        StandardLocationUsed = true;
      }
      if (!boolResult)
      {
        boolResult = ReadVersionedProductState();
      }
      return boolResult;
    }

    /// <summary>
    /// A missing file returns false without attempting a load.
    /// </summary>
    private bool ReadStandardProductState()
    {
      bool result = false;
      string fileName = GetStandardProductStoreFileFullPath();
      if (File.Exists(fileName))
      {
        result = ReadFromPath(fileName);
      }

      return result;
    }

    private bool ReadVersionedProductState()
    {
      bool result = false;
      string fileName = GetProductStoreVersionedFileFullPath(Version);
      if (File.Exists(fileName))
      {
        result = ReadFromPath(fileName);
      }

      return result;
    }

    /// <summary>
    /// FileNotFoundException and malformed XML are caught; other IO errors propagate to the
    /// caller.
    /// </summary>
    private bool ReadFromPath(string filePath)
    {
      bool result = false;
      try
      {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        // A document without a root element counts as a failed read.
        if (xmlDoc.DocumentElement != null)
        {
          Read(xmlDoc.DocumentElement);
          result = true;
        }
      }
      catch (FileNotFoundException e)
      {
        LogException(MethodBase.GetCurrentMethod()?.Name, e);
      }
      catch (XmlException e)
      {
        LogException(MethodBase.GetCurrentMethod()?.Name, e);
      }
      return result;
    }

    /// <summary>
    /// Overwrites the scalar properties from attributes; a missing attribute yields null, and
    /// Installed goes through the base helper. Release elements are appended to the existing list,
    /// which is not cleared here, and other child tags are ignored.
    /// </summary>
    private void Read(XmlNode element)
    {
      UniqueId = element.Attributes?[UniqueIdAttributeName]?.Value;
      Version = element.Attributes?[VersionAttributeName]?.Value;
      Installed = ReadBoolFromXmlNodeAttribute(element, InstalledAttributeName);
      ActiveReleaseUniqueIdRef = element.Attributes?[ActiveReleaseUniqueIdRefAttributeName]?.Value;
      foreach (XmlNode XmlNode in element.ChildNodes)
      {
        if (XmlNode.Name == InstallerConstants.ProductReleaseStateTagname)
        {
          if (ProductReleaseStates == null)
          {
            ProductReleaseStates = new List<ProductReleaseState>();
          }

          ProductReleaseState productReleaseState = new ProductReleaseState();
          productReleaseState.Read(XmlNode);
          ProductReleaseStates.Add(productReleaseState);
        }
      }
    }

    /// <summary>
    /// Applies the same selection to every release held, not only the active one.
    /// </summary>
    public void RefreshLanguageSelection(ILanguageSelection languageSelection)
    {
      if (ProductReleaseStates != null)
      {
        foreach (ProductReleaseState productReleaseState in ProductReleaseStates)
        {
          productReleaseState.RefreshLanguageSelection(languageSelection);
        }
      }
    }

    /// <summary>
    /// FileMode.Create truncates an existing file, so the previous content is fully replaced. The
    /// writer is disposed before the stream, which flushes pending XML first.
    /// </summary>
    private void Write(string fullPath)
    {
      using (FileStream fs = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
      {
        using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8) {Formatting = Formatting.Indented})
        {
          writer.Formatting = Formatting.Indented;
          Write(writer);
        }
      }
    }

    private void Write(XmlTextWriter writer)
    {
      writer.WriteStartElement(InstallerConstants.ProductStateTagname);
      writer.WriteAttributeString(UniqueIdAttributeName, UniqueId);
      writer.WriteAttributeString(VersionAttributeName, Version);
      // Writes lower-case "true" or "false", the xs:boolean form, because bool.ToString gives
      // "True" or "False".
      writer.WriteAttributeString(InstalledAttributeName, Installed.ToString().ToLower());
      writer.WriteAttributeString(ActiveReleaseUniqueIdRefAttributeName, ActiveReleaseUniqueIdRef);
      // The xsi namespace declaration and the noNamespaceSchemaLocation are written as ordinary
      // attributes, naming ProductState.xsd as the schema.
      writer.WriteAttributeString(XmlNsAttributeName, XmlNsAttributeValue);
      writer.WriteAttributeString(XsiNoNamespaceSchemaAttributeName, XsiNoNamespaceSchemaAttributeValue);

      foreach (ProductReleaseState productReleaseState in ProductReleaseStates)
      {
        productReleaseState.Write(writer);
      }

      writer.WriteEndElement();
    }
    #endregion

    #region Creating data
    /// <summary>
    /// Clears the releases and copies the id and the install flag from the product. Version is not
    /// touched, and ActiveReleaseUniqueIdRef keeps its previous value when the product has no
    /// active release id. AddRelease appends to the list created here.
    /// </summary>
    public void BeginBuildStateModel(UseCaseProduct useCaseProduct)
    {
      Clear();
      UniqueId = useCaseProduct.UniqueId;
      Installed = useCaseProduct.Installed;
      if (useCaseProduct.ActiveRelease?.UniqueId != null)
      {
        ActiveReleaseUniqueIdRef = useCaseProduct.ActiveRelease.UniqueId;
      }
    }

    private void Clear()
    {
      ProductReleaseStates = new List<ProductReleaseState>();
    }

    /// <summary>
    /// There is no duplicate check, so adding two releases with the same id writes two elements.
    /// </summary>
    public void AddRelease(ProductReleaseState releaseState)
    {
      ProductReleaseStates.Add(releaseState);
    }
    #endregion

    #region Persisting data
    /// <summary>
    /// Writes only to the standard path, after preparing its directory through DirHelper. Any
    /// exception from preparing or writing is logged and reported as false.
    /// </summary>
    public bool Serialize()
    {
      bool result = false;
      try
      {
        string productStateFullPath = GetStandardProductStoreFileFullPath();
        LogMessageWriteProductState(MethodBase.GetCurrentMethod()?.Name, productStateFullPath);
        DirHelper.PrepareDirectory(Path.GetDirectoryName(productStateFullPath));
        Write(productStateFullPath);
        result = true;
      }
      catch (Exception exception)
      {
        WixLogger.Exception(WixLogger.CurrentSource, exception);
      }

      return result;
    }

    /// <summary>
    /// Tries the versioned file for the current Version first. The standard file is deleted only
    /// when no versioned file existed, so each call removes at most one file.
    /// </summary>
    public void DeleteProductStoreFile()
    {
      string productStateFile = GetProductStoreVersionedFileFullPath(Version);
      LogMessageDeleteProductStoreFileBeforeCheck(MethodBase.GetCurrentMethod()?.Name, productStateFile);
      bool deleteResult = DeleteFile(productStateFile);
      if (!deleteResult)
      {
        productStateFile = GetStandardProductStoreFileFullPath();
        DeleteFile(productStateFile);
      }
    }

    /// <summary>
    /// Returns true only when the file existed and the forced delete returned without throwing.
    /// Exceptions from the deleter propagate to the caller.
    /// </summary>
    private bool DeleteFile(string storePath)
    {
      bool result = false;
      if (File.Exists(storePath))
      {
        LogMessageFileExistWillBeDeleted(MethodBase.GetCurrentMethod()?.Name, storePath);
        new InstallFileDeleter().DeleteFileForced(storePath);
        result = true;
      }
      return result;
    }


    /// <summary>
    /// Removes the versioned file, then its folder only if no files or subfolders remain. For
    /// example, a Version folder that still holds another product's state file is kept.
    /// </summary>
    private void DeleteVersionedProductState()
    {
      string productStateFile = GetProductStoreVersionedFileFullPath(Version);
      InstallFileDeleter fileDeleter = new InstallFileDeleter();
      if (File.Exists(productStateFile))
      {
        fileDeleter.DeleteFileForced(productStateFile);
      }

      string versionDirectory = Path.GetDirectoryName(productStateFile);
      if (versionDirectory != null && Directory.Exists(versionDirectory))
      {
        DirectoryInfo productStateDir = new DirectoryInfo(versionDirectory);
        if (productStateDir.GetDirectories().Length == 0 && productStateDir.GetFiles().Length == 0)
        {
          fileDeleter.DeleteDirectory(versionDirectory);
        }
      }
    }

    private string GetProductStoreVersionedFileFullPath(string productVersion)
    {
      string productStorePath = GetVersionedProductStorePath(productVersion);
      return Path.Combine(productStorePath, ProductStoreFileName);
    }

    /// <summary>
    /// Returns an empty string when the program data folder is missing, and Path.Combine then
    /// yields only the file name, a path relative to the current directory. When the folder exists,
    /// a null productVersion makes Path.Combine throw ArgumentNullException.
    /// </summary>
    private string GetVersionedProductStorePath(string productVersion)
    {
      string result = string.Empty;
      string productStore = InstallerVariables.ProgramDataMainFolder;
      if (Directory.Exists(productStore))
      {
        result = Path.Combine(productStore, InstallerConstants.ProductCatalogName, productVersion);
      }

      return result;
    }

    private string GetStandardProductStoreFileFullPath()
    {
      string productStorePath = GetStandardProductStorePath();
      return Path.Combine(productStorePath, ProductStoreFileName);
    }

    /// <summary>
    /// Static and public. Like the versioned variant, it returns an empty string when the program
    /// data folder is missing.
    /// </summary>
    public static string GetStandardProductStorePath()
    {
      string result = string.Empty;
      string productStore = InstallerVariables.ProgramDataMainFolder;
      if (Directory.Exists(productStore))
      {
        result = Path.Combine(productStore, InstallerConstants.ProductCatalogName);
      }

      return result;
    }
    #endregion

    #region Implementing System.Object Class

    public override string ToString()
    {
      StringBuilder result = new StringBuilder();
      result.Append($"[ProductState: UniqueId={UniqueId} Version={Version}]" +
                    $" ProductStoreFileName={ProductStoreFileName}" +
                    $" Installed={Installed}" +
                    $" ActiveReleaseUniqueIdRef={ActiveReleaseUniqueIdRef}" +
                    $" AObjectID={AObjectId}");
      return result.ToString();
    }
    #endregion

    #region logging methods
    /// <summary>
    /// Appends this object's ToString to the method info, so the log names the product, version and
    /// file involved.
    /// </summary>
    private void LogException(string methodName, Exception e)
    {
      string methodInfo = GetClassMethodInfo(methodName);
      WixLogger.Exception($"{methodInfo}:{this}", e);
    }

    /// <summary>
    /// Logs the full stack trace flattened to one line on every construction.
    /// </summary>
    private void LogMessageConstructorCall(string methodName)
    {
      WixLogger.Info(GetClassMethodInfo(methodName), $"ctor AObjectId = {AObjectId}. Call stack = {WixLogger.GetStringAsOneLineString(Environment.StackTrace)}");
    }

    private void LogMessageWriteProductState(string methodName, string fullPath)
    {
      WixLogger.Info(GetClassMethodInfo(methodName), $"Write {this} to {fullPath}. Call stack = {WixLogger.GetStringAsOneLineString(Environment.StackTrace)}");
    }

    private void LogMessageDeleteProductStoreFileBeforeCheck(string methodName, string storePath)
    {
      WixLogger.Debug(GetClassMethodInfo(methodName), $"before delete ProductState file = '{storePath}' {this}. Call stack = {WixLogger.GetStringAsOneLineString(Environment.StackTrace)}");
    }

    private void LogMessageFileExistWillBeDeleted(string methodName, string storePath)
    {
      WixLogger.Debug(GetClassMethodInfo(methodName), $"delete ProductState file = '{storePath}' {this}");
    }

    private string GetClassMethodInfo(string methodName)
    {
      return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
    }
    #endregion
  }
}
