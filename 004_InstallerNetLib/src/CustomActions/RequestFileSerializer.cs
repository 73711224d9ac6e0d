/*
 * Writes and reads request files that carry install or uninstall parameters as a file.
 * CreateInstallRequestFile and CreateUninstallRequestFile fill a WixInstallCustomActionData and
 * hand it to an IFileSerializer. RestoreInstallRequestFile reads one back and accepts it only
 * while its Timestamp is recent enough, then points SessionLogger at the installer's log folder.
 * The serializer is created lazily on first use and then shared by these methods on the same
 * instance. GetRequestFilePath builds and creates a folder under common application data, but the
 * write and read methods take whatever full path they are given.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using InstallerNetLib.Definitions;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using InstallerNetLib.Serializer;

namespace InstallerNetLib.CustomActions
{
    /// <summary>
    /// Common header of every request file: which command it holds, when and by which process and
    /// thread it was written, the Windows account, and the installer identity.
    /// </summary>
    [DataContract]
    public class WixCustomActionData
    {
        /// <summary>
        /// Stamps the moment, process and thread of creation; Timestamp is what Valid later
        /// measures the file's age against.
        /// </summary>
        public WixCustomActionData()
        {
            // Local time is used both here and in Valid, so the two agree on one machine; a clock
            // or time-zone change between writing and reading shifts the measured age.
            Timestamp = DateTime.Now;
            ProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
            ThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        [DataMember()]
        public string Command { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public int ProcessId { get; set; }

        [DataMember]
        public int ThreadId { get; set; }

        [DataMember]
        public string WindowsDomain { get; set; }

        [DataMember]
        public string WindowsUser { get; set; }

        [DataMember]
        public string InstallerCompactName { get; set; }

        [DataMember]
        public string InstallerVersion { get; set; }

        // Used to check whether the request file stems from a current installation process
        [IgnoreDataMember]
        public bool Valid
        {
            get
            {
                bool valid = true;
                // The comparison is a strict greater-than: with a limit of N minutes, a file
                // exactly N minutes old is still valid and one a moment older is not. A Timestamp
                // in the future gives a negative age and counts as valid.
                if ((DateTime.Now - Timestamp).TotalMinutes > Definitions.InstallerConstants.RequestFileMaxLifetimeInMinutes)
                {
                    valid = false;
                }
                return valid;
            }
        }

        /// <summary>
        /// Starts with the runtime type's full name from object.ToString, with no separator, then
        /// each field as Name = 'value' plus a space. For an install object this gives
        /// "InstallerNetLib.CustomActions.WixInstallCustomActionDataCommand = 'Install' ...". Null
        /// strings show as empty quotes.
        /// </summary>
        public override string ToString()
        {
            var customActionData = new StringBuilder(base.ToString());
            customActionData.Append("Command = '" + this.Command + "' ");
            customActionData.Append(string.Format("Timestamp = '{0}' ", this.Timestamp));
            customActionData.Append(string.Format("ProcessId = '{0}' ", this.ProcessId));
            customActionData.Append(string.Format("ThreadId = '{0}' ", this.ThreadId));
            customActionData.Append("WindowsDomain = '" + this.WindowsDomain + "' ");
            customActionData.Append("WindowsUser = '" + this.WindowsUser + "' ");
            customActionData.Append("InstallerCompactName = '" + this.InstallerCompactName + "' ");
            customActionData.Append("InstallerVersion = '" + this.InstallerVersion + "' ");
            return customActionData.ToString();
        }
    }

    /// <summary>
    /// The payload that is actually written and read: the common header plus a nested product
    /// block.
    /// </summary>
    [DataContract]
    public class WixInstallCustomActionData : WixCustomActionData
    {
        private WixProductCustomActionData _product;
        [DataMember]
        public WixProductCustomActionData Product
        {
            // Lazy creation lets the nested initializer Product = { ... } in the create methods
            // fill members directly; that initializer reads this getter and would fail on null
            // otherwise. Assigning null resets it, and the next read creates an empty product
            // again.
            get { return _product ?? (_product = new WixProductCustomActionData()); }
            set { _product = value; }
        }

        public override string ToString()
        {
            var customActionData = new StringBuilder(base.ToString());
            // Reading Product here creates an empty product when none is set, so building the log
            // text can add one to the object.
            customActionData.Append(string.Format("Product = '{0}' ", this.Product));
            return customActionData.ToString();
        }
    }

    /// <summary>
    /// Product details for an install; an uninstall request sets only BundleDisplayName and Uuid.
    /// </summary>
    [DataContract]
    public class WixProductCustomActionData
    {
        [DataMember]
        public string Publisher { get; set; }
        [DataMember]
        public string ProviderKey { get; set; }
        [DataMember]
        public string UrlInfoAbout { get; set; }
        [DataMember]
        public string Uuid { get; set; }
        [DataMember]
        public string ProductName { get; set; }
        [DataMember]
        public string ProductVersion { get; set; }
        [DataMember]
        public string AbsoluteDisplayIconPath { get; set; }
        [DataMember]
        public long EstimatedSize { get; set; }
        [DataMember]
        public string BundleDisplayName { get; set; }
        [DataMember]
        public string ExecutingAssemblyFilename { get; set; }
        [DataMember]
        public string InstalledUseCases{ get; set; }

        /// <summary>
        /// Wraps all fields in WixProductCustomActionData:[ ... ], with the closing bracket placed
        /// right after the last value.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret= new StringBuilder();

            ret.Append("WixProductCustomActionData:[");

            ret.Append("Publisher = '" + this.Publisher + "' ");
            ret.Append("ProviderKey = '" + this.ProviderKey + "' ");
            ret.Append("UrlInfoAbout = '" + this.UrlInfoAbout + "' ");
            ret.Append("Uuid = '" + this.Uuid + "' ");
            ret.Append("ProductName = '" + this.ProductName + "' ");
            ret.Append("ProductVersion = '" + this.ProductVersion + "' ");
            ret.Append("AbsoluteDisplayIconPath = '" + this.AbsoluteDisplayIconPath + "' ");
            ret.Append(String.Format("EstimatedSize = '{0}' ", this.EstimatedSize));
            ret.Append("BundleDisplayName = '" + this.BundleDisplayName + "' ");
            ret.Append("ExecutingAssemblyFilename = '" + this.ExecutingAssemblyFilename + "' ");
            ret.Append("InstalledUseCases = '" + this.InstalledUseCases + "'] ");

            return ret.ToString();
        }
    }

    /// <summary>
    /// Keeps one IFileSerializer per instance and reuses it for every request-file call on that
    /// instance.
    /// </summary>
    public class RequestFileSerializer
    {
        private IFileSerializer _fileSerializer;
        private IFileSerializer FileSerializer
        {
            // If CreateFileSerializer returns null, nothing is cached and every access calls it
            // again.
            get { return _fileSerializer ?? (_fileSerializer = CreateFileSerializer()); }
        }

        /// <summary>
        /// Subclasses can override this to supply a different IFileSerializer. It runs once per
        /// instance, unless it returns null.
        /// </summary>
        public virtual IFileSerializer CreateFileSerializer()
        {
            return new FileSerializer();

        }

        /// <summary>
        /// Returns true only when the file deserializes to a non-null object whose Valid is true,
        /// and in that case it also switches the session log folder. A stale object is still handed
        /// back through customActionData, so callers must check the return value. Any exception,
        /// including one from setting the log path, is logged and yields false, with
        /// customActionData left as far as it got.
        /// </summary>
        public bool RestoreInstallRequestFile(string requestFileFullPath, out WixInstallCustomActionData customActionData)
        {
            bool success = false;
            // The out parameter has to be assigned before any path returns, including the catch.
            customActionData = null;
            try
            {
                SessionLogger.Debug("Restore data from InstallRequestFile " + requestFileFullPath + ".");
                FileSerializer.DeserializeFile(requestFileFullPath, out customActionData);

                // Null and stale results take the same false path; the extra null message only
                // tells them apart in the log.
                if (customActionData != null && customActionData.Valid == true)
                {
                    SessionLogger.Debug("customActionData.Valid !");
                    // if valid then setting log-Path
                    SetLogPath(customActionData);
                    success = true;
                }
                else
                {
                    if (customActionData == null)
                    {
                        SessionLogger.Debug("customActionData = null !");
                    }
                    SessionLogger.Debug("customActionData not Valid !");
                }
                SessionLogger.Debug(String.Format("RestoreInstallRequestFile: Deserialized {0} to {1}", requestFileFullPath, customActionData));
            }
            catch (Exception e)
            {
                SessionLogger.Exception("RequestFileSerializer::RestoreInstallRequestFile exception " + e.Message);
            }
            return success;
        }

        /// <summary>
        /// When InstallerCompactName is null it only logs, and the session keeps its current log
        /// folder.
        /// </summary>
        private void SetLogPath(WixInstallCustomActionData customActionData)
        {
            string installerCompactName = null;
            if (customActionData != null && customActionData.InstallerCompactName != null)
            {
                installerCompactName = customActionData.InstallerCompactName;
                this.SetLogPath(installerCompactName);
                SessionLogger.Debug("InstallerCompactName = '" + customActionData.InstallerCompactName + "'");
            }
            else
            {
                SessionLogger.Debug("InstallerCompactName = 'null'");
            }
        }

        private void SetLogPath(string installerCompactName)
        {
            // The log folder is LogSubFolderName inside the installer's main program-data folder.
            // It is created before SessionLogger switches to it, so the folder exists first.
            string logPath = Path.Combine(InstallerVariables.FindProgramDataMainFolder(installerCompactName), InstallerConstants.LogSubFolderName);
            DirHelper.MakeSureDirectoryExists(logPath);
            SessionLogger.SetLogFolder(logPath);
        }

        /// <summary>
        /// Determine RequestFile-Path
        /// </summary>
        public string GetRequestFilePath(string installerCompactName)
        {
            // RequestFile must stay in Application Data.
            string requestFilePath = string.Empty;
            // Result is common application data, then the installer name, then TempSubFolderName.
            // A null installerCompactName makes Path.Combine throw; this is logged and the method
            // returns string.Empty. If only creating the folder fails, the full path is still
            // returned even though the folder may not exist.
            try
            {
                // Compiling the full path and creating that folder
                requestFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
                    installerCompactName, Definitions.InstallerConstants.TempSubFolderName);

                // Create is called only when the folder is missing; DirectoryInfo.Create also
                // makes any missing parent folders.
                DirectoryInfo directory = new DirectoryInfo(requestFilePath);

                if (!directory.Exists)
                {
                    directory.Create();
                }
            }
            catch (Exception ex)
            {
                SessionLogger.Exception(ex.Message);
            }

            return requestFilePath;
        }

        /// <summary>
        /// Builds an Install request stamped with the current Windows domain and user and the file
        /// name of the running assembly, then serializes it to the given full path. Returns the
        /// serializer's result, or false if the serializer is null or anything throws; the
        /// exception is logged with the path.
        /// </summary>
        public bool CreateInstallRequestFile(string regInstallCustomActionDataFileName, 
            string providerKey, string uuid, string publisher, string urlInfoAbout, string productName,
            string bundleDisplayName, string installerSubFolder, string productVersion, string productIconPath, long estimatedSize,
            string installedUseCases, string installerCompactName, string installerVersion)
        {
            bool success = false;
            try
            {
                SessionLogger.Info("Creating InstallRequestFile " + regInstallCustomActionDataFileName + ".");

                WixInstallCustomActionData installData = new WixInstallCustomActionData()
                {
                    Command = "Install",
                    WindowsDomain = Environment.UserDomainName,
                    WindowsUser = Environment.UserName,
                    InstallerCompactName = installerCompactName,
                    InstallerVersion = installerVersion,
                    Product =
                    {
                        Publisher = publisher,
                        ProviderKey= providerKey,
                        UrlInfoAbout = urlInfoAbout,
                        ProductName = productName,
                        BundleDisplayName = bundleDisplayName,
                        ProductVersion = productVersion,
                        AbsoluteDisplayIconPath = productIconPath,
                        EstimatedSize = estimatedSize,
                        Uuid = uuid,
                        ExecutingAssemblyFilename = DirectoryHelper.FindFilenameOfExecutingAssembly(),
                        InstalledUseCases = installedUseCases
                    }
                };

                // A null serializer skips writing and leaves success false.
                if (FileSerializer != null)
                {
                    success = FileSerializer.SerializeObject(installData, regInstallCustomActionDataFileName);
                }
            }
            catch (Exception e)
            {
                SessionLogger.Exception(WixLogger.CurrentSource + " regInstallCustomActionDataFileName = " + regInstallCustomActionDataFileName, e);
            }
            return success;
        }

        /// <summary>
        /// Writes an Uninstall request that carries the Windows account, the installer name, and in
        /// Product only the bundle display name and product id. InstallerVersion and the other
        /// product fields stay null in the file.
        /// </summary>
        public bool CreateUninstallRequestFile(string regInstallCustomActionDataFileName, string bundleDisplayName, string productUniqueId, string installerCompactName)
        {
            bool success = false;
            try
            {
                SessionLogger.Debug(this.GetType().Name + " - Creating UninstallRequestFile " + regInstallCustomActionDataFileName + ".");

                WixInstallCustomActionData installData = new WixInstallCustomActionData()
                {
                    Command = "Uninstall",
                    WindowsDomain = Environment.UserDomainName,
                    WindowsUser = Environment.UserName,
                    InstallerCompactName = installerCompactName,
                    Product =
                    {
                        BundleDisplayName = bundleDisplayName,
                        Uuid = productUniqueId
                    }
                };

                if (FileSerializer != null)
                {
                    success = FileSerializer.SerializeObject(installData, regInstallCustomActionDataFileName);
                }
            }
            catch (Exception e)
            {
                SessionLogger.Exception(this.GetType().Name + " - CreateUninstallRequestFile " + e.Message);
            }
            return success;
        }


    }
}
