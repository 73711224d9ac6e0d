/*
 * Declares a command-line interpreter contract: building a list of commands to execute,
 * validating, running them with an admin-mode flag, and querying that list by command type. The
 * out flag of ExecuteCommands tells the caller whether the main launch action was executed.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Interfaces.Bootstrapper
{
    public interface ICommandLineInterpreter
    {
        int CommandsToExecuteCount { get; }

        bool AllCommandsCompleted { get; }

        void Initialize();

        void Validate();

        string GetFirstProductUniqueId();

        void BuildCommandsToExecute();

        void ExecuteCommands(bool isAdminMode, out bool mainLaunchActionExecuted);

        /// <summary>
        /// Both lookups select by command type, with T constrained to CommandBase.
        /// </summary>
        List<T> GetCommandToExecuteOfType<T>()
            where T : CommandBase;

        T GetFirstCommandToExecuteOfType<T>()
            where T : CommandBase;

        void SetCommandAction(LaunchAction action);

        void AddAddCommandCompletedEventToCommands(EventHandler commandCompleted);

        void InitializeOutput();

        void CheckUnknownCommandsAndWrongArguments();
    }
}
