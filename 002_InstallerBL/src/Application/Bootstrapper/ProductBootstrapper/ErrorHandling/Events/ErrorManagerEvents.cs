/*
 * Turns error and exception reports into DaltelixErrorEventArgs and raises them through the single
 * DravovanEvent. The Error overloads return whatever Result a handler stored on the args, so the
 * subscriber decides how the caller proceeds. The Exception overloads raise the same event but
 * discard that Result. DaltelixErrorEventArgs carries the error kind, verbosity, texts and an
 * optional exception, and Result is its only settable property.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Adapter;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events
{
    public class ErrorManagerEvents : IErrorManagerEvents
    {
        public ErrorManagerEvents(ErrorMessageAdapter errorMessageAdapter)
        {
            ErrorMessageAdapter = errorMessageAdapter;
        }

        private ErrorMessageAdapter ErrorMessageAdapter { get; }

        /// <summary>
        /// Every overload raises this synchronously on the caller's thread. With several handlers,
        /// each sees the same args object in subscription order, so the last handler to set Result
        /// decides what an Error overload returns.
        /// </summary>
        public event EventHandler<DaltelixErrorEventArgs> DravovanEvent;

        public Result Error(string source, string msg)
        {
            // The overloads without a sender report DaltelixErrors.Unknown and pass this manager
            // as the sender.
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(DaltelixErrors.Unknown, Verbosity.Error, source, msg);
            DravovanEvent?.Invoke(this, eventArgs);

            // With no subscriber the ?. skips the call, so the caller gets the default value of
            // the Result enum rather than a handler's decision.
            return eventArgs.Result;
        }

        public Result Error(string msg)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(DaltelixErrors.Unknown, Verbosity.Error, msg);
            DravovanEvent?.Invoke(this, eventArgs);

            return eventArgs.Result;
        }

        /// <summary>
        /// The sender is passed through unchanged, so handlers see the component that reported the
        /// error rather than this manager.
        /// </summary>
        public Result Error(object sender, DaltelixErrors daltelixError, string source, string msg)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(daltelixError, Verbosity.Error, source, msg);
            DravovanEvent?.Invoke(sender, eventArgs);

            return eventArgs.Result;
        }

        public Result Error(object sender, DaltelixErrors daltelixError, string source, string action, string msg)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(daltelixError, Verbosity.Error, source, action, msg);
            DravovanEvent?.Invoke(sender, eventArgs);

            return eventArgs.Result;
        }

        public Result Error(object sender, DaltelixErrors daltelixError, string msg)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(daltelixError, Verbosity.Error, msg);
            DravovanEvent?.Invoke(sender, eventArgs);

            return eventArgs.Result;
        }

        /// <summary>
        /// Unlike the Error overloads, these return nothing, so any Result a handler sets is
        /// discarded.
        /// </summary>
        public void Exception(object sender, DaltelixErrors daltelixError, string msg)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(daltelixError, Verbosity.Exception, msg);
            DravovanEvent?.Invoke(sender, eventArgs);
        }

        public void Exception(object sender, DaltelixErrors daltelixError, string source, string msg)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(daltelixError, Verbosity.Exception, source, msg);
            DravovanEvent?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// Msg and Action stay string.Empty here, so handlers must take their text from Source and
        /// the Exception object.
        /// </summary>
        public void Exception(object sender, DaltelixErrors daltelixError, string source, Exception exception)
        {
            DaltelixErrorEventArgs eventArgs = new DaltelixErrorEventArgs(daltelixError, Verbosity.Error, source, exception);
            DravovanEvent?.Invoke(sender, eventArgs);
        }
    }

    /// <summary>
    /// Carries one report to DravovanEvent handlers. Every property except Result is fixed at
    /// construction, and Result is how a handler answers the raising Error overload.
    /// </summary>
    public class DaltelixErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Texts that are not supplied default to string.Empty rather than null, and Exception
        /// stays null unless the exception constructor is used.
        /// </summary>
        public DaltelixErrorEventArgs(DaltelixErrors daltelixError, Verbosity verbosity)
        {
            DaltelixError = daltelixError;
            Verbosity = verbosity;
            Source = string.Empty;
            Action = string.Empty;
            Msg = string.Empty;
            Exception = null;
        }

        public DaltelixErrorEventArgs(DaltelixErrors daltelixError, Verbosity verbosity, string msg)
        {
            DaltelixError = daltelixError;
            Verbosity = verbosity;
            Source = string.Empty;
            Action = string.Empty;
            Msg = msg;
            Exception = null;
        }

        public DaltelixErrorEventArgs(DaltelixErrors daltelixError, Verbosity verbosity, string source, string msg)
        {
            DaltelixError = daltelixError;
            Verbosity = verbosity;
            Source = source;
            Action = string.Empty;
            Msg = msg;
            Exception = null;
        }

        public DaltelixErrorEventArgs(DaltelixErrors daltelixError, Verbosity verbosity, string source, string action, string msg)
        {
            DaltelixError = daltelixError;
            Verbosity = verbosity;
            Source = source;
            Action = action;
            Msg = msg;
            Exception = null;
        }

        public DaltelixErrorEventArgs(DaltelixErrors daltelixError, Verbosity verbosity, string source, Exception exception)
        {
            DaltelixError = daltelixError;
            Verbosity = verbosity;
            Source = source;
            Action = string.Empty;
            Msg = string.Empty;
            Exception = exception;
        }

        public DaltelixErrors DaltelixError { get; }
        public string Source { get; }
        public string Action { get; }
        public string Msg { get; }
        public Exception Exception { get; }
        public Verbosity Verbosity { get; }
        /// <summary>
        /// Left unset at construction; a handler sets it to tell the raising Error overload how to
        /// continue.
        /// </summary>
        public Result Result { get; set; }

        /// <summary>
        /// A null Exception is formatted as nothing after "Exception:", and an unset Result prints
        /// the enum's default name.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // The error is written both as its number and as its name, for example "DaltelixError: 0:
            // Unknown" if Unknown has the value 0.
            stringBuilder.Append(string.Format("DaltelixError: {0}: {1} Source: {2} Action: {3} Msg: {4} Result: {5} Exception:{6}", (int)DaltelixError, DaltelixError, Source, Action, Msg, Result, Exception));

            return stringBuilder.ToString();
        }
    }
}
