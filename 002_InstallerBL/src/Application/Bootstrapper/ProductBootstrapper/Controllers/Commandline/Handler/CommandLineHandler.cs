/*
 * Runs the parsed command-line commands and then the engine's launch action, publishing progress
 * through ExecutionStateChanged. Prepare hooks a completion callback into the interpreter's
 * commands, so the state moves to CustomCommandsExecuted once the interpreter reports all commands
 * done. Execute sets the state to Started, runs the commands and the action, then sets it to
 * Finished. Install and uninstall are carried out only when IsAdminMode is set. Both build their
 * product lists from the interpreter's add or remove commands before handing them to the
 * application interface. The error endpoint created here writes to the same console output that
 * Help uses.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Handler
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model;
    using InstallerBL.Application.Common.Helpers;
    using Commandline.Handler.Definitions;
    using Commandline.Handler.Messages;
    using Commandline.Interfaces;
    using Commandline.Interfaces.Events;
    using InstallerBL.Application.Interfaces;
    using InstallerBL.Application.Interfaces.Bootstrapper;
    using InstallerBL.Interfaces.Bootstrapper;
    using InstallerBL.Properties;
    using InstallerNetLib.Logging;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class CommandLineHandler : ICommandLineHandler
    {
        /// <summary>
        /// Shared with the error endpoint and used by Help; it may be null, and both uses tolerate
        /// that.
        /// </summary>
        private readonly CommandLineConsoleOutput _commandLineConsoleOutput;
        private readonly IInstallerEngineController _engineController;
        private readonly ICommandLineInterpreter _commandLineInterpreter;
        /// <summary>
        /// Backing field; assign through ExecutionState so that subscribers are notified.
        /// </summary>
        private CommandLineExecutionState _executionState;

        public CommandLineHandler(CommandLineConsoleOutput commandLineConsoleOutput, IInstallerEngineController engineController, IApplicationInterface applicationInterface, Func<string, bool> productSetupInformationArrival, ICommandLineInterpreter commandLineInterpreter)
        {
            _commandLineConsoleOutput = commandLineConsoleOutput;
            _engineController = engineController;
            AppInterface = applicationInterface;
            // One endpoint per handler; the controller subscribes it to engine errors after
            // constructing the handler.
            ErrorMessageEndPoint = new CommandLineErrorMessageEndpoint();
            _commandLineInterpreter = commandLineInterpreter;
            ErrorMessageEndPoint.ConsoleOutput = commandLineConsoleOutput;
        }

        private IApplicationInterface AppInterface { get; set; }

        public CommandLineErrorMessageEndpoint ErrorMessageEndPoint { get; set; }

        /// <summary>
        /// The setter raises ExecutionStateChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public CommandLineExecutionState ExecutionState
        {
            get
            {
                return _executionState;
            }
            set
            {
                _executionState = value;
                OnExecutionStateChanged();
            }
        }

        /// <summary>
        /// Set by the controller before Execute. It is passed to the interpreter when commands run
        /// and also gates Install and Uninstall in ExecuteAction.
        /// </summary>
        public bool IsAdminMode { get; set; }

        public event EventHandler<ExecutionStateChangedEventArgs> ExecutionStateChanged;

        private void OnExecutionStateChanged()
        {
            ExecutionStateChanged?.Invoke(this,
                new ExecutionStateChangedEventArgs
                {
                    State = _executionState
                });
        }

        public void Prepare()
        {
            WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "Prepare to execute.");
            // Without this registration, SingleCommandExecutionCompleted never runs and the state
            // never reaches CustomCommandsExecuted.
            _commandLineInterpreter.AddAddCommandCompletedEventToCommands(SingleCommandExecutionCompleted);
            WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "Prepare to execute finished.");
        }

        /// <summary>
        /// Returns an empty string when no interpreter was supplied.
        /// </summary>
        public string GetFirstProductUniqueId()
        {
            string productUniqueId = string.Empty;
            if (_commandLineInterpreter != null)
            {
                productUniqueId = _commandLineInterpreter.GetFirstProductUniqueId();
            }

            return productUniqueId;
        }


        /// <summary>
        /// Subscribers see Started first and Finished last. Any CustomCommandsExecuted change
        /// raised by command completions falls between them.
        /// </summary>
        public void Execute()
        {
            bool breakCommandAction = false;
            ExecutionState = CommandLineExecutionState.Started;
            WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Execute {0} commands to execute.", _commandLineInterpreter.CommandsToExecuteCount));
            _commandLineInterpreter.InitializeOutput();
            // The commands can set breakCommandAction to skip the launch action. The state still
            // becomes Finished.
            _commandLineInterpreter.ExecuteCommands(IsAdminMode, out breakCommandAction);
            WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Execute all {0} commands has been executed.", _commandLineInterpreter.CommandsToExecuteCount));
            
            if (breakCommandAction == false)
            {
                ExecuteAction();
            }
            else
            {
                WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "ExecuteAction skipped");
            }
            WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "Action has been executed. Ready to quit.");
            ExecutionState = CommandLineExecutionState.Finished;
        }

        /// <summary>
        /// Only Help is answered without the install engine. Every other action reports true,
        /// including actions that ExecuteAction ignores.
        /// </summary>
        public bool NeedsInstallEngine()
        {
            bool needsInstallEngine = true;
            LaunchAction action = _engineController.CommandAction;
            if (action == LaunchAction.Help)
            {
                needsInstallEngine = false;
            }

            return needsInstallEngine;
        }

        public void ExecuteAction()
        {
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Called. CommandAction = {0}", _engineController.CommandAction));
            // Actions not listed here do nothing. Install and Uninstall also do nothing when
            // IsAdminMode is false.
            switch (_engineController.CommandAction)
            {
                case LaunchAction.Install:
                    if (IsAdminMode)
                    {
                        Install();
                    } 
                    break;

                case LaunchAction.Uninstall:
                    if (IsAdminMode)
                    {
                        Uninstall();
                    } 
                    break;

                case LaunchAction.Layout:
                    Layout();
                    break;

                case LaunchAction.Help:
                    Help();
                    break;
            }
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, "finished.");
        }
        
        /// <summary>
        /// The lock makes the all-completed check and the state change atomic when several commands
        /// finish concurrently; sender is used only for the log line.
        /// </summary>
        private void SingleCommandExecutionCompleted(object sender, EventArgs args)
        {
            lock (this)
            {
                WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Event from {0}", sender.GetType()));
                if (_commandLineInterpreter != null)
                {
                    if (_commandLineInterpreter.AllCommandsCompleted)
                    {
                        ExecutionState = CommandLineExecutionState.CustomCommandsExecuted;
                    }
                }
            }
        }

        /// <summary>
        /// Example: remove commands R1 with products p1 and p2 and R2 with no products and
        /// arguments ["X"] give Uninstall([p1, p2]), where both products carry catalog IDs ["X"].
        /// With only R2, the parameterless Uninstall runs and "X" is not passed on.
        /// </summary>
        private void Uninstall()
        {
            var products = new List<ProductSerializer>();
            var catalogItemUniqueIds = new List<string>();
           
            var removeCommandsList = _commandLineInterpreter?.GetCommandToExecuteOfType<RemoveCommand>();
            if (removeCommandsList != null)
            {
                foreach (var removeCommand in removeCommandsList)
                {
                    if (removeCommand.Products.Count > 0)
                    {
                        products.AddRange(removeCommand.Products);
                    }

                    // A command without products contributes only its first argument, as a catalog
                    // item ID.
                    if (removeCommand.Products.Count == 0 && removeCommand.Arguments.Count > 0)
                    {
                        catalogItemUniqueIds.Add(removeCommand.Arguments[0]);
                    }
                }
            }

            foreach (var product in products)
            {
                // Every collected product receives the same complete array of IDs, not only the
                // IDs from its own command.
                product.CatalogItemUniqueIds = catalogItemUniqueIds.ToArray();
            }

            if (products.Count > 0)
            {
                WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Command Action: Uninstall {0} products. IsAdminMode = {1}", products.Count, IsAdminMode));
                AppInterface.Uninstall(products);
            }
            else
            {
                WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Command Action: Uninstall all products. IsAdminMode = {0}", IsAdminMode));
                AppInterface.Uninstall();
            }
        }

        /// <summary>
        /// Mirrors Uninstall for add commands: products get the shared catalog ID array, and
        /// without products the parameterless Install runs.
        /// </summary>
        private void Install()
        {
            var products = new List<ProductSerializer>();
            var catalogItemUniqueIds = new List<string>();

            var commandsList = _commandLineInterpreter.GetCommandToExecuteOfType<AddCommand>();
            if (commandsList != null)
            {
                foreach (var command in commandsList)
                {
                    if (command.Products.Count > 0)
                    {
                        products.AddRange(command.Products);
                    }

                    if (command.Products.Count == 0 && command.Arguments.Count > 0)
                    {
                        catalogItemUniqueIds.Add(command.Arguments[0]);
                    }
                }
            }

            foreach (var product in products)
            {
                product.CatalogItemUniqueIds = catalogItemUniqueIds.ToArray();
            }

            WixLogger.Print(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, string.Format("Command Action: Install {0} products.", products.Count));
            if (products.Count > 0)
            {
                AppInterface.Install(products);
            }
            else
            {
                AppInterface.Install();
            }
        }

        private void Layout()
        {
            AppInterface.Layout();
        }

        private void Help()
        {
            // Writes the help text from the resources to the console; nothing is written when no
            // console output was given.
            var notifyUser = Resources.Helpfile;
            _commandLineConsoleOutput?.WriteToConsoleFile(notifyUser, false);
        }
    }
}
