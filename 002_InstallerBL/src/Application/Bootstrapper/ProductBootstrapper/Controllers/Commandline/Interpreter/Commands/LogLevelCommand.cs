/*
 * Reads a log level and an optional log folder from the command line and hands both to the caller.
 * Execute treats the first argument as a level name and the second as a path. Bad values are
 * reported to the error manager, but the command still finishes with a usable level.
 * HandleLogLevelCommand is the entry point: it runs Execute only when OnCommandLine is set and
 * turns a relative path into one under the current directory. Otherwise it falls back to the
 * default level and the log subfolder of the current directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class LogLevelCommand : CommandBase
    {
        public override int MinimumNumberOfArguments { get; protected set; } = 1;

        public override int MaximumNumberOfArguments { get; protected set; } = 2;

        private string _logPath;

        /// <summary>
        /// This constructor leaves the console output unset, so no console messages are written.
        /// </summary>
        public LogLevelCommand(IErrorManagerEvents errorManagerEvents)
            : base(errorManagerEvents, true)
        {
            AddCommand();
        }

        public LogLevelCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, true)
        {
            AddCommand();
        }

        public ELogLevel LogLevel { get; private set; }

        public string LogLevelString => WixLogger.ConvertToLogLevelToString(LogLevel);

        public ELogLevel DefaultLogLevel => InstallerConstants.DefaultLogLevel;

        public string LogPath
        {
            // An unset or empty path reads back as the default log folder, so callers always get a
            // path unless that default is itself empty.
            get => string.IsNullOrEmpty(_logPath) ? DefaultLogPath : _logPath;
            set => _logPath = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DefaultLogPath => InstallerVariables.DefaultLogFolderPath;

        private void AddCommand()
        {
            AddCommandName(InstallerConstants.LogLevelCommand);
        }

        public override CommandBase CreateCommand()
        {
            LogLevelCommand command = new LogLevelCommand(ErrorManagerEvents, _commandLineConsoleOutput);
            return command;
        }

        public override void Execute()
        {
            try
            {
                CommandCompleted = false;

                LogMessageGotArguments(MethodBase.GetCurrentMethod()?.Name);
                    
                // Arguments are positional: one argument sets only the level, and a second one
                // also sets the path. Any exception is logged and swallowed.
                if (Arguments.Count >= 1)
                {
                    HandleLogLevel(Arguments[0]);
                }

                if (Arguments.Count >= 2)
                {
                    HandleLogPath(Arguments[1]);
                }
            }
            catch (Exception exception)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, exception);
            }

            // This is set after the catch, so CommandCompleted is true once Execute returns, even
            // if parsing threw.
            CommandCompleted = true;
        }

        private void HandleLogLevel(string logLevelArgument)
        {
            // The method starts from the default level. Blank arguments and arguments beginning
            // with the command prefix skip conversion through the short-circuiting condition, so
            // they keep the default level without raising an error.
            ELogLevel logLevel = InstallerConstants.DefaultLogLevel;
                        
            if (!String.IsNullOrWhiteSpace(logLevelArgument) 
                && (!CommandLineHelper.IsStartingWithCommandPrefix(logLevelArgument))
                && !WixLogger.ConvertToLogLevelEnumeration(logLevelArgument, out logLevel))
            {
                // Only a non-blank, non-command argument that the converter rejects is reported as
                // invalid. Processing continues and the level is still assigned afterwards.
                LogMessageUnknownLogLevel(MethodBase.GetCurrentMethod()?.Name, logLevelArgument);
                InvokeOneOrMoreInvalidArgumentsErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }

            LogLevel = logLevel;
                        
            LogMessageLogLevel(MethodBase.GetCurrentMethod()?.Name);
        }

        private void HandleLogPath(string pathArgument)
        {
            // A value starting with '/' is rejected as a path and reported as an invalid argument,
            // and LogPath keeps its previous or default value.
            if (!pathArgument.StartsWith("/"))
            {
                LogPath = pathArgument;
            }
            else
            {
                LogMessageLogPathFormatNotAllowed(MethodBase.GetCurrentMethod()?.Name, pathArgument);
                InvokeOneOrMoreInvalidArgumentsErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
                        
            LogMessageLogPath(MethodBase.GetCurrentMethod()?.Name);
        }
                
        public void HandleLogLevelCommand(out ELogLevel logLevel, out string logPath)
        {
            if (OnCommandLine)
            {
                Execute();
            }

            // After Execute runs, CommandCompleted is always true, so on the command line only
            // relative paths change. With current directory C:\Work, 'logs' becomes C:\Work\logs,
            // while rooted paths stay as given.
            if (OnCommandLine && CommandCompleted)
            {
                if (!Path.IsPathRooted(LogPath))
                {
                    LogPath = Path.Combine(Environment.CurrentDirectory, LogPath);
                }
            }
            else
            {
                // Off the command line, any values set earlier are overwritten with the defaults.
                LogPath = Path.Combine(Environment.CurrentDirectory, InstallerConstants.LogSubFolderName);
                LogLevel = InstallerConstants.DefaultLogLevel;
            }

            logPath = LogPath;
            logLevel = LogLevel;
        }
        
        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }
                
        private void LogMessageGotArguments(string methodName)
        {
            string methodInfo = GetClassMethodInfo(methodName);
            string message = $"Got {Arguments.Count} arguments: {ArgumentsAsString()}";
                
            WixLogger.Info(methodInfo, message);
        }

        private void LogMessageLogLevel(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"LogLevel = '{LogLevel}'");
        }

        private void LogMessageUnknownLogLevel(string methodName, string logLevelArgument)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Unknown log level: '" + logLevelArgument + "'");
        }

        private void LogMessageLogPathFormatNotAllowed(string methodName, string pathArgument)
        {
            WixLogger.Info(GetClassMethodInfo(methodName),
                "Log path is not allowed to start with '/'. Log path = '" + pathArgument + "'");
        }
                
        private void LogMessageLogPath(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"LogPath = '{LogPath}'");
        }

        /// <summary>
        /// Invoke OneOrMoreInvalidArguments error.
        /// </summary>
        private void InvokeOneOrMoreInvalidArgumentsErrorEvent(string methodName)
        {
            var methodInfo = GetClassMethodInfo(methodName);

            // Reports through the error manager and returns, so the command goes on.
            ErrorManagerEvents.Error(this, DaltelixErrors.OneOrMoreInvalidArguments, methodInfo + ": One or more invalid arguments!");
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
