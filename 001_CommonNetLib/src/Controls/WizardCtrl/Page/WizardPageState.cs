namespace CommonNetLib.Controls.WizardCtrl.Page
{
    /// <summary>
    /// Wizard page states.
    /// </summary>
    public enum WizardPageState
    {
        /// <summary>
        /// Normal is the first member, so a newly created page state is Normal.
        /// </summary>
        Normal,
        Valid,
        Waiting,
        Error
    }
}
