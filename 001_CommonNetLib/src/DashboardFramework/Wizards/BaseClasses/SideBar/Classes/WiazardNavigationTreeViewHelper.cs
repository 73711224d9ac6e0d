using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar.Classes
{
    /// <summary>
    /// Attached SelectedItem property that lets a TreeView's selection be bound, ignoring items
    /// that cannot be selected.
    /// </summary>
    public class WiazardNavigationTreeViewHelper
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
                typeof(WiazardNavigationTreeViewHelper),
                new UIPropertyMetadata(null, SelectedItemChanged));

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            // Only selectable wizard pages are stored; other items, including null, leave the
            // previous value unchanged.
            if (value is WizardPageViewModel wizardPage && wizardPage.IsSelectable)
            {
                obj.SetValue(SelectedItemProperty, value);
            }
        }

        private static void SelectedItemChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            // Attaching a handler needs a TreeView, so other targets are ignored.
            if (!(obj is TreeView))
                return;

            if (!Behaviors.ContainsKey(obj))
                Behaviors.Add(obj,
                    new TreeViewSelectedItemBehavior(obj as TreeView));
        }
        //------------------------------------------------------------------------------
        #endregion

        private class TreeViewSelectedItemBehavior 
        {
            public TreeViewSelectedItemBehavior(TreeView view)
            {
                if (view != null)
                {
                    view.SelectedItemChanged += (sender, e) =>
                    {
                        // Copies each new tree selection into the attached property, which then
                        // applies the selectable filter.
                        SetSelectedItem(view, e.NewValue);
                    };
                }
            }
        }
    }
}
