/*
 * Command registered under InstallerConstants.SpawnCommand that carries its arguments, read back
 * through ProcessId, and only logs them when executed. It overrides neither argument count, so it
 * keeps the base class's limits.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using System.Reflection;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands
{
    public class SpawnCommand : CommandBase
    {
        public SpawnCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput)
            : base(errorManagerEvents, commandLineConsoleOutput, false)
        {
            AddCommandName(InstallerConstants.SpawnCommand);
        }

        /// <summary>
        /// Read from the argument, so it is known without Execute. A non-numeric or out of range
        /// id gives 0. For example, "abc" gives 0 and "1234" gives 1234. With no argument it is 0.
        /// </summary>
        public int ProcessId => Arguments.Count >= 1 && int.TryParse(Arguments[0], out var id) ? id : 0;

        #region ICommand
        /// <summary>
        /// Returns a new instance per occurrence, so arguments from one occurrence don't end up in
        /// another.
        /// </summary>
        public override CommandBase CreateCommand()
        {
            return new SpawnCommand(ErrorManagerEvents, _commandLineConsoleOutput);
        }
        /// <summary>
        /// CommandCompleted stays false while the arguments are logged and becomes true only
        /// afterwards.
        /// </summary>
        public override void Execute()
        {
            CommandCompleted = false;
            LogMessageArguments(MethodBase.GetCurrentMethod()?.Name);

            CommandCompleted = true;
        }
        #endregion ICommand

        #region Logging
        private void LogMessageArguments(string methodName)
        {
            var classMethodInfo = GetClassMethodInfo(methodName);
            // E.g. two arguments log 'SpawnCommand got 2 arguments: ' followed by the base class's
            // rendering of them.
            var message = string.Format("{0} got {1} arguments: {2}", GetType().Name, Arguments.Count, ArgumentsAsString());
            WixLogger.Info(classMethodInfo, message);
        }
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
        #endregion Logging
    }
}
