namespace CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions
{
    /// <summary>
    /// Wizard dialog result.
    /// </summary>
    public enum WizardDialogResult
    {
        /// <summary>
        /// Unknown is the first member, so a default result is neither Finish nor Cancel.
        /// </summary>
        Unknown,
        Finish,
        Cancel,
    }
}
