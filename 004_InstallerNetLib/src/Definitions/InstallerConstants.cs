using System;
using InstallerNetLib.Common;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Definitions
{
    public static class InstallerConstants
    {
        #region Package and object names

        /// <summary>
        /// Kept well below the 2048 character PATH limit so the install path can be added to PATH.
        /// </summary>
        public const int MaxInstallationLocationPathLength = 250; // PATH-env variable supports not more than 2048 characters.
                                                                  // This is used for tthe PATH-varable to restrict the installation path, but you can restrict it to what you need.

        /// <summary>
        /// Product bootstrappper name
        /// </summary>
        public static string ProductBootstrapperFilename => ProductBootstrapperName + ".exe";

        /// <summary>
        /// Product bootstrappper name
        /// </summary>
        public static string ProductBootstrapperName => "ProductBootstrapper";

        /// <summary>
        /// The internal tag of the Product Bootstrapper in registry during install
        /// </summary>
        public static string ProductBootstrapperTag => "{A5E5F62F-32F6-4504-9ABE-B1B88B556601}";

        /// <summary>
        /// The external name of the Installer app
        /// </summary>
        public static string InstallerName => "Installer";

        /// <summary>
        /// Bootstrappper name
        /// </summary>
        public static string InstallerBootstrapperName => "InstallerBootstrapper";

        public static string InstallerBootstrapperFilename => InstallerBootstrapperName + ".exe";

        /// <summary>
        /// The tag of the Bundle registry entry during install
        /// </summary>
        public static string InstallerBootstrapperTag => "{83F0262E-50A0-4A8E-9CCA-AE858800B6CC}";

        /// <summary>
        /// Lock name in installer UI to enforce a singleton UI process
        /// </summary>
        public static string UiAppLockName => "4432161D-5CB2-40B2-8F5B-7E44DDE68B82";

        /// <summary>
        /// Lock name in installer UI to enforce singleton product list view handling
        /// </summary>
        public static string UiProductsLockName => "D8BC6826-AC18-4E08-9178-890A236D0272";

        /// <summary>
        /// Lock name in backend installer process
        /// </summary>
        public static string InstallerAppLockName => "CA4C0CFF-64EF-4F2D-B991-9DEF57B6F215";

        /// <summary>
        /// Name of the installer catalog file
        /// </summary>
        public static string InstallerCatalogName => "InstallerCatalog";

        /// <summary>
        /// Name of the product catalog file
        /// </summary>
        public static string ProductCatalogName => "ProductCatalog";

        /// <summary>
        /// Filename of the installer catalog file
        /// </summary>
        public static string InstallerCatalogFilename => InstallerCatalogName + ".xml";

        /// <summary>
        /// Filename of the product catalog file
        /// </summary>
        public static string ProductCatalogFilename => ProductCatalogName + ".xml";

        public static string InstallerCatalogPayloadTagname => "Payload";

        /// <summary>
        /// Installer tagname in the installer catalog
        /// </summary>
        public static string InstallerCatalogInstallerTagname => "Installer";

        /// <summary>
        /// ProductSetup tagname in the installer catalog
        /// </summary>
        public static string InstallerCatalogProductSetupTagname => "ProductSetup";

        /// <summary>
        /// ComponentStates and ComponentState tagname in the catalog.
        /// </summary>
        public static string InstallerCatalogComponentStatesTagname => "ComponentStates";
        public static string InstallerCatalogComponentStateTagname => "ComponentState";

        public static string ProductStoreFileNamePrefix => "UP_";
        public static string ProductStoreFileNameExtension => ".xml";
        public static string ProductStateTagname => "ProductState";
        public static string ProductReleaseStateTagname => "ProductReleaseState";
        public static string ProductStateInstallStateTagname => "InstallState";
        public static string ProductStateLanguageStateTagname => "LanguageState";

        public static string ProductReleaseTagname => "ProductRelease";

        public static string HeaderTagname => "Header";

        /// <summary>
        /// Conditions and condition tagnames in the catalog.
        /// </summary>
        public static string InstallerConditionsTagname => "Conditions";
        public static string InstallerConditionTagname => "Condition";


        public static string InstallerCatalogNotesTagname => "Notes";

        public static string ComponentTopicsTagname => "ComponentTopics";
        public static string ComponentTopicTagname => "ComponentTopic";

        public static string InstallerCatalogUseCaseTagname => "UseCase";
        public static string ImageTagname => "Image";
        public static string DisplayIconTagname => "DisplayIcon";
        public static string PathTagname => "Path";

        public static string UseCasesTagname => "UseCases";
        public static string InstallerCatalogUseCaseRefTagname => "UseCaseRef";

        public static string InstallerCatalogUseCaseTreeTagname => "UseCaseTree";

        public static string InstallerCatalogPackageTagname => "Package";
        public static string InstallerCatalogMsiReferencesTagname => "msiReferences";
        public static string InstallerCatalogMsiReferenceTagname => "msiReference";
        public static string InstallerCatalogPackageRefTagname => "PackageRef";
        public static string PackagesTagname => "Packages";

        public static string InstallerCatalogFeatureTagname => "Feature";
        public static string FeaturesDefListTagname => "FeaturesDefList";
        public static string InstallerCatalogFeatureRefTagname => "FeatureRef";

        public static string InstallerCatalogDependentProcessesTagname => "DependentProcesses";
        public static string InstallerCatalogMsiTitleTagname => "msiTitle";
        public static string InstallerCatalogDisplayNameTagname => "DisplayName";
        public static string InstallerCatalogDescriptionTagname => "Description";
        public static string InstallerCatalogLabelTagname => "label";

        public static string InstallerCatalogDownloadUrlAttributeName => "DownloadUrl";


        /// <summary>
        /// This is the namespace URL for read/write the local Bootstrapper application data.
        /// </summary>
        public static string ManifestNamespaceUrl => "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

        /// <summary>
        /// This is the file content the 'bundle' context within DetectBegin method.
        /// </summary>
        public static string BootstrapperApplicationDataFilename => "BootstrapperApplicationData.xml";

        /// <summary>
        /// This is the element content the 'WixBundleProperties' DisplayName element within DetectBegin method.
        /// </summary>
        public static string BootstrapperApplicationData => "BootstrapperApplicationData";

        /// <summary>
        /// This is the element name of custom WiX tag defining Features (named WixPackageFeatureInfo) with their conditions and payloads seen from WiX compiler.
        /// </summary>
        public static string WixPackageFeatureInfo => "WixPackageFeatureInfo";
        /// <summary>
        /// This is the element name of custom WiX tag defining Packages (named WixPayloadProperties) with their payloads seen from WiX compiler.
        /// </summary>
        public static string WixPayloadProperties => "WixPayloadProperties";
        /// <summary>
        /// This is the element name of custom WiX tag defining Packages (named WixPackageProperties) seen from WiX compiler.
        /// </summary>
        public static string WixPackageProperties => "WixPackageProperties";

        /// <summary>
        /// This is the element name of custom WiX tag ...
        /// </summary>
        public static string WixMbaPrereqInformation => "WixMbaPrereqInformation";

        /// <summary>
        /// This is the element name of custom WiX tag ...
        /// </summary>
        public static string WixBalCondition => "WixBalCondition";

        /// <summary>
        /// This is the element name of custom WiX tag defining Bundle (named WixBundleProperties) seen from WiX compiler.
        /// </summary>
        public static string WixBundleProperties => "WixBundleProperties";

        /// <summary>
        /// This is the element name of bundle DisplayName in WixBundleProperties seen from WiX compiler.
        /// </summary>
        public static string WixBundlePropertiesAttributeDisplayName => "DisplayName";

        /// <summary>
        /// In MassInstall, all packages in the bundle get "Detected" in parallel.
        /// This specifies the bootstrapper app should wait a while before declaring
        /// the engine "stuck" in the middle of an AddPackage.
        /// </summary>
        public static long MaxDetectWaitTimeInMs => 60 * 1000;

        /// <summary>
        /// In MassInstall, packages in the bundle get "Planed" in parallel if there is no dependency rule.
        /// This specifies the bootstrapper app should wait a while before declaring
        /// the engine "stuck" in the middle of an AddPackage.
        /// </summary>
        public static long MaxPlanWaitTimeInMs => 30 * 1000;

        /// <summary>
        /// In MassInstall, packages in the bundle get "applied" consecutively
        /// This specifies the bootstrapper app should wait a while before declaring
        /// the engine "stuck" in the middle of an AddPackage.
        /// </summary>
        public static long MaxApplyWaitTimeInMs => 30 * 1000;

        /// <summary>
        /// Product waits run longer than bundle-wide waits; 60 * 1000 ms is one minute.
        /// </summary>
        public static long MaxProductPlanWaitTimeInMs => 60 * 1000;

        public static long MaxBootstrapperApplyWaitTimeInMs => 10 * 60 * 1000;
        /// <summary>
        /// 480 * 60 * 1000 ms is eight hours, allowing very long product installs before the engine
        /// counts as stuck.
        /// </summary>
        public static long MaxProductApplyWaitTimeInMs => 480 * 60 * 1000;

        /// <summary>
        /// 10 * 60 * 1000 ms is ten minutes for both bootstrapper and product uninstall.
        /// </summary>
        public static long MaxBootstrapperApplyUninstallWaitTimeInMs => 10 * 60 * 1000;
        public static long MaxProductApplyUninstallWaitTimeInMs => 10 * 60 * 1000;

        /// <summary>
        /// Polling step used while waiting; 100 ms gives ten checks per second.
        /// </summary>
        public static int TimeSliceInMs => 100;


        /// <summary>
        /// The external name of the Console app
        /// </summary>
        public static string ConsoleProcessName => "InstallerConsole";
        /// <summary>
        /// Console output filename located in %TEMP% path provided by Installer Console
        /// </summary>
        public static string ConsoleOutputFilename => @"dravovan\ConsoleOutput\ConsoleOutput.txt";

        /// <summary>
        /// Also names the temp folder that holds the log state files, so renaming it moves where
        /// state is found.
        /// </summary>
        public static string PostProcessorName => "PostProcessor";

        public static string PostProcessorExecutableFileName => PostProcessorName + ".exe";
        // ReSharper disable once InconsistentNaming
        public static string PostProcessorPdbFileName => PostProcessorName + ".pdb";

        public static string BootstrapperCoreDllFileName => "BootstrapperCore.dll";
        public static string BootstrapperCoreXmlFileName => "BootstrapperCore.xml";


        public static string CommonNetLibDllFileName => "CommonNetLib.dll";
        // ReSharper disable once InconsistentNaming
        public static string CommonNetLibPdbFileName => "CommonNetLib.pdb";

        public static string InstallerInterfacesDllFileName => "InstallerInterfacesNetLib.dll";
        // ReSharper disable once InconsistentNaming
        public static string InstallerInterfacesPdbFileName => "InstallerInterfacesNetLib.pdb";

        public static string InstallerBlDllFileName => "InstallerBL.dll";
        // ReSharper disable once InconsistentNaming
        public static string InstallerBlPdbFileName => "InstallerBL.pdb";

        public static string InstallerNetLibDllFileName => "InstallerNetLib.dll";
        // ReSharper disable once InconsistentNaming
        public static string InstallerNetLibPdbFileName => "InstallerNetLib.pdb";

        public static string MsWindowsInstallerDllFileName => "Microsoft.Deployment.WindowsInstaller.dll";
        public static string MsWindowsInstallerXmlFileName => "Microsoft.Deployment.WindowsInstaller.xml";

        public static string WixDllFileName => "wix.dll";

        /// <summary>
        /// Used as a suffix after a GUID and underscore rather than as a whole file name.
        /// </summary>
        public static string LogIndexFilename => "LogIndex.xml"; // Filenames are: {GUID}_LogIndex.xml


        /// <summary>
        /// Installer sub-folder
        /// </summary>
        public static string LogSubFolderName => "Log";

        /// <summary>
        /// Command line parameter 'quiet' from InstallerApp.exe
        /// </summary>
        public static string QuietCommand => "quiet";
        /// <summary>
        /// Command line parameter 'StartupPath' for InstallerApp.exe
        /// </summary>
        public static string StartupPathCommand => "startuppath";
        /// <summary>
        /// Command line parameter 'LogLevel' for InstallerApp.exe
        /// </summary>
        public static string LogLevelCommand => "loglevel";
        /// <summary>
        /// Command line parameter 'LogLevel' value for InstallerApp.exe - no logging
        /// </summary>
        public static string LogLevelNone => "none";
        /// <summary>
        /// Command line parameter 'LogLevel' value for InstallerApp.exe - minimal e.g. only error messages into Windows Application eventlogger
        /// </summary>
        public static string LogLevelStandard => "standard";
        /// <summary>
        /// Command line parameter 'LogLevel' value for InstallerApp.exe - all debug messages into Windows Application eventlogger
        /// </summary>
        public static string LogLevelDetailed => "detailed";

        /// <summary>
        /// Command line parameter 'LogLevel' value for InstallerApp.exe - the execution mode of Installer, e.g. from Console to run in setup automation mode
        /// </summary>
        public static string ProductSetupCommand => "productsetup";

        /// <summary>
        /// Installer launch modes from Bootstrapper
        /// </summary>
        public static ELogLevel DefaultLogLevel = ELogLevel.Detailed;
        public static string InstallCommand => "install";
        public static string ModifyCommand => "modify";
        public static string UninstallCommand => "uninstall";
        public static string LayoutCommand => "layout";
        public static string DebugCommand => "debug";
        public static string PbCleanupCommand => "pbcleanup"; // command for InstallerBootstrapper to teardown it's own base installers.
        public static string SpawnCommand => "spawn";

        /// <summary>
        /// Installer launch modes from Installer
        /// </summary>
        public static string AddCommand => "add";

        public static string RemoveCommand => "remove";

        /// <summary>
        /// /// The debugging trigger (launch) of a debugging app (Visual Studio) is detected through the file .
        /// </summary>
        public static string InstallationStateFilename => "InstallationState.xml";
        /// <summary>
        /// Mutable field; request files older than this many minutes are treated as stale.
        /// </summary>
        public static int RequestFileMaxLifetimeInMinutes = 10;

        public static string CommandLinePositiveOutput => "true";
        public static string CommandLineNegativeOutput => "false";

        public static string ProgramFilesFolderVariableName => "ProgramFilesFolder";

        public static string ProductId_Shared => "Shared";

        public static string FallbackLanguage => "en";
        public static int DefaultLcId => LanguageCodes.Lcid_default;

        public static string WixLanguageFileExtension => "wxl";
        public static string InstallerAppNameFallbackValue => InstallerName;

        /// <summary>
        /// Value passed as the delay-until-reboot move flag, so the file is moved at the next
        /// restart.
        /// </summary>
        public static byte MoveFileDelayUntilReboot => 4;
        /// <summary>
        /// Number of days a log is kept; a double so it can be passed straight to date arithmetic.
        /// </summary>
        public static double TotalLogDaysToKeep => 7;  // Maximum number of days to keep a log file

        public static string BootstrapperCustomActionRequestFileName => "DALTELIX-Bootstrapper_43847298.wxl";
        public static string BootstrapperCustomActionRequestFileNameFilterPattern => "DALTELIX-*.wxl";


        /// <summary>
        /// Registry key constants.
        /// </summary>
        public static string ProcessNameKey => "ProcessName";
        public static string InstallerCompactNameKey => "InstallerCompactName";
        public static string ProductIdKey => "ProductId";
        public static string TempSubFolderName => "Temp";  // SubFolder in ProductData\Users\Update\

        /// <summary>
        /// On 64-bit Windows the 32-bit registry view is used, matching where a 32-bit bundle
        /// registers its uninstall entry.
        /// </summary>
        public static string RegistryUninstallKeyName => Environment.Is64BitOperatingSystem ? "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall" : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public static string InstalledUseCases => "InstalledUseCases";
        public static string LocationPathValueNamePrefix => "LocationPath";
        public static string LanguageCodeValueName => "LanguageCode";

        #endregion
    }
}
