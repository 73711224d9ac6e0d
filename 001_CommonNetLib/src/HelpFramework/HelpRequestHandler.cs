/*
 * Attaches a uint HelpId to WPF elements and reacts to the Help command and to focus, button click
 * and Enter key events on all elements. For the Help command, CanExecute finds an id on the
 * command target or its descendants and stores it in a static field. Executed then walks to the
 * top of the visual tree and hands that stored id to the IHelpSinkProviderView there, so the two
 * steps share state and must run in that order. Focus, click and Enter events instead queue a
 * dynamic help refresh that searches the element, then its descendants, then its ancestors. The
 * top byte of an id marks its kind; object (0x10) and error (0x60) ids are only used on the Help
 * command path.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommonNetLib.HelpFramework.Interfaces;

namespace CommonNetLib.HelpFramework
{
    public class HelpRequestHandler
    {
        /// <summary>
        /// Shared by every element; limits shown help to one time per 100 milliseconds.
        /// </summary>
        private static readonly Stopwatch ShowHelpDelayStopwatch;

        private static Dispatcher _dispatcher;
        /// <summary>
        /// Written by CanExecute and read by Executed through ShowHelp; zero means no help id was
        /// found.
        /// </summary>
        private static uint _executeHelpId;

        public static readonly DependencyProperty HelpIdProperty;

        static HelpRequestHandler()
        {
            ShowHelpDelayStopwatch = new Stopwatch();

            // Registered without metadata, so an element with no HelpId set reads the uint default
            // of zero, which every search treats as no id.
            HelpIdProperty = DependencyProperty.RegisterAttached(
                "HelpId",
                typeof(uint),
                typeof(HelpRequestHandler));

            // Class-level bindings apply to every FrameworkElement without per-view setup.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
                new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));

            EventManager.RegisterClassHandler(
                typeof(FrameworkElement),
                UIElement.GotKeyboardFocusEvent,
                new RoutedEventHandler(OnGotFocusEvent));

            // Click and KeyUp are handled only on ButtonBase, so other controls refresh dynamic
            // help only through keyboard focus.
            EventManager.RegisterClassHandler(
                typeof(ButtonBase),
                ButtonBase.ClickEvent,
                new RoutedEventHandler(OnButtonClickEvent));

            EventManager.RegisterClassHandler(
                typeof(ButtonBase),
                UIElement.KeyUpEvent,
                new RoutedEventHandler(OnKeyUpEvent));
        }

        private static void RememberHelpId(object sender)
        {
            var element = sender as FrameworkElement;

            if (element != null)
            {
                // The target's own id is read with all kinds allowed, so an object or error id on
                // the target itself is used; descendants are searched only when it has none.
                _executeHelpId = GetHelpId(element, true);

                if (_executeHelpId == 0)
                {
                    _executeHelpId = SearchChildren(element, true);
                }
            }
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                RememberHelpId(sender);

                if (_executeHelpId != 0)
                {
                    // Handling here stops the query at the nearest element on the route with an
                    // id. Elements without one leave the event unhandled, so the query keeps
                    // routing toward their ancestors.
                    e.CanExecute = true;
                    e.ContinueRouting = false;
                    e.Handled = true;
                }
            }
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The first call finds the stopwatch stopped and always shows help. After that, a call
            // within 100 milliseconds of the last shown help is dropped: a repeat after 60 ms is
            // ignored, while one after 150 ms shows help.
            if (ShowHelpDelayStopwatch.ElapsedMilliseconds > 100 || !ShowHelpDelayStopwatch.IsRunning)
            {
                ShowHelp(sender);
                ShowHelpDelayStopwatch.Restart();
            }
        }

        private static void OnGotFocusEvent(object sender, RoutedEventArgs e)
        {
            var helpSinkView = sender as IHelpSinkProviderView;
            if (helpSinkView != null)
            {
                RequestDynamicHelpRefresh(helpSinkView, e);
            }
        }

        private static void OnButtonClickEvent(object sender, RoutedEventArgs e)
        {
            var helpSinkView = GetRootView(e.OriginalSource as DependencyObject) as IHelpSinkProviderView;
            if (helpSinkView != null)
            {
                RequestDynamicHelpRefresh(helpSinkView, e);
            }
        }

        private static void OnKeyUpEvent(object sender, RoutedEventArgs e)
        {
            var keyEventArgs = e as KeyEventArgs;
            if (keyEventArgs != null && keyEventArgs.Key == Key.Return)
            {
                var helpSinkView = GetRootView(e.OriginalSource as DependencyObject) as IHelpSinkProviderView;
                if (helpSinkView != null)
                {
                    RequestDynamicHelpRefresh(helpSinkView, e);
                }
            }
        }

        private static void ShowHelp(object sender)
        {
            // The help sink is the root of the visual tree, not the element itself; nothing
            // happens if that root does not implement IHelpSinkProviderView.
            var helpSinkViewModel = GetRootView(sender as DependencyObject) as IHelpSinkProviderView;
            if (helpSinkViewModel != null)
            {
                helpSinkViewModel.ShowHelp(_executeHelpId);
            }
        }

        private static void RequestDynamicHelpRefresh(IHelpSinkProviderView helpSinkView, RoutedEventArgs e)
        {
            // Events whose original source is the sink view itself are skipped.
            if (helpSinkView != null && !IsOriginalSourceHelpSinkProvider(e))
            {
                _dispatcher = Dispatcher.CurrentDispatcher;
                // ContextIdle priority defers the search until higher-priority layout and input
                // work has run, so it sees the visual tree after the event has taken effect.
                _dispatcher.BeginInvoke(new Action<IHelpSinkProviderView, RoutedEventArgs>(RefreshDynamicHelp), DispatcherPriority.ContextIdle, helpSinkView, e);
            }
        }

        private static void RefreshDynamicHelp(IHelpSinkProviderView helpSinkView, RoutedEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // Object and error ids are masked here, so dynamic help never receives those kinds.
            uint helpId = GetHelpId(element, false);

            if (helpId == 0)
            {
                helpId = SearchChildren(element, false);
            }

            if (helpId == 0)
            {
                helpId = SearchParents(element, false);
            }

            if (helpId > 0)
            {
                helpSinkView.RefreshDynamicHelp(helpId);
            }
        }

        private static uint SearchParents(FrameworkElement element, bool findObjectErrorHelpId)
        {
            uint helpId = 0;

            var dependencyObject = (DependencyObject)element;
            while (dependencyObject != null && helpId == 0)
            {
                // Each ancestor is checked itself and then across its whole subtree, so a sibling
                // branch can supply the id before a higher ancestor does. The walk stops at the
                // first nonzero id or at the root.
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                if (dependencyObject != null)
                {
                    helpId = GetHelpId(dependencyObject, false);
                    if (helpId == 0)
                    {
                        helpId = SearchChildren(dependencyObject as FrameworkElement, findObjectErrorHelpId);
                    }
                }
            }

            return helpId;
        }

        private static uint SearchChildren(FrameworkElement element, bool findObjectErrorHelpId)
        {
            uint helpId = 0;
            if (element != null)
            {
                var dependencyObject = (DependencyObject)element;
                int childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);

                // Depth-first in child order: a child's own id is checked before its descendants,
                // and the first nonzero id ends the whole search.
                for (int i = 0; i < childrenCount; i++)
                {
                    var child = VisualTreeHelper.GetChild(dependencyObject, i);

                    helpId = GetHelpId(child, false);

                    if (findObjectErrorHelpId && helpId == 0)
                    {
                        var childElement = child as FrameworkElement;
                        // Object and error ids on a descendant count only when that descendant
                        // contains keyboard focus.
                        if ((childElement != null) && childElement.IsKeyboardFocusWithin)
                        {
                            helpId = GetObjectErrorHelpId(child);
                        }
                    }

                    if (helpId > 0)
                    {
                        break;
                    }

                    helpId = SearchChildren(child as FrameworkElement, findObjectErrorHelpId);
                    if (helpId > 0)
                    {
                        break;
                    }
                }
            }

            return helpId;
        }

        private static DependencyObject GetRootView(DependencyObject dependencyObject)
        {
            if (dependencyObject != null)
            {
                // Returns the topmost visual ancestor, or the object itself when it has no visual
                // parent; a null input returns null.
                DependencyObject parent = VisualTreeHelper.GetParent(dependencyObject);

                while (parent != null)
                {
                    dependencyObject = parent;
                    parent = VisualTreeHelper.GetParent(dependencyObject);
                }
            }

            return dependencyObject;
        }

        private static bool IsOriginalSourceHelpSinkProvider(RoutedEventArgs e)
        {
            return e.OriginalSource is IHelpSinkProviderView;
        }

        private static uint GetHelpId(DependencyObject obj, bool findAllHelpId)
        {
            uint helpId = (uint)obj.GetValue(HelpIdProperty);

            // Bits 24 to 31 hold the kind. For example, 0x10123405 has kind 0x10 and is reported
            // as zero when findAllHelpId is false.
            byte helpType = (byte)(helpId >> 24);
            if (!findAllHelpId)
            {
                if (helpType == 0x10 || helpType == 0x60)
                {
                    helpId = 0;
                }
            }

            return helpId;
        }

        private static uint GetObjectErrorHelpId(DependencyObject obj)
        {
            uint helpId = (uint)obj.GetValue(HelpIdProperty);

            byte helpType = (byte)(helpId >> 24);
            // The inverse of GetHelpId's filter: only object and error ids pass, and anything else
            // becomes zero.
            switch (helpType)
            {
                case 0x10: // object help
                case 0x60: // error help
                    break;

                default:
                    helpId = 0;
                    break;
            }

            return helpId;
        }

        /// <summary>
        /// Stores the value unchanged; a raw value whose top byte is 0x10 or 0x60 is treated as an
        /// object or error id.
        /// </summary>
        public static void SetHelpId(DependencyObject obj, uint value)
        {
            obj.SetValue(HelpIdProperty, value);
        }

        public static void SetObjectHelpId(DependencyObject obj, ushort index, byte subIndex = 0x00)
        {
            // Index zero leaves any existing id in place. The index fills bits 8 to 23 and the
            // sub-index fills bits 0 to 7, so index 0x1234 with sub-index 0x05 gives 0x10123405.
            if (index > 0)
            {
                UInt32 helpId = 0x10000000; // 0001 0000 0000 0000 0000 0000 0000 0000
                helpId += (uint)index << 8;
                helpId += subIndex;
                obj.SetValue(HelpIdProperty, helpId);
            }
        }

        public static void SetErrorHelpId(DependencyObject obj, ushort errorCode)
        {
            // Error code zero leaves any existing id in place. The code fills bits 8 to 23 and the
            // low byte stays zero, so code 0x0102 gives 0x60010200.
            if (errorCode > 0)
            {
                UInt32 helpId = 0x60000000; // 0110 0000 0000 0000 0000 0000 0000 0000
                helpId += (uint)errorCode << 8;
                obj.SetValue(HelpIdProperty, helpId);
            }
        }
    }
}
