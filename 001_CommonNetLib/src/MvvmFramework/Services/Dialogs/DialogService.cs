/*
 * Shows a view model modally in the window type that the registered IWindowViewModelMappings names
 * for it. Each window stays in a list only while its ShowDialog call runs. The owner is found by
 * matching a window's DataContext to the owner view model, searching open dialogs before the
 * application's windows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using CommonNetLib.MvvmFramework.Services.ViewModelMapping;

namespace CommonNetLib.MvvmFramework.Services.Dialogs
{
    public class DialogService : IDialogService
    {
        private readonly List<FrameworkElement> _views = new List<FrameworkElement>();

        /// <summary>
        /// A copy, so a dialog may close itself while a caller walks the collection.
        /// </summary>
        public ReadOnlyCollection<FrameworkElement> Views => _views.ToList().AsReadOnly();

        public bool? ShowDialog(object ownerViewModel, object viewModel)
        {
            // Resolve throws if no IWindowViewModelMappings was registered, and the window type
            // needs a public parameterless constructor.
            Type windowType = ServiceLocator.Resolve<IWindowViewModelMappings>().GetWindowTypeFromViewModelType(viewModel.GetType());
            Window window = (Window)Activator.CreateInstance(windowType);
            window.Owner = FindOwnerWindow(ownerViewModel);
            window.DataContext = viewModel;

            _views.Add(window);
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                // Runs even when ShowDialog throws, so the window always leaves the list.
                _views.Remove(window);
            }
        }

        private Window FindOwnerWindow(object ownerViewModel)
        {
            IEnumerable<Window> windows = _views.OfType<Window>();
            if (Application.Current != null)
            {
                windows = windows.Concat(Application.Current.Windows.Cast<Window>());
            }

            // Without a match, falls back to the main window, or null when there is no
            // Application.
            return windows.FirstOrDefault(w => w.DataContext == ownerViewModel) ?? Application.Current?.MainWindow;
        }
    }
}
