namespace CommonNetLib.Controls.SearchCtrl.StateMachine
{
    /// <summary>
    /// Search control events.
    /// </summary>
    public enum SearchControlEvent
    {
        /// <summary>
        /// Text view control got focus.
        /// </summary>
        TextViewGotFocus,

        /// <summary>
        /// Text view control lost focus.
        /// </summary>
        TextViewLostFocus,

        /// <summary>
        /// Button clear clicked.
        /// </summary>
        ButtonClearClicked,

        /// <summary>
        /// Button search clicked.
        /// </summary>
        ButtonSearchClicked,

        /// <summary>
        /// Search text was entered.
        /// </summary>
        SearchTextEntered,

        /// <summary>
        /// Search text was clicked.
        /// </summary>
        SearchTextClicked,

        /// <summary>
        /// Escape key was pressed.
        /// </summary>
        KeyEscapePressed,

        /// <summary>
        /// Selection down.
        /// </summary>
        SelectionDown,

        /// <summary>
        /// Selection up.
        /// </summary>
        SelectionUp,

        /// <summary>
        /// Selection limited to last.
        /// </summary>
        SelectionLimitedToLast,

        /// <summary>
        /// Selection limited to first.
        /// </summary>
        SelectionLimitedToFirst,

        /// <summary>
        /// Selection is entered.
        /// </summary>
        SelectionEntered,

        /// <summary>
        /// Selection is set.
        /// </summary>
        SelectionSet,

        /// <summary>
        /// Selection is reset.
        /// </summary>
        SelectionReset,
    }
}
