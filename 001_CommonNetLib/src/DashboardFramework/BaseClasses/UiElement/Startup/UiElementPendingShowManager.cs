/*
 * Queues elements to be shown and shows each one on the dispatcher captured by Initialize, so
 * AddElement may be called from another thread. A dictionary under its own lock tracks each
 * element as WaitingToShow, ProcessingShow or Done, so an element is queued only once until it has
 * been shown. Without Initialize, AddElement shows the element at once on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup
{
    /// <summary>
    /// Shows elements that became ready while hidden. The startup thread queues them; they are
    /// shown on the dispatcher of the thread that called Initialize.
    /// </summary>
    public class UiElementPendingShowManager
    {
        private readonly Dictionary<UiElementViewModel, UiElementPendingShowState> _elements =
            new Dictionary<UiElementViewModel, UiElementPendingShowState>();
        private Dispatcher _dispatcher;

        public void Initialize()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
            lock (_elements)
            {
                _elements.Clear();
            }
        }

        /// <summary>
        /// An element already waiting or being shown is not queued again.
        /// </summary>
        public void AddElement(UiElementViewModel element)
        {
            lock (_elements)
            {
                UiElementPendingShowState state;
                // An element with no entry, or one marked Done, is queued again; WaitingToShow or
                // ProcessingShow returns here.
                if (_elements.TryGetValue(element, out state) && state != UiElementPendingShowState.Done)
                {
                    return;
                }
                _elements[element] = UiElementPendingShowState.WaitingToShow;
            }

            if (_dispatcher != null)
            {
                // The call is posted asynchronously and after the lock is released, so AddElement
                // returns before the element is shown.
                _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ShowElement(element)));
            }
            else
            {
                ShowElement(element);
            }
        }

        private void ShowElement(UiElementViewModel element)
        {
            SetState(element, UiElementPendingShowState.ProcessingShow);
            // An element that is already visible is only marked Done.
            if (!element.IsVisible)
            {
                element.Show();
            }
            SetState(element, UiElementPendingShowState.Done);
        }

        private void SetState(UiElementViewModel element, UiElementPendingShowState state)
        {
            lock (_elements)
            {
                _elements[element] = state;
            }
        }
    }
}
