/*
 * Warns that the product is running while it is being changed. It never cancels.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors
{
    public class ProductIsRunningWhileChangingProductHighLevelError : HighLevelError
    {
        public ProductIsRunningWhileChangingProductHighLevelError()
        {
            DefaultOption = EOptions.OK;
            // Cancel is set to false, and IsActionToBeCanceled below also returns false.
            Cancel = false;
            // This code is the same ProductIsRunning value used by the uninstall variant, so
            // ErrorCode alone does not tell the two apart.
            ErrorCode = EHighLevelError.ProductIsRunning;

        }

        public string Application { get; set; }
        public string Action { get; set; }

        /// <summary>
        /// The texts are formatted each time they are read, so set Application and Action before
        /// the message is built. Application fills {0} and Action fills {1}. A null value is
        /// formatted as an empty string.
        /// </summary>
        protected override string Message => string.Format(Properties.Resources.MsgProductIsRunning, Application, Action);

        protected override string Reason => string.Format(Properties.Resources.ReasonProductIsRunning, Application);

        protected override string Advice => string.Format(Properties.Resources.AdviceProductIsRunning, Application);

        public override bool IsActionToBeCanceled(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result userResponse)
        {
            base.IsActionToBeCanceled(userResponse);
            return false;
        }
    }
}
