/*
 * Passes the path of a product setup given on the command line to a callback supplied by whoever
 * creates the command. Execute accepts the command under an Install, Modify or Unknown launch
 * action. It takes the first argument as ProductSetupFullPath, invokes the callback with it and
 * logs the result. A blank first argument is reported to the error manager as a missing argument.
 * The callback is carried over to every instance made by CreateCommand.
 */
using System;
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
    public class ProductSetupCommand : CommandBase
    {
        /// <summary>
        /// Receives the setup path; its boolean result is only logged here.
        /// </summary>
        private Func<string, bool> _productSetupInformationArrival;

        public ProductSetupCommand(IErrorManagerEvents errorManagerEvents, CommandLineConsoleOutput commandLineConsoleOutput, 
            Func<string, bool> productSetupInformationArrival)
            : base(errorManagerEvents, commandLineConsoleOutput, true)
        {
            _productSetupInformationArrival = productSetupInformationArrival;
            AddCommand();
        }

        public string ProductSetupFullPath { get; set; }

        private void AddCommand()
        {
            AddCommandName(InstallerConstants.ProductSetupCommand);
        }

        public override CommandBase CreateCommand()
        {
            ProductSetupCommand command = new ProductSetupCommand(ErrorManagerEvents, _commandLineConsoleOutput, _productSetupInformationArrival);
            return command;
        }

        public override void Execute()
        {
            try
            {
                WixLogger.Debug(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Called");
                CommandCompleted = false;

                // Unknown is accepted as well as Install and Modify. Any other action only gets a
                // console message, and the callback is not invoked.
                if (LaunchAction != LaunchAction.Install && LaunchAction != LaunchAction.Modify && LaunchAction != LaunchAction.Unknown)
                {
                    _commandLineConsoleOutput?.WriteToConsoleFile(GetType().Name+" can only be used together with the install or modify command.", true);
                }
                else
                {
                    string info = $"{GetType().Name} got {Arguments.Count} arguments: {ArgumentsAsString()}";
                    WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), info);

                    // With no arguments at all, nothing is handled and no error is raised. Only a
                    // first argument that is present but blank raises GotNoArguments.
                    if (Arguments.Count >= 1)
                    {
                        // Any further arguments are ignored.
                        ProductSetupFullPath = Arguments[0];

                        if (!String.IsNullOrWhiteSpace(ProductSetupFullPath))
                        {
                            WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), "Handling argument '" + ProductSetupFullPath + "'");

                            if (_productSetupInformationArrival == null)
                            {
                                WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"_productSetupInformationArrival = null");
                            }

                            // The result is null only when no callback was supplied, which the
                            // else branch logs.
                            bool? result = _productSetupInformationArrival?.Invoke(ProductSetupFullPath);
                            if (result.HasValue)
                            {
                                WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"got ProductSetup result: '{result}'");
                            }
                            else
                            {
                                WixLogger.Info(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"product setup object = null");
                            }
                        }
                        else
                        {
                            InvokeGotNoArguments(MethodBase.GetCurrentMethod()?.Name);
                        }
                    }
                }

                // This sits inside the try, so an exception from the callback or from logging
                // leaves CommandCompleted false.
                CommandCompleted = true;
            }
            catch (Exception exception)
            {
                WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), exception);
            }
        }

        /// <summary>
        /// Invoke GotNoArguments error.
        /// </summary>
        private void InvokeGotNoArguments(string methodName)
        {
            var methodInfo = GetClassMethodInfo(methodName);

            // The error is reported and Execute still completes normally.
            ErrorManagerEvents.Error(this, DaltelixErrors.GotNoArguments, methodInfo + ": Got no argument.");
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
