/*
 * Turns the text box's focus changes, clicks and navigation keys into state machine events. These
 * reach the state machine through the SearchTextViewModel set as data context; with no such view
 * model or no state machine, the input is dropped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonNetLib.Controls.SearchCtrl.StateMachine;

namespace CommonNetLib.Controls.SearchCtrl.SearchTextCtrl
{
    /// <summary>
    /// Text box of the search control; focus, keys and clicks go to the state machine as events.
    /// </summary>
    public partial class SearchTextView : UserControl
    {
        public SearchTextView()
        {
            InitializeComponent();
        }

        private void Send(SearchControlEvent controlEvent)
        {
            (DataContext as SearchTextViewModel)?.StateMachine?.HandleEvents(controlEvent);
        }

        private void OnGotFocus(object sender, KeyboardFocusChangedEventArgs e) => Send(SearchControlEvent.TextViewGotFocus);

        private void OnLostFocus(object sender, KeyboardFocusChangedEventArgs e) => Send(SearchControlEvent.TextViewLostFocus);

        private void OnTextClicked(object sender, MouseButtonEventArgs e) => Send(SearchControlEvent.SearchTextClicked);

        private void OnClearClicked(object sender, RoutedEventArgs e) => Send(SearchControlEvent.ButtonClearClicked);

        /// <summary>
        /// Only the six keys below are consumed. Handled stops the text box from also acting on
        /// them, while every other key returns before it and reaches the text box as typing.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Down with no entry marked opens the list and marks its first entry.
                case Key.Down: Send(SearchControlEvent.SelectionDown); break;
                case Key.Up: Send(SearchControlEvent.SelectionUp); break;
                case Key.PageUp: Send(SearchControlEvent.SelectionLimitedToFirst); break;
                case Key.PageDown: Send(SearchControlEvent.SelectionLimitedToLast); break;
                case Key.Return: Send(SearchControlEvent.SelectionEntered); break;
                case Key.Escape: Send(SearchControlEvent.KeyEscapePressed); break;
                default: return;
            }

            e.Handled = true;
        }
    }
}
