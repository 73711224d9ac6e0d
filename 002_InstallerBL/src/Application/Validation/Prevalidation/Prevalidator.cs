/*
 * Runs checks on the command line before installation starts, reporting each problem through the
 * error-event sink instead of throwing. Execute looks at the engine's launch action and at whether
 * a log-level command was given, and runs only the checks that apply. Layout checks run as a
 * chain: path syntax, then write access, then emptiness. The first failure raises its error and
 * skips the later checks, so at most one layout error is raised per run. The log check raises its
 * error independently of the layout outcome.
 */
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.IO;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerNetLib.Logging;
using InstallerNetLib.Helpers;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Validation.Prevalidation
{
    public class Prevalidator
    {
        public Prevalidator(IInstallEngineWrapper installEngineWrapper, IErrorManagerEvents errorManagerEvents, LogLevelCommand logLevelCommand)
        {
            InstallEngineWrapper = installEngineWrapper;
            ErrorManagerEvents = errorManagerEvents;
            LogLevelCommand = logLevelCommand;
        }


        private IInstallEngineWrapper InstallEngineWrapper { get; }
        private IErrorManagerEvents ErrorManagerEvents { get; }
        private LogLevelCommand LogLevelCommand { get; }


        /// <summary>
        /// Both branches can run in one call, so a single call can raise one layout error and one
        /// log error.
        /// </summary>
        public void Execute()
        {
            if (IsLayoutAction())
            {
                PreValidateLayoutCommand();
            }

            if (IsLogLevelCommandInUse())
            {
                PreValidateLogLevelCommand();
            }
        }


        /// <summary>
        /// The method name passed to each error helper is this method's own name, so the messages
        /// point at this method rather than at the helper.
        /// </summary>
        private void PreValidateLayoutCommand()
        {
            string layoutPath = InstallEngineWrapper.WixBundleLayoutDirectory;

            bool noErrors;

            // A path containing an apostrophe fails here. The write and emptiness checks are then
            // never attempted.
            noErrors = IsValidLayoutPath(layoutPath);
            if (!noErrors)
            {
                InvokeOneOrMoreInvalidArgumentsErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }

            if (noErrors)
            {
                noErrors = IsSufficientPrivilegesToCreateLayout(layoutPath);
                if (!noErrors)
                {
                    InvokeInsufficientPrivilegesToCreateLayout(MethodBase.GetCurrentMethod()?.Name, layoutPath);
                }
            }

            if (noErrors)
            {
                // Runs only after write access is confirmed, so a non-writable folder reports a
                // privilege error and not an emptiness error.
                noErrors = IsLayoutFolderEmpty(layoutPath);
                if (!noErrors)
                {
                    InvokeTargetDirectoryAlreadyContainEntriesErrorEvent(MethodBase.GetCurrentMethod()?.Name, layoutPath);
                } 
            }
        }


        private void PreValidateLogLevelCommand()
        {
            if (!IsSufficientPrivilegesToLog())
            {
                InvokeInsufficientPrivilegesToLog(MethodBase.GetCurrentMethod()?.Name, LogLevelCommand.LogPath);
            }
        }

        private bool IsLogLevelCommandInUse()
        {
            return LogLevelCommand.OnCommandLine;
        }


        private bool IsLayoutAction()
        {
            bool result = InstallEngineWrapper.CommandAction == LaunchAction.Layout;
            return result;
        }
        /// <summary>
        /// A null or empty path counts as valid here. Only an apostrophe marks a path as invalid.
        /// </summary>
        private bool IsValidLayoutPath(string path)
        {
            bool result = true;

            if (!string.IsNullOrEmpty(path))
            {
                if (path.Contains("'"))
                {
                    LogMessageInvalidLayoutPath(MethodBase.GetCurrentMethod()?.Name, path);

                    result = false;
                }
            }

            return result;
        }


        /// <summary>
        /// A folder that does not exist counts as empty. Only top-level entries are counted: one
        /// subfolder gives 0 files + 1 directory = 1, which is not empty.
        /// </summary>
        private bool IsLayoutFolderEmpty(string directoryPath)
        {
            bool isEmpty = true;
            var di = new DirectoryInfo(directoryPath);
            if (di.Exists)
            {
                isEmpty = (di.GetFiles().Length + di.GetDirectories().Length) == 0;
            }

            return isEmpty;
        }


        private bool IsSufficientPrivilegesToCreateLayout(string path)
        {
            return DirHelper.IsWritableDirectory(path);
        }


        /// <summary>
        /// With log level UNDEFINED the log folder is never checked and this returns true.
        /// </summary>
        public bool IsSufficientPrivilegesToLog()
        {
            return LogLevelCommand.LogLevel == ELogLevel.UNDEFINED || DirHelper.IsWritableDirectory(LogLevelCommand.LogPath);
        }


        protected void InvokeInsufficientPrivilegesToLog(string methodName, string path)
        {
            string input = GetClassMethodInfo(methodName);

            // The message combines the class and method info with the log path, and is raised
            // under the insufficient-privileges error code.
            ErrorManagerEvents.Error(this, DaltelixErrors.InsufficientPrivileges, input + ": Insufficient privileges to write log to folder '" + path + "'!");
        }

        protected void InvokeInsufficientPrivilegesToCreateLayout(string methodName, string path)
        {
            string input = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this, DaltelixErrors.InsufficientPrivileges, input + ": Insufficient privileges to create layout in folder '" + path + "'!");
        }


        private void InvokeTargetDirectoryAlreadyContainEntriesErrorEvent(string methodName, string path)
        {
            string input = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this, DaltelixErrors.TargetDirectoryAlreadyContainEntries, input + ": layout target folder already contains entries '" + path + "'!");
        }


        private void InvokeOneOrMoreInvalidArgumentsErrorEvent(string methodName)
        {
            string input = GetClassMethodInfo(methodName);

            ErrorManagerEvents.Error(this, DaltelixErrors.OneOrMoreInvalidArguments, input + ": One or more invalid arguments!");
        }


        /// <summary>
        /// Writes an informational log entry only. The matching error event is raised separately by
        /// the caller.
        /// </summary>
        private void LogMessageInvalidLayoutPath(string methodName, string layoutPath)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "layout path invalid '" + layoutPath + "'");
        }


        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

    }
}
