using System;
using System.IO;
using System.Reflection;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Helpers;

namespace InstallerNetLib.Definitions
{
    public static class InstallerVariables
    {
        #region Wix Bundle variables

        /// <summary>
        /// Manufacturer of Bundle
        /// - set in Bundle/@Manufacturer
        /// </summary>
        public static string WixBundleManufacturerVariableName => "WixBundleManufacturer";

        /// <summary>
        /// Name of Bundle
        /// - set in Bundle/@Bundle/@Name
        /// </summary>
        public static string WixBundleNameVariableName => "WixBundleName";

        /// <summary>
        /// Version number of Bundle
        /// - set in Bundle/@Version
        /// </summary>
        public static string WixBundleVersionVariableName => "WixBundleVersion";

        /// <summary>
        ///  Contains action for Bundle - install, modify, or uninstall.
        /// </summary>
        public static string WixBundleActionVariableName => "WixBundleAction";

        /// <summary>
        /// Contains the UI level of the bundle
        /// </summary>
        public static string WixBundleUiLevelVariableName => "WixBundleUILevel";

        /// <summary>
        /// Contains the original source path of the Installer bundle setup. This can be
        /// changed during run-time by a restart of the bundle from a different location. A possible beginning of the
        /// path could be "C:\ProgramData\Installer\InstallerAssets_v2.0.xx.x\Installer_2.0.xx.x_win64.exe".
        /// </summary>
        public static string WixBundleOriginalSourceVariableName => "WixBundleOriginalSource";

        /// <summary>
        /// Folder of the Path stated in 'WixBundleOriginalSource'
        /// </summary>
        public static string WixBundleOriginalSourceFolderVariableName => "WixBundleOriginalSourceFolder";

        /// <summary>
        /// Contains the full executable name of the bundle runtime - getcommandline.exe.
        /// After the first start (source) with administrator rights a restart is executed in
        /// "Plan->Elevate" or "Plan->Restart" from source folder "C:\Users\<UserName>\AppData\Local\Temp\local\%GUID%****"
        /// to a start from a different location at run-time. A possible beginning of the path could be
        /// "%ProgramData%\Installers\Installer_2.0.20.5\LocalFiles\BootstrapperSimulator.exe".
        /// </summary>
        //Contains the full path name originally used to execute the bundle. Before elevation it contains the same as "WixBundleOriginalSource".
        public static string WixBundleSourceProcessPathVariableName => "WixBundleSourceProcessPath";

        /// <summary>
        /// Folder of the Path stated in 'WixBundleSourceProcessPath'
        /// </summary>
        public static string WixBundleSourceProcessFolderVariableName => "WixBundleSourceProcessFolder";

        /// <summary>
        /// Directory from where the bundle is layed out;
        /// use this as the source directory for any chained packages.
        /// </summary>
        public static string WixBundleLayoutDirectoryVariableName => "WixBundleLayoutDirectory";

        /// <summary>
        /// The path to the bundle log file,
        /// typically '%TEMP%\Installer_*.log'
        /// </summary>
        public static string WixBundleLogVariableName => "WixBundleLog";

        /// <summary>
        /// Name of Windows Installer registry key
        /// - set in Bundle/@ProviderKey.
        /// This is a custom value to access the Tag registry entry with GUID {83F0262E-50A0-4A8E-9CCA-AE858800B6CC}
        /// at HIVE "HKLM\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{83F0262E-50A0-4A8E-9CCA-AE858800B6CC}"
        /// </summary>
        public static string WixBundleProviderKeyVariableName => "WixBundleProviderKey";

        /// <summary>
        /// Help Url
        /// - set in Bundle/@...
        /// </summary>
        public static string WixBundleAboutUrlVariableName => "WixBundleAboutUrl";

        /// <summary>
        /// string @ GUID
        /// </summary>
        public static string WixBundleTagVariableName => "WixBundleTag";

        /// <summary>
        /// Indicates bundle is registered with Windows
        /// </summary>
        public static string WixBundleInstalledVariableName => "WixBundleInstalled";

        public static string WixInstallerCompactName => "InstallerCompactName";

