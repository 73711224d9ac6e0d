/*
 * Runs the initialization of an owner's UI element view models on a background thread. Each cycle
 * has two passes: first every element in minimized mode, then every element in maximized mode,
 * each time taking the first uninitialized element from the owner's sorted list. Callers use Init
 * to create the thread, Run to start it and Release to stop and join it. Suspend and Resume gate
 * the work through a manual reset event that starts unsignalled, so nothing is processed until
 * Resume is called. When an element reports that it is initialized, hidden elements that should
 * show after that mode are queued in the pending show manager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;

namespace CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup
{
    public class UiElementStartupThread
    {
        #region Fields

        /// <summary>
        /// Starts unsignalled. The worker blocks at each WaitOne until Resume sets the event, and
        /// Suspend resets it so the worker pauses before its next element.
        /// </summary>
        private readonly ManualResetEvent _processingEvent;
        private readonly UiElementViewModel _owner;

        // every thing concerning the startup behaviour
        private readonly Dispatcher _dispatcher;
        private UiElementPendingShowManager _pendingShowManager;
        private Thread _initializeThread;
        /// <summary>
        /// Volatile so the worker loop sees a stop request that Release writes from another thread.
        /// </summary>
        private volatile bool _initializeThreadShouldStop;

        #endregion

        #region public methods

        public UiElementStartupThread(Dispatcher dispatcher, UiElementViewModel owner)
        {
            _dispatcher = dispatcher;
            _owner = owner;
            _processingEvent = new ManualResetEvent(false);
        }

        public bool IsAlive
        {
            get { return _initializeThread != null && _initializeThread.IsAlive; }
        }

        private UiElementPendingShowManager PendingShowManager
        {
            get { return _pendingShowManager ?? (_pendingShowManager = new UiElementPendingShowManager()); }
        }

        public Dispatcher ApplicationDispatcher
        {
            get { return _dispatcher; }
        }

        protected virtual void OnUiElementInitialized(object sender, UiElementInitializeEventArgs e)
        {
            UiElementViewModel uiElementViewModel = sender as UiElementViewModel;
            if (uiElementViewModel != null)
            {
                // Only elements that are still hidden and report they become visible after this
                // mode are queued; elements already visible need no pending show.
                if (!uiElementViewModel.IsVisible)
                {
                    if (uiElementViewModel.IsVisibleAfterInit(e.Mode))
                    {
                        PendingShowManager.AddElement(uiElementViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false if a thread object already exists, because InitInitializeThread creates
        /// only one. The thread does not start until Run is called.
        /// </summary>
        public bool Init()
        {
            LoggingInitializeView("UiElementStartupThread - Init Initialize Thread Start");
            PendingShowManager.Initialize();
            bool retVal = InitInitializeThread();
            LoggingInitializeView("UiElementStartupThread - Init Initialize Thread End");
            return retVal;
        }

        public void Run()
        {
            StartInitializeThread();
        }

        public void Suspend()
        {
            if (_processingEvent != null)
            {
                _processingEvent.Reset();
            }
        }

        public void Resume()
        {
            if (_processingEvent != null)
            {
                _processingEvent.Set();
            }
        }

        public void Release()
        {
            LoggingInitializeView("UiElementStartupThread - Release Initialize Thread Start");
            ReleaseInitializeThread();
            LoggingInitializeView("UiElementStartupThread - Release Initialize Thread End");
        }

        #endregion public methods

        #region initialize thread

        private bool InitInitializeThread()
        {
            bool retVal = false;
            if (_initializeThread == null)
            {
                _initializeThread = new Thread(InitializeThreadFunction);
                if (_initializeThread != null)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        private void StartInitializeThread()
        {
            if (_initializeThread != null)
            {
                _initializeThreadShouldStop = false;
                // A thread object can be started only once, so Run should follow one successful
                // Init. The loop below sleeps in 1 ms steps until the worker is alive, so Run
                // returns only after the worker has begun.
                _initializeThread.Start();

                // block until thread really is running
                while (!_initializeThread.IsAlive)
                {
                    Thread.Sleep(1);
                }
                // let thread start
                Thread.Sleep(1);
            }
        }

        protected void LoggingInitializeView(string msg)
        {
        }

        // the initialize thread executes the initialization of our view elements
        private void InitializeThreadFunction()
        {
            LoggingInitializeView("UiElementStartupThread - Initialize Thread Start");

            // Each cycle retries both passes until Release asks the loop to stop. The maximized
            // pass runs only after the minimized pass succeeds, and a failed pass waits 250 ms
            // before the next cycle.
            do
            {
                // first everything concerning the minimized state
                if (InitializeMinimized())
                {
                    // now maximize everthing
                    if (!InitializeMaximized() && !_initializeThreadShouldStop)
                    {
                        LoggingInitializeView("InitializeMaximized failed!");
                        Thread.Sleep(250);
                    }
                }
                else if (!_initializeThreadShouldStop)
                {
                    LoggingInitializeView("InitializeMinimized failed!");
                    Thread.Sleep(250);
                }
                Thread.Sleep(1);
            } while (!_initializeThreadShouldStop);

            LoggingInitializeView("UiElementStartupThread - Initialize Thread End");
        }

        private bool InitializeMinimized()
        {
            bool retVal = true;

            if (_processingEvent != null)
            {
                // Blocks here while suspended; Resume or Release lets the worker continue.
                _processingEvent.WaitOne();
            }
            UiElementViewModel element = GetFirstUninitialized(UiElementInitializeMode.Minimized);

            // The list is queried again for every element, so changes to the owner's elements are
            // seen on the next round.
            while ((null != element) && (!_initializeThreadShouldStop))
            {
                // Subscribed before Initialize runs, so any Initialized event raised by that call
                // reaches OnUiElementInitialized.
                element.Initialized += OnUiElementInitialized;

                retVal = element.Initialize(this, UiElementInitializeMode.Minimized);
                if (!retVal)
                {
                    LoggingInitializeView(string.Format("element: '{0}' initialization (minimized) failed!", element.UniqueId));
                    // if loading failed, check if parent is loaded
                    UiElementViewModel parent = element.Parent;

                    // On failure, the parent is tried in its place if it exists and is not yet
                    // initialized in minimized mode. Either way the pass ends, the outer loop
                    // retries, and the parent attempt's result becomes the return value.
                    if (parent == null || parent.IsInitialized(UiElementInitializeMode.Minimized))
                    {
                        break;
                    }

                    retVal = parent.Initialize(this, UiElementInitializeMode.Minimized);

                    break;
                }
                if (_processingEvent != null)
                {
                    _processingEvent.WaitOne();
                }
                element = GetFirstUninitialized(UiElementInitializeMode.Minimized);
                Thread.Sleep(1);
            };

            return retVal;
        }

        private bool InitializeMaximized()
        {
            bool retVal = true;

            if (_processingEvent != null)
            {
                _processingEvent.WaitOne();
            }
            UiElementViewModel element = GetFirstUninitialized(UiElementInitializeMode.Maximized);

            while ((null != element) && (!_initializeThreadShouldStop))
            {
                element.Initialized += OnUiElementInitialized;

                retVal = element.Initialize(this, UiElementInitializeMode.Maximized);
                // Waits here before checking the result, so a suspended worker pauses even after
                // an element has failed.
                if (_processingEvent != null)
                {
                    _processingEvent.WaitOne();
                }
                if (!retVal)
                {
                    LoggingInitializeView(string.Format("element: '{0}' initialization (maximized) failed!", element.UniqueId));
                    // A failed maximized element is not retried through its parent; the pass ends
                    // and the outer loop tries again after 250 ms.
                    break;
                }
                element = GetFirstUninitialized(UiElementInitializeMode.Maximized);
                Thread.Sleep(1);
            };

            return retVal;
        }

        private UiElementViewModel GetFirstUninitialized(UiElementInitializeMode mode)
        {
            // Returns the first non-null element, in the owner's sorted order, that is not
            // initialized for the mode. It returns null when there is none, and that ends the
            // pass.
            UiElementViewModel uiElementViewModel = null;

            if (_owner != null)
            {
                List<UiElementViewModel> sorted = _owner.GetSortedElementList();
                foreach (UiElementViewModel viewModel in sorted)
                {
                    if (viewModel != null && !viewModel.IsInitialized(mode))
                    {
                        uiElementViewModel = viewModel;
                        break;
                    }
                }
            }
            return uiElementViewModel;
        }

        private void ReleaseInitializeThread()
        {
            if (_initializeThread != null)
            {
                // Sets the stop flag, then calls Resume so a worker blocked in WaitOne wakes, sees
                // the flag and exits; Join waits for that exit. Clearing the field lets a later
                // Init create a new thread.
                if (_initializeThread.IsAlive)
                {
                    _initializeThreadShouldStop = true;
                    Resume();
                    _initializeThread.Join();
                }
                _initializeThread = null;
            }
        }

        private bool IsParentValid(UiElementViewModel uiElementViewModel, Type parentType)
        {
            // Compares the element and each ancestor that has a parent of its own against
            // parentType by exact type. The topmost element, which has no parent, is not compared.
            UiElementViewModel parent = uiElementViewModel;
            bool retVal = false;

            while (null != parent.Parent)
            {
                if (parent.GetType() == parentType)
                {
                    retVal = true;
                    break;
                }
                parent = parent.Parent;
            }

            return retVal;
        }

        /// <summary>
        /// Finds, in sorted order, the first element of exactly targetType that has a parentType
        /// ancestor. It sets the Priority of that element and its ancestors to 0, and changes
        /// nothing when no element matches.
        /// </summary>
        protected void SetHighPriority(Type parentType, Type targetType)
        {
            if (_owner != null)
            {
                UiElementViewModel targetObject = null;
                List<UiElementViewModel> sortedList = _owner.GetSortedElementList();
                foreach (UiElementViewModel element in sortedList)
                {
                    if (element.GetType() == targetType && IsParentValid(element, parentType))
                    {
                        targetObject = element;
                        break;
                    }
                }
                SetHighPriority(targetObject);
            }
        }

        private void SetHighPriority(UiElementViewModel targetObject)
        {
            if (targetObject != null)
            {
                var parent = targetObject;
                targetObject.Priority = 0;
                // The loop sets each element in the chain to 0 except the topmost one, which keeps
                // its priority.
                while (null != parent.Parent)
                {
                    parent.Priority = 0;
                    parent = parent.Parent;
                }
            }
        }

        #endregion

    }
}
