/*
 * Determines the folder used at startup, either from the command line or from a default next to
 * the bundle. Execute takes the first argument as StartupPath unless it starts with '/'. The
 * default log and cache paths ask the install engine wrapper for the bundle's original source.
 * They choose its folder when the bundle was started from an .exe and that folder is writable, and
 * the given fallback folder otherwise, creating the chosen folder if it is missing.
 * InstallEngineWrapper must be assigned before those properties are read.
 */
using System;
using System.IO;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class StartupPathCommand : CommandBase
    {
        public StartupPathCommand(IErrorManagerEvents errorManagerEvents)
            : base(errorManagerEvents, true)
        {
            AddCommand();
        }

        public StartupPathCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, true)
        {
            AddCommand();
        }

        public string StartupPath { get; set; }

        /// <summary>
        /// Computed on every read, so each access queries the engine and may create a directory.
        /// </summary>
        public string DefaultStartupLogPath => GetDefaultStartupPath(InstallerVariables.DefaultLogFolderPath);

        public string DefaultStartupCachePath => GetDefaultStartupPath(InstallerVariables.DefaultCacheFolderPath);

        public IInstallEngineWrapper InstallEngineWrapper { get; internal set; }
                
        private void AddCommand()
        {
            AddCommandName(InstallerConstants.StartupPathCommand);
        }
        
        public override CommandBase CreateCommand()
        {
            StartupPathCommand command = new StartupPathCommand(ErrorManagerEvents, _commandLineConsoleOutput);
            return command;
        }
                
        private string GetDefaultStartupPath(string optionalPath)
        {
            // Stays empty when the wrapper is missing or any step throws, so callers can receive
            // an empty path.
            string startupPath = string.Empty;

            try
            {
                if (InstallEngineWrapper is null)
                {
                    InvokeInstallerEngineWrapperNotInitializedErrorEvent(MethodBase.GetCurrentMethod()?.Name);
                }
                else
                {
                    string originalSource =
                        InstallEngineWrapper.GetBurnVariable(InstallerVariables
                            .WixBundleOriginalSourceVariableName);
                    string originalSourceFolder = InstallEngineWrapper.GetBurnVariable(InstallerVariables
                        .WixBundleOriginalSourceFolderVariableName);

                    // The extension check ignores case, so Setup.EXE also counts as started from
                    // the bootstrapper.
                    bool startupFromBootstrapper = originalSource.ToLower().EndsWith(".exe");
                    bool folderIsWritable = DirHelper.IsWritableDirectory(originalSourceFolder);

                    // For example, source C:\Kits\setup.exe in a writable C:\Kits gives C:\Kits. A
                    // read-only kit folder, or a source not ending in .exe, gives the fallback
                    // path.
                    startupPath = startupFromBootstrapper && folderIsWritable ? originalSourceFolder : optionalPath;

                    // The chosen folder is created here, so reading a default path changes the
                    // file system.
                    if (!Directory.Exists(startupPath))
                    {
                        LogMessageCreateDirectory(MethodBase.GetCurrentMethod()?.Name, startupPath);
                        Directory.CreateDirectory(startupPath);
                    }
                }

            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }

            return startupPath;
        }
        
        public override void Execute()
        {
            try
            {
                CommandCompleted = false;

                LogMessageStartupPathArguments(MethodBase.GetCurrentMethod()?.Name);                

                if (Arguments.Count >= 1)
                {
                    // An argument starting with '/' is ignored, leaving StartupPath unset or
                    // unchanged; any further arguments are ignored as well.
                    string argument = Arguments[0];

                    // Not commands are not allowed
                    if (!argument.StartsWith("/"))
                    {
                        StartupPath = argument;
                    }
                }

                // Reached only when nothing throws, so a failure leaves CommandCompleted false.
                CommandCompleted = true;
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }
        }

        /// <summary>
        /// Invoke InstallerEngineWrapperNotInitialized error.
        /// </summary>
        private void InvokeInstallerEngineWrapperNotInitializedErrorEvent(string methodName)
        {
            var methodInfo = GetClassMethodInfo(methodName);

            // Reported as an error, after which GetDefaultStartupPath returns the empty path.
            ErrorManagerEvents.Error(this, DaltelixErrors.InstallerEngineWrapperNotInitialized, methodInfo + ": InstallerEngineWrapper not initialized.");
        }

        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }
        
        private void LogMessageCreateDirectory(string methodName, string result)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"directory {result} doesn't exist, let's create it");
        }

        private void LogMessageStartupPathArguments(string methodName)
        {
            string methodInfo = GetClassMethodInfo(methodName);
            string message = $"{GetType().Name} got {Arguments.Count} arguments: {ArgumentsAsString()}";

            WixLogger.Info(methodInfo, message);
        }
        
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
