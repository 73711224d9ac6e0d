namespace CommonNetLib.Controls.SearchCtrl.StateMachine
{
    /// <summary>
    /// Search control states.
    /// </summary>
    public enum SearchControlState
    {
        /// <summary>
        /// Idle.
        /// </summary>
        Idle,

        /// <summary>
        /// Searching.
        /// </summary>
        Searching,

        /// <summary>
        /// Selecting.
        /// </summary>
        Selecting,

        /// <summary>
        /// Selected.
        /// </summary>
        Selected,
    }
}
