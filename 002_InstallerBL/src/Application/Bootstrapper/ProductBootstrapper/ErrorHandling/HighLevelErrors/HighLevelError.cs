/*
 * Defines the shared state and behaviour of every high-level installer error. It holds the error
 * level, the offered and default options, the hidden and cancel flags, the detail text and the
 * error code. Subclasses supply Message, Reason and Advice and override IsActionToBeCanceled. They
 * call the base version first so that the user's response is logged.
 * FindHighLevelErrorMessageString joins reason, detail and advice into one dialog body.
 */
using System;
using System.Text;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public abstract class HighLevelError
    {
        /// <summary>
        /// Both option fields start as OK. Subclasses that set nothing show a single OK choice.
        /// </summary>
        private EOptions _options = EOptions.OK;
        private EOptions _defaultOption = EOptions.OK;

        protected HighLevelError()
        {
            // Cancel starts as true. Only subclasses that assign it, from a constructor flag or
            // directly, change it.
            Cancel = true;
            ErrorLevel = EErrorLevel.Error;
            // Every subclass constructor overwrites this placeholder with its own code.
            ErrorCode = EHighLevelError.NotInitializedErrorCode;
        }

        public EErrorLevel ErrorLevel { get; protected set; }

        public EOptions Options
        {
            get => _options;
            protected set => _options = value;
        }

        public string DetailInformation { get; set; }

        public bool Hidden { get; set; }

        public bool Cancel { get; set; }

        public EOptions DefaultOption
        {
            get => _defaultOption;
            protected set => _defaultOption = value;
        }

        public EHighLevelError ErrorCode { get; protected set; }

        /// <summary>
        /// Writes userResponse to the WiX log and returns false. Overrides call it for the log and
        /// then return their own decision.
        /// </summary>
        public virtual bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            WixLogger.Info( GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.Name), $"userResponse = {userResponse}");
            return false;
        }

        public virtual string FindMessageString()
        {
            return Message;
        }

        /// <summary>
        /// Given Reason "R", DetailInformation "D" and Advice "A", the result is "R D." then two
        /// newlines, then "A" and a newline. Blank or whitespace detail is left out, and a null
        /// Reason becomes "".
        /// </summary>
        public virtual string FindHighLevelErrorMessageString()
        {
            var result = new StringBuilder();

            result.Append(Reason ?? "");

            if (!string.IsNullOrWhiteSpace(DetailInformation))
            {
                result.Append(" " + DetailInformation + ".");
            }

            result.Append(Environment.NewLine + Environment.NewLine + Advice + Environment.NewLine);

            return result.ToString();

        }

        protected abstract string Message { get; }

        /// <summary>
        /// Combines methodName with the type that reflection reports for this helper's own method,
        /// and formats the result through ReflectHelper.
        /// </summary>
        protected static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType,
                methodName);
        }

        protected abstract string Reason { get; }

        protected abstract string Advice { get; }
    }
}
