namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    /// <summary>
    /// Reports that the product is running during uninstall, using the same texts and code as the
    /// change variant. This variant always cancels.
    /// </summary>
    public class ProductIsRunningWhileUninstallInstallerHighLevelError : HighLevelError
    {
        public ProductIsRunningWhileUninstallInstallerHighLevelError()
        {
            DefaultOption = EOptions.OK;
            // Cancel is false here, but IsActionToBeCanceled below does not read it and always
            // returns true.
            Cancel = false;
            ErrorCode = EHighLevelError.ProductIsRunning;

        }

        public string Application { get; set; }
        public string Action { get; set; }

        /// <summary>
        /// Application and Action are substituted each time the property is read, as {0} and {1}.
        /// Assign them before building the dialog text.
        /// </summary>
        protected override string Message => string.Format(Properties.Resources.MsgProductIsRunning, Application, Action);

        protected override string Reason => string.Format(Properties.Resources.ReasonProductIsRunning, Application);

        protected override string Advice => string.Format(Properties.Resources.AdviceProductIsRunning, Application);

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return true;
        }
    }
}
