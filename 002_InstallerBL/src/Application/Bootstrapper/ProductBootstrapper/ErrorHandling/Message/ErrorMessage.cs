/*
 * Holds one error as shown to the user: the low-level engine event that caused it, the high-level
 * error that classifies it, the launch action, user-facing text and earlier errors nested inside
 * it. Most properties fall back to neutral values when no HighLevelError is set. Assigning
 * UserSelectedOption turns the user's choice into a Result. IsActionToBeCanceled lets the
 * high-level error decide on cancellation, filling in a default answer in admin mode. Text
 * builders produce a title, a body that recurses into inner errors, and a log line written from
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message
{
    public class ErrorMessage
    {
        const string Separator = ".";
        EOptions _userSelectedOption;
        
        public ErrorMessage(LowLevelError? lowLevelError, HighLevelError? highLevelError, LaunchAction commandAction)
        {
            LowLevelError = lowLevelError;
            HighLevelError = highLevelError;
            CommandAction = commandAction;
            
            // Logging runs last so the properties are already set; the name passed in is the
            // constructor's reflected name.
            LogMessageErrorMessageConstructorCalled(MethodBase.GetCurrentMethod()?.Name, lowLevelError, highLevelError, commandAction);
        }

        public LowLevelError? LowLevelError { get; set; }

        /// <summary>
        /// Set either directly or through UserSelectedOption; ErrorManager treats any value other
        /// than Ok as the user's answer.
        /// </summary>
        public Result Result { get; set; }

        public EErrorLevel ErrorLevel => FindErrorLevel();
        
        public HighLevelError? HighLevelError { get; set; }
        public LaunchAction CommandAction { get; set; }
        public string? Message { get; set; }
        public string? Reason { get; set; }
        public string? Advice { get; set; }
        /// <summary>
        /// Stays null until AddPreviousErrorsAsInnerErrors adds at least one error.
        /// </summary>
        public List<ErrorMessage>? InnerError { get; set; }

        public EOptions UserSelectedOption
        {
            get => _userSelectedOption;
            // Assigning an option also updates Result; options with no mapping in FindResult leave
            // Result as it was.
            set
            {
                _userSelectedOption = value;
                FindResult();
            }
        }

        public EOptions PossibleOptions
        {
            get
            {
                // Without a high-level error, no options are offered.
                var options = EOptions.NoOption;
                if (HighLevelError != null)
                {
                    options = HighLevelError.Options;
                }
                return options;
            }
        }
        
        public EOptions DefaultOption
        {
            get
            {
                var options = EOptions.NoOption;
                if (HighLevelError != null)
                {
                    options = HighLevelError.DefaultOption;
                }
                return options;
            }
        }
        
        public EHighLevelError HighLevelErrorCode
        {
            get
            {
                // NotInitializedErrorCode is returned when no high-level error is attached.
                var highLevelErrorCode = EHighLevelError.NotInitializedErrorCode;
                
                if (HighLevelError != null)
                {
                     highLevelErrorCode = HighLevelError.ErrorCode;
                }

                return highLevelErrorCode;
            }
        }

        public string BuildTitleString()
        {
            var titleString = string.Empty;
            if (HighLevelError != null)
            {
                titleString = HighLevelError.FindMessageString();
            }

            return titleString;
        }
        
        public string BuildBodyTextString()
        {
            var bodyStringBuilder = new StringBuilder();
            // A high-level error supplies the whole body, and inner errors are then left out.
            if (HighLevelError != null)
            {
                var finalErrorString = HighLevelError.FindHighLevelErrorMessageString();
                bodyStringBuilder.Append(finalErrorString);
            }
            else
            {
                if (InnerError != null)
                {
                    // Each inner error contributes its Message, a blank line and its own body
                    // text, so nested errors are rendered depth-first.
                    foreach (var error in InnerError)
                    {
                        bodyStringBuilder.Append(error.Message + Environment.NewLine + Environment.NewLine +
                                                 error.BuildBodyTextString() + Environment.NewLine);
                    }
                }
                
                // The message's own ToString and a dashed separator close the body, after any
                // inner errors.
                bodyStringBuilder.Append($"{Environment.NewLine}{Environment.NewLine}{this}{Environment.NewLine}--------------------------------{Environment.NewLine}{Environment.NewLine}");
             }
            
            return bodyStringBuilder.ToString();
        }
        
        /// <summary>
        /// Example: for previousErrors [A, this, A], only A is added, and only once; comparison is
        /// by reference because ErrorMessage does not override Equals. The list passed in must not
        /// be null.
        /// </summary>
        public void AddPreviousErrorsAsInnerErrors(List<ErrorMessage> previousErrors)
        {
            foreach (var errorMessage in previousErrors)
            {
                if (this != errorMessage && !IsInnerErrorListContainingErrorMessage(errorMessage))
                {
                    if(InnerError == null)
                        InnerError = new List<ErrorMessage>();
                    
                    InnerError.Add(errorMessage);
                }
            }
        }

        /// <summary>
        /// Unwanted Error Events shall NOT be presented
        /// </summary>
        public bool IsEventToPresent()
        {
            var eventArgs = FindOriginalEventArgs();
            
            // Anything except a NoHighLevelError is shown, including a missing HighLevelError; a
            // NoHighLevelError is shown only when the engine event is an ErrorEventArgs.
            var isEventToPresent = !(HighLevelError is NoHighLevelError) || eventArgs is ErrorEventArgs;
            
            return isEventToPresent;
        }
       
        public bool IsActionToBeCanceled(Result userResponse, bool isAdminMode)
        {
            var isToBeCanceled = false;
            
            // Without a high-level error the answer is never to cancel, whatever the response.
            if (HighLevelError != null)
            {
                // In admin mode an absent answer (None) is replaced by the error's default option;
                // for example, a DefaultOption of Retry turns None into Result.Retry before the
                // check.
                if (userResponse == Result.None && isAdminMode)
                {
                    userResponse = FindDefaultUserResponse();
                }
                
                isToBeCanceled = HighLevelError.IsActionToBeCanceled(userResponse);
            }

            return isToBeCanceled;
        }

        /// <summary>
        /// Only called after HighLevelError has been checked for null; options without a case, such
        /// as NoOption, fall back to Cancel.
        /// </summary>
        private Result FindDefaultUserResponse()
        {
            Result finalResult = Result.Cancel;
            switch (HighLevelError.DefaultOption)
            {
                case EOptions.Cancel:
                    finalResult = Result.Cancel;
                    break;
                
                case EOptions.No:
                    finalResult = Result.No;
                    break;

                case EOptions.Yes:
                    finalResult = Result.Yes;
                    break;
                
                case EOptions.Retry:
                    finalResult = Result.Retry;
                    break;

                case EOptions.OK:
                    finalResult = Result.Ok;
                    break;
            }

            return finalResult;
        }

        /// <summary>
        /// Returns null when there is no low-level error or it carries no event args.
        /// </summary>
        public EventArgs? FindOriginalEventArgs()
        {
            EventArgs? eventArgs = null;
            if (LowLevelError?.EventArgs is { } eventArgsFound)
            {
                eventArgs = eventArgsFound;
            }

            return eventArgs;
        }
        
        public string FindHighLevelErrorMessageString()
        {
            var messageString = string.Empty;
            if (HighLevelError != null)
            {
                messageString = HighLevelError.FindHighLevelErrorMessageString();
            }

            return messageString;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            
            sb.Append($"[ErrorMessage: Result={Result} {Environment.NewLine} ");
            
            if (HighLevelError != null)
            {
                sb.Append($"Detected High level error = {HighLevelError.GetType()} {Environment.NewLine} ");
            }
            
            sb.Append($"Type={LowLevelError}]");
            
            // Inner errors are appended with a running index and their own ToString, so nested
            // errors print recursively.
            if (InnerError != null)
            {
                var index = 0;
                foreach (var errorMessage in InnerError)
                {
                    sb.Append($"{Environment.NewLine} {index++} InnerError = {errorMessage}");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Error is the level assumed when no high-level error is attached.
        /// </summary>
        private EErrorLevel FindErrorLevel()
        {
            var errorLevel = EErrorLevel.Error;
            if (HighLevelError != null)
            {
                errorLevel = HighLevelError.ErrorLevel;
            }

            return errorLevel;
        }
        
        /// <summary>
        /// Returns false for a null candidate or an absent list; otherwise it uses List.Contains,
        /// which compares by reference here.
        /// </summary>
        private bool IsInnerErrorListContainingErrorMessage(ErrorMessage? errorMessageToCheck)
        {
            var found = false;

            if (InnerError != null && errorMessageToCheck != null)
            {
                found = InnerError.Contains(errorMessageToCheck);
            }

            return found;
        }

        private void FindResult()
        {
            // Only the five options below have a Result counterpart; any other option leaves
            // Result unchanged.
            switch (_userSelectedOption)
            {
                case EOptions.OK:
                    Result = Result.Ok;
                    break;
                
                case EOptions.Retry:
                    Result = Result.Retry;
                    break;
                
                case EOptions.Cancel:
                    Result = Result.Cancel;
                    break;
                
                case EOptions.No:
                    Result = Result.No;
                    break;
                
                case EOptions.Yes:
                    Result = Result.Yes;
                    break;
            }
        }
        
        /// <summary>
        /// Keeps only the text after the last dot of the full type name, so
        /// 'X.Y.MsiErrorCodeErrors' becomes 'MsiErrorCodeErrors'. With no dot, LastIndexOf gives
        /// -1, so Substring(0) keeps the whole name. A null error gives '[null]'.
        /// </summary>
        private string FindErrorCodeTypeString(LowLevelError? lowLevelError)
        {
            var errorCodeTypeString = "[null]";
            
            if (lowLevelError != null)
            {
                errorCodeTypeString = $"{lowLevelError.GetType()}";
                
                if (errorCodeTypeString.LastIndexOf(Separator, StringComparison.InvariantCulture) + 1 <
                    errorCodeTypeString.Length)
                {
                    errorCodeTypeString = errorCodeTypeString.Substring(errorCodeTypeString.LastIndexOf(Separator, StringComparison.InvariantCulture) + 1);
                }
            }

            return errorCodeTypeString;
        }

        private void LogMessageErrorMessageConstructorCalled(string? methodName, LowLevelError? lowLevelError, HighLevelError? highLevelError, LaunchAction commandAction)
        {
            // A log line is written only when both errors are present, the low-level error is a
            // ResultLowLevelError and its ErrorCode is non-zero.
            if (lowLevelError != null && highLevelError != null)
            {
                if (lowLevelError is ResultLowLevelError errorBase)
                {
                    if (errorBase.ErrorCode != 0)
                    {
                        var classMethodInfo = GetClassMethodInfo(methodName);

                        var messageText = BuildLogString(lowLevelError, highLevelError, commandAction, errorBase);
                        WixLogger.Print(classMethodInfo, messageText);
                    }
                }
            }
        }

        /// <summary>
        /// The line combines the short low-level type name, its error code, the short high-level
        /// type name and the launch action.
        /// </summary>
        private string BuildLogString(LowLevelError lowLevelError, HighLevelError highLevelError, LaunchAction commandAction, ResultLowLevelError errorBase)
        {
            var targetErrorTypeString = BuildTargetErrorTypeString(highLevelError);
            var errorCodeTypeString = FindErrorCodeTypeString(lowLevelError);
            return $"ErrorMessage: type: {errorCodeTypeString} errorCode: {errorBase.ErrorCode} targetError: {targetErrorTypeString} action: {commandAction}";
        }

        /// <summary>
        /// Applies the same last-dot trimming as FindErrorCodeTypeString, this time to the
        /// high-level error type.
        /// </summary>
        private string BuildTargetErrorTypeString(HighLevelError? highLevelError)
        {
            var targetErrorTypeString = "[null]";
            
            if (highLevelError != null)
            {
                targetErrorTypeString = $"{highLevelError.GetType()}";
                
                if (targetErrorTypeString.LastIndexOf(Separator, StringComparison.InvariantCulture) + 1 <
                    targetErrorTypeString.Length)
                {
                    targetErrorTypeString = targetErrorTypeString.Substring(targetErrorTypeString.LastIndexOf(Separator, StringComparison.InvariantCulture) + 1);
                }
            }

            return targetErrorTypeString;
        }
        /// <summary>
        /// GetCurrentMethod here resolves to this static method, so the declaring type passed on is
        /// ErrorMessage.
        /// </summary>
        private static string GetClassMethodInfo(string? methodName) => ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
    }
}
