/*
 * Turns the bootstrapper's command-line arguments into a queue of command objects and runs them.
 * Initialize registers prototype commands once, then reads every argument. A prefixed argument is
 * matched against the prototypes; a match is cloned with CreateCommand, given its minimum
 * arguments and queued. Plain arguments attach to the most recent command until its maximum is
 * reached. A prefixed argument the interpreter does not handle switches to a NullObjectCommand
 * that soaks up the plain arguments after it without being queued. Validate and
 * CheckUnknownCommandsAndWrongArguments report problems through IErrorManagerEvents, and
 * ExecuteCommands runs the queue in order.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.WixBurnCommands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter
{
    public class CommandLineInterpreter : ICommandLineInterpreter
    {
        /// <summary>
        /// The constructor reads no arguments; that happens in Initialize.
        /// productSetupInformationArrival is stored here and only handed to the ProductSetupCommand
        /// prototype when Initialize runs.
        /// </summary>
        public CommandLineInterpreter(IErrorManagerEvents errorManagerEvents, IInstallEngineWrapper installEngineWrapper, ICommandLine commandLine
            , IApplicationInterface applicationInterface, Func<string, bool> productSetupInformationArrival)
        {
            ErrorManagerEvents = errorManagerEvents;
            InstallEngineWrapper = installEngineWrapper;
            _commandLine = commandLine;
            _applicationInterface = applicationInterface;
            ProductSetupInformationArrival = productSetupInformationArrival;
            UnknownCommands = new List<string>();
            WrongArguments = new List<string>();
            LogInstantiation(MethodBase.GetCurrentMethod()?.Name);
        }

        /// <summary>
        /// Filled while parsing; BuildCommandsToExecute replaces both lists, so they reflect only
        /// the latest parsing pass.
        /// </summary>
        private List<string> UnknownCommands { get; set; }
        private List<string> WrongArguments { get; set; }
        private readonly ICommandLine _commandLine;
        private readonly IApplicationInterface _applicationInterface;
        private IInstallEngineWrapper InstallEngineWrapper { get; }
        private IErrorManagerEvents ErrorManagerEvents { get; }
        private Func<string, bool> ProductSetupInformationArrival { get; set; }

        #region ICommandLineInterpreter
        /// <summary>
        /// Zero before Initialize has created the queue, otherwise the number of queued commands.
        /// NullObjectCommand placeholders are never queued, so they are not counted.
        /// </summary>
        public int CommandsToExecuteCount
        {
            get
            {
                var result = 0;
                if (_commandsToExecute != null)
                {
                    result = _commandsToExecute.Count;
                }
                return result;
            }
        }
        /// <summary>
        /// Stops at the first queued command whose CommandCompleted is false; an empty queue counts
        /// as completed.
        /// </summary>
        public bool AllCommandsCompleted
        {
            get
            {
                var result = true;
                foreach (var command in _commandsToExecute)
                {
                    if (!command.CommandCompleted)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Registers the prototypes with no console output object, then consumes the whole command
        /// line, so afterwards EndOfArguments is true. On a second call the prototypes and the
        /// queue are kept, and only arguments not yet read are parsed.
        /// </summary>
        public void Initialize()
        {
            Initialize(null, ProductSetupInformationArrival);

            BuildCommandsToExecute();

            LogInitialization(MethodBase.GetCurrentMethod()?.Name);
        }
        /// <summary>
        /// Stamps the engine's current LaunchAction on every queued command before asking each
        /// IsValid, so each command is validated with the action already set. The first invalid
        /// command raises the error event and ends the check.
        /// </summary>
        public void Validate()
        {
            SetCommandAction(InstallEngineWrapper.CommandAction);

            if (!AreAllCommandsValid())
            {
                InvokeOneOrMoreInvalidArgumentsErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }
        /// <summary>
        /// Looks only at AddCommand and RemoveCommand entries and skips those with no products. It
        /// returns the UniqueId of the first product of the first one that has any, otherwise an
        /// empty string. E.g. a queue of Remove with no products then Add with P1 and P2 gives the
        /// id of P1.
        /// </summary>
        public string GetFirstProductUniqueId()
        {
            var result = string.Empty;
            if(_commandsToExecute != null)
            {
                foreach(var command in _commandsToExecute)
                {
                    if(command is AddCommand || command is RemoveCommand)
                    {
                        if(command.Products != null && command.Products.Count > 0)
                        {
                            result = command.Products[0].UniqueId;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Arguments are pulled one at a time, and HandleArgument may pull more itself to fill
        /// minimum counts. That is why the loop re-checks EndOfArguments before each argument
        /// instead of walking a fixed list.
        /// </summary>
        public void BuildCommandsToExecute()
        {
            UnknownCommands = new List<string>();
            WrongArguments = new List<string>();
            while (!_commandLine.EndOfArguments)
            {
                var argument = _commandLine.GetNext();
                HandleArgument(argument);
            }
        }

        /// <summary>
        /// Iterates a copy of the queue, so a command that changes the queue while executing does
        /// not disturb this loop. Outside admin mode only commands with RunInGuiMode run. The out
        /// flag is true if any command that actually ran has MainLaunchAction set; skipped commands
        /// don't count.
        /// </summary>
        public void ExecuteCommands(bool isAdminMode, out bool mainLaunchActionExecuted)
        {
            mainLaunchActionExecuted = false;
            foreach (var command in GetCommandsToExecute())
            {
                if (command != null)
                {
                    if (isAdminMode || command.RunInGuiMode)
                    {
                        command.Execute();
                        if (command.MainLaunchAction)
                        {
                            mainLaunchActionExecuted = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns matches in queue order. The list is empty if there are none or if Initialize has
        /// not run.
        /// </summary>
        public List<T> GetCommandToExecuteOfType<T>() where T : CommandBase
        {
            var result = new List<T>();
            if (_commandsToExecute != null)
            {
                foreach (var command in _commandsToExecute)
                {
                    if (command is T commandOfGenericType)
                    {
                        result.Add(commandOfGenericType);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the first queued command of type T, or null. Because the type test also matches
        /// subclasses, T may be a base type.
        /// </summary>
        public T GetFirstCommandToExecuteOfType<T>() where T : CommandBase
        {
            T result = null;
            if (_commandsToExecute != null)
            {
                foreach (var command in _commandsToExecute)
                {
                    if (command is T commandOfGenericType)
                    {
                        result = commandOfGenericType;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Also used by Validate. It changes only queued commands, not the prototypes or the
        /// placeholder.
        /// </summary>
        public void SetCommandAction(LaunchAction action)
        {
            if (_commandsToExecute != null)
            {
                foreach (var command in _commandsToExecute)
                {
                    command.LaunchAction = action;
                }
            }
        }
        /// <summary>
        /// Subscribes the handler on every command queued at the time of the call. Calling this
        /// twice subscribes twice, so the handler then runs twice per completion.
        /// </summary>
        public void AddAddCommandCompletedEventToCommands(EventHandler commandCompleted)
        {
            if (_commandsToExecute != null)
            {
                foreach (var command in _commandsToExecute)
                {
                    command.CommandCompletedEventHandler += commandCompleted;
                }
            }
        }
        /// <summary>
        /// Only the first queued command's InitializeOutput is called; nothing happens on an empty
        /// queue.
        /// </summary>
        public void InitializeOutput()
        {
            if (_commandsToExecute != null && _commandsToExecute.Count > 0)
            {
                _commandsToExecute[0].InitializeOutput();
            }
        }
        /// <summary>
        /// Logs both kinds of problem first, then raises a single OneOrMoreInvalidArguments error
        /// that covers unknown commands and bad arguments together.
        /// </summary>
        public void CheckUnknownCommandsAndWrongArguments()
        {
            var isError = false;

            if (UnknownCommands != null && UnknownCommands.Count > 0)
            {
                LogUnknownCommands(MethodBase.GetCurrentMethod()?.Name);
                isError = true;
            }
            if (WrongArguments != null && WrongArguments.Count > 0)
            {
                LogWrongArguments(MethodBase.GetCurrentMethod()?.Name);
                isError = true;
            }
            if (isError)
            {
                InvokeOneOrMoreInvalidArgumentsErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }
        #endregion ICommandLineInterpreter

        /// <summary>
        /// Takes applicationInterface before installEngineWrapper, the reverse of the constructor,
        /// and passes them on in the constructor's order. The command line itself is obtained from
        /// the engine wrapper.
        /// </summary>
        public static CommandLineInterpreter CreateCommandLineInterpreter(IErrorManagerEvents errorManagerEvents, IApplicationInterface applicationInterface
            , IInstallEngineWrapper installEngineWrapper, Func<string, bool> productSetupInformationArrival)
        {
            return new CommandLineInterpreter(errorManagerEvents, installEngineWrapper, CreateCommandLine(installEngineWrapper), applicationInterface,
                productSetupInformationArrival);
        }
        private static ICommandLine CreateCommandLine(IInstallEngineWrapper installEngineWrapper)
        {
            return installEngineWrapper.GetCommandLine();
        }
        /// <summary>
        /// The null check under the lock makes registration run once per instance. The three lists
        /// and _lastCommandToExecute are reset only on that first run.
        /// </summary>
        private void Initialize(CommandLineConsoleOutput commandLineConsoleOutput, Func<string, bool> productSetupInformationArrival)
        {
            lock (this)
            {
                if (_knownCommands == null)
                {
                    _knownCommands = new List<CommandBase>();
                    _knownWixBurnCommands = new List<CommandBase>();
                    _commandsToExecute = new List<CommandBase>();
                    _lastCommandToExecute = null;

                    // Order matters: HandleArgument takes the first prototype whose CanHandle
                    // accepts the argument.
                    AddToKnownCommand(new StartupPathCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownCommand(new LogLevelCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownCommand(new AddCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownCommand(new ProductSetupCommand(ErrorManagerEvents, commandLineConsoleOutput, productSetupInformationArrival));
                    AddToKnownCommand(new RemoveCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownCommand(new DebugCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownCommand(new SpawnCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownCommand(new PbCleanupCommand(ErrorManagerEvents, commandLineConsoleOutput));

                    // These are never queued or executed. CanCommandBeHandledByWixBurn uses them
                    // only to keep their names out of UnknownCommands.
                    AddToKnownWixBurnCommand(new InstallCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownWixBurnCommand(new UninstallCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownWixBurnCommand(new ModifyCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownWixBurnCommand(new LayoutCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownWixBurnCommand(new QuietCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownWixBurnCommand(new HelpCommand(ErrorManagerEvents, commandLineConsoleOutput));
                    AddToKnownWixBurnCommand(new RepairCommand(ErrorManagerEvents, commandLineConsoleOutput));
                }
            }
        }
        private bool AreAllCommandsValid()
        {
            var result = true;
            if (_commandsToExecute != null)
            {
                foreach (var command in _commandsToExecute)
                {
                    if (!command.IsValid())
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }
        private void AddToKnownCommand(CommandBase command)
        {
            _knownCommands.Add(command);
        }
        private void AddToKnownWixBurnCommand(CommandBase command)
        {
            _knownWixBurnCommands.Add(command);
        }
        private void HandleArgument(string argument)
        {
            var isKnown = false;
            // A prefixed argument is matched against the interpreter's own prototypes first. A
            // match is queued and becomes the target for the plain arguments that follow.
            if (CommandLineHelper.IsStartingWithCommandPrefix(argument))
            {
                foreach (var command in _knownCommands)
                {
                    if (command.CanHandle(argument))
                    {
                        _lastCommandToExecute = BuildCommandToExecute(command);
                        isKnown = true;
                        break;
                    }
                }
                // Not one of the interpreter's own commands: it is reported as unknown unless a
                // Burn command recognises it. Either way an unqueued NullObjectCommand becomes the
                // target, so plain arguments that follow are absorbed and never attach to the
                // previous command.
                if (!isKnown)
                {
                    if (!CanCommandBeHandledByWixBurn(argument))
                    {
                        UnknownCommands.Add(argument);
                    }
                    _lastCommandToExecute = new NullObjectCommand(ErrorManagerEvents, null);
                    isKnown = true;
                }
            }
            // A plain argument is attached to the current target while that target has fewer than
            // MaximumNumberOfArguments. E.g. with a maximum of 1 and plain arguments a and b, a is
            // added and b becomes a WrongArguments message.
            if (!isKnown)
            {
                if (_lastCommandToExecute != null)
                {
                    if( (_lastCommandToExecute.Arguments.Count < _lastCommandToExecute.MaximumNumberOfArguments))
                    {
                        _lastCommandToExecute?.AddArgument(argument);
                    }
                    else
                    {
                        var message = string.Format("Argument '{0}' not applicable to command '{1}'", argument, _lastCommandToExecute?.GetType());
                        WrongArguments?.Add(message);
                    }
                }
                else
                {
                    // A plain argument before any command is recorded. A placeholder is then set
                    // so later plain arguments, up to its maximum of 100, are absorbed without
                    // further messages.
                    var message = "Ignoring argument '" + argument + "' to unknown command.";
                    WrongArguments?.Add(message);
                    _lastCommandToExecute = new NullObjectCommand(ErrorManagerEvents, null);
                }
            }
        }
        private bool CanCommandBeHandledByWixBurn(string command)
        {
            var result = false;
            foreach(var knownWixBurnCommand in _knownWixBurnCommands)
            {
                if(knownWixBurnCommand.CanHandle(command))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Clones the prototype so each occurrence on the command line gets its own instance and
        /// arguments. Minimum arguments are taken right away, before the caller continues parsing.
        /// </summary>
        private CommandBase BuildCommandToExecute(CommandBase command)
        {
            var result = command.CreateCommand();
            result.OnCommandLine = true;
            result.AppInterface = _applicationInterface;
            AddMinimumNumberOfArguments(result);
            _commandsToExecute?.Add(result);
            return result;
        }
        /// <summary>
        /// Takes the next arguments whatever they look like, so a prefixed token can be consumed as
        /// a required argument. When the command line runs out, an empty string is added and a
        /// message is recorded per missing argument. E.g. a minimum of 2 with one argument left
        /// adds that argument, then an empty string, and records one 'Not enough arguments'
        /// message.
        /// </summary>
        private void AddMinimumNumberOfArguments(CommandBase commandToExecute)
        {
            while (commandToExecute.MinimumNumberOfArguments > commandToExecute.Arguments.Count)
            {
                var argument = string.Empty;
                if (!_commandLine.EndOfArguments)
                {
                    argument = _commandLine.GetNext() ?? string.Empty;
                }
                else
                {
                    var message = string.Format("Not enough arguments to '{0}'", commandToExecute.GetType());
                    WrongArguments?.Add(message);
                }
                commandToExecute.AddArgument(argument);
            }
        }
        /// <summary>
        /// Returns a new list, empty before Initialize, so a caller can iterate it while the queue
        /// itself changes.
        /// </summary>
        private List<CommandBase> GetCommandsToExecute()
        {
            var result = new List<CommandBase>();
            if (_commandsToExecute != null)
            {
                result.AddRange(_commandsToExecute);
            }
            return result;
        }
        /// <summary>
        /// If the class and method text comes back null, the message starts with just ': '.
        /// </summary>
        private void InvokeOneOrMoreInvalidArgumentsErrorEvent(string methodName)
        {
            var classMethodInfo = GetClassMethodInfo(methodName) ?? string.Empty;
            ErrorManagerEvents.Error(this, DaltelixErrors.OneOrMoreInvalidArguments, classMethodInfo + ": One or more invalid arguments!");
        }
        /// <summary>
        /// Builds one line with each name quoted and followed by ', ', trailing separator included.
        /// E.g. x and y give 'x', 'y', .
        /// </summary>
        private void LogUnknownCommands(string methodName)
        {
            if (UnknownCommands != null)
            {
                var builder = new StringBuilder();
                foreach (var unknownCommand in UnknownCommands)
                {
                    builder.Append("'" + unknownCommand + "', ");
                }
                LogMessageFoundUnknownCommands(methodName, builder);
            }
        }
        /// <summary>
        /// Writes one log entry per recorded message, unlike LogUnknownCommands, which joins
        /// everything into one entry.
        /// </summary>
        private void LogWrongArguments(string methodName)
        {
            if(WrongArguments != null)
            {
                foreach(var wrongArgument in WrongArguments)
                {
                    LogMessageWrongArgument(methodName, wrongArgument);
                }
            }
        }
        private void LogMessageWrongArgument(string methodName, string wrongArgumentDescription)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);
            WixLogger.Info(classMethodInfo, wrongArgumentDescription);
        }
        private void LogMessageFoundUnknownCommands(string methodName, StringBuilder builder)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);
            var message = string.Format("Found unknown commands: {0}", builder);
            WixLogger.Info(classMethodInfo, message);
        }
        private void LogInstantiation(string methodName)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);
            WixLogger.Info(classMethodInfo, "CommandLineInterpreter instantiated.");
        }
        private void LogInitialization(string methodName)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);
            WixLogger.Info(classMethodInfo, "CommandLineInterpreter initialized.");
        }
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        #region LocalData
        /// <summary>
        /// Prototypes consulted by HandleArgument; they are never executed themselves.
        /// </summary>
        private List<CommandBase> _knownCommands;
        private List<CommandBase> _knownWixBurnCommands;
        /// <summary>
        /// Clones built from the command line, in the order they appeared. This is what the public
        /// members report on and execute.
        /// </summary>
        private List<CommandBase> _commandsToExecute;
        /// <summary>
        /// Target for the next plain arguments: the last queued command or a NullObjectCommand
        /// placeholder. It is null until the first prefixed or stray argument is seen.
        /// </summary>
        private CommandBase _lastCommandToExecute;
        #endregion LocalData
    }
}
