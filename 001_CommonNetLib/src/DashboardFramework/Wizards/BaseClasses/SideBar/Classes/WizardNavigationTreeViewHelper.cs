/*
 * Adds an attached SelectedItem property to a TreeView so that a view model can bind to the tree's
 * selection, which TreeView itself exposes only as read-only. The first change of the attached
 * value creates a behavior object for that tree. The behavior listens to the tree's
 * SelectedItemChanged and writes each new selection back into the attached property. A static
 * dictionary keeps one behavior per tree, and the behavior removes and re-adds itself as the tree
 * unloads and loads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar.Classes
{
    public class WizardNavigationTreeViewHelper
    {
        //------------------------------------------------------------------------------
        #region Private member variables.
        //------------------------------------------------------------------------------
        private static readonly Dictionary<DependencyObject, TreeViewSelectedItemBehavior> Behaviors =
            new Dictionary<DependencyObject, TreeViewSelectedItemBehavior>();
        #endregion

        //------------------------------------------------------------------------------
        #region Public interface methods.
        //------------------------------------------------------------------------------
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem",
                typeof(object),
                typeof(WizardNavigationTreeViewHelper),
                new UIPropertyMetadata(null, SelectedItemChanged));

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            // Only selectable wizard pages are stored; null or any other value is dropped and the
            // previous value stays. For example, clicking a non-selectable page leaves the bound
            // selection on the last selectable page.
            if (value is WizardPageViewModel wizardPage && wizardPage.IsSelectable)
            {
                obj.SetValue(SelectedItemProperty, value);
            }
        }

        private static void SelectedItemChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is TreeView))
                return;

            // The callback fires only on a real value change, so the behavior appears after the
            // first change; the key check prevents a second behavior for the same tree.
            if (!Behaviors.ContainsKey(obj))
                Behaviors.Add(obj,
                    new TreeViewSelectedItemBehavior(obj as TreeView));
        }
        //------------------------------------------------------------------------------
        #endregion

        private class TreeViewSelectedItemBehavior 
        {
            private readonly TreeView _view;

            public TreeViewSelectedItemBehavior(TreeView view)
            {
                _view = view;
                if (view != null)
                {
                    view.SelectedItemChanged += OnTreeViewSelectedItemChanged;
                    view.Loaded += OnViewLoaded;
                    view.Unloaded += OnViewUnloaded;
                }
            }

            private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
                // Routes through SetSelectedItem so that the same selectability filter applies to
                // selections made in the tree.
                SetSelectedItem(_view, e.NewValue);
            }

            private void OnViewLoaded(object sender, RoutedEventArgs e)
            {
                // After an unload has removed this behavior, loading again re-registers it and
                // re-subscribes; if the tree is still registered, nothing happens.
                if (Behaviors.ContainsKey(_view))
                    return;
                Behaviors.Add(_view, this);
                _view.SelectedItemChanged += OnTreeViewSelectedItemChanged;
            }

            private void OnViewUnloaded(object sender, RoutedEventArgs e)
            {
                // Only the behavior registered for this tree removes the entry, so a different
                // behavior stored under the same tree is left in place.
                if (!Behaviors.TryGetValue(_view, out var behavior) || behavior != this)
                    return;
                Behaviors.Remove(_view);
                _view.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }
    }
}