        public static string WixInstallerSubFolder => "InstallerSubFolder";


        public static string InstallerReleaseUrlVariable => "InstallerReleaseUrl";
        public static string InstallerFileNameVariable => "InstallerFileName";


        /// <summary>
        /// This Wix-bundle variable is inputted when setup is initialized
        /// and contains the primary installation folder &lt;installer&gt; (e.g. C:\Program Files\Installer\).
        /// </summary>
        public static string InstallFolderInstallerVariable => "InstallFolder_Installer";

        /// <summary>
        /// This Wix-bundle variable is inputted when setup is initialized
        /// and contains the installation folder &lt;shared&gt; (e.g. C:\Program Files\Installer\Shared\).
        /// </summary>
        public static string InstallFolderSharedVariable => "InstallFolder_Shared";


        /// <summary>
        /// This Wix-bundle variable is inputted when setup is initialized
        /// and contains the installation folder for RelVariable (e.g. C:\Program Files\Installer\Plugins\).
        /// </summary>
        public static string InstallFolderProductVariableNamePrefix => "InstallFolder_";


        #endregion Wix Bundle Variables

        public static IInstallEngineWrapper InstallEngineWrapper { get; set; } = null;

        private static string _installerCompactName;
        /// <summary>
        /// Reading prefers the bundle variable when an engine wrapper is set and only uses the
        /// assigned value otherwise; if both are empty it throws.
        /// </summary>
        public static string InstallerCompactName
        {
            get { return GetInstallerCompactName(); }
            set { _installerCompactName = value; }
        }


        public static string ProgramDataMainFolder => FindProgramDataMainFolder(GetInstallerCompactName());

        /// <summary>
        /// Lies under the user temp folder, not ProgramData, so each user's state files stay
        /// separate.
        /// </summary>
        public static string TemporaryPostProcessorFolder => Path.Combine(Path.GetTempPath(), InstallerConstants.PostProcessorName);

        /// <summary>
        /// Reading this property creates the folder as a side effect, and it throws when the
        /// compact name is unknown.
        /// </summary>
        public static string DefaultLogFolderPath
        {
            get
            {
                string path = ProgramDataMainFolder + "\\" + InstallerConstants.LogSubFolderName;
                DirHelper.MakeSureDirectoryExists(path);
                return path;
            }
        }
        public static string DefaultCacheFolderPath => ProgramDataMainFolder + "\\" + "Cache";


        private static string SettingFileSubPath => "Settings\\Settings.xml";

        public static string SettingFileFullPath => ProgramDataMainFolder + "\\" + SettingFileSubPath;



        /// <summary>
        /// Finds Main-ProgramData-Folder (ProductData based)
        /// </summary>
        /// <param name="baseFolder"></param>
        /// <returns></returns>
        public static string FindProgramDataMainFolder(string baseFolder)
        {
            string result = string.Empty;
            string folderCommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (Directory.Exists(folderCommonApplicationData) && !string.IsNullOrEmpty(baseFolder))
            {
                result = Path.Combine(folderCommonApplicationData, baseFolder);
            }
            DirHelper.MakeSureDirectoryExists(result);
            return result;
        }

        /// <summary>
        /// Once an engine wrapper is set, the assigned value is ignored, even if the bundle
        /// variable comes back empty, and that case throws.
        /// </summary>
        private static string GetInstallerCompactName()
        {
            var result = _installerCompactName;
            if (InstallEngineWrapper != null)
            {
                result = InstallEngineWrapper?.GetBurnVariable(WixInstallerCompactName);
            }
            if (string.IsNullOrEmpty(result))
            {
                ThrowInstallerEngineNotInitialized(MethodBase.GetCurrentMethod()?.Name);
            }
            return result;
        }

        private static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }

        /// <summary>
        /// Thrown for any empty compact name, including when a wrapper exists but its variable is
        /// unset.
        /// </summary>
        private static void ThrowInstallerEngineNotInitialized(string methodName)
        {
            throw new ArgumentException(GetClassMethodInfo(methodName) + " Property InstallEngineWrapper is not initialized.");
        }
    }
}
