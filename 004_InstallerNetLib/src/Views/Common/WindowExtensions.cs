using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace InstallerNetLib.Views.Common
{
    /// <summary>
    /// Window handling for the installer's windows, which draw their own title bar buttons.
    /// </summary>
    public static class WindowExtensions
    {
        private const int GwlStyle = -16;
        private const int WsSysMenu = 0x80000;

        /// <summary>
        /// Removes the system menu and with it the minimize, maximize and close buttons of the title
        /// bar; call it once the window has its handle (SourceInitialized).
        /// </summary>
        public static void HideMinimizeMaximizeAndCloseButtons(this Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            SetWindowLong(handle, GwlStyle, GetWindowLong(handle, GwlStyle) & ~WsSysMenu);
        }

        /// <summary>
        /// Shows the maximize button in the normal state and the restore button when maximized.
        /// </summary>
        public static void RefreshMaximizeRestoreButton(this Window window, Button maximizeButton, Button restoreButton)
        {
            var maximized = window.WindowState == WindowState.Maximized;
            maximizeButton.Visibility = maximized ? Visibility.Collapsed : Visibility.Visible;
            restoreButton.Visibility = maximized ? Visibility.Visible : Visibility.Collapsed;
        }

        public static void MinimizeWindow(this Window window)
        {
            window.WindowState = WindowState.Minimized;
        }

        public static void ToggleWindowState(this Window window)
        {
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        public static void CloseWindow(this Window window)
        {
            window.Close();
        }

        /// <summary>
        /// A maximized window without system chrome would cover the task bar; it is kept within the
        /// work area.
        /// </summary>
        public static void InitializeSource(this Window window, EventArgs e)
        {
            window.MaxWidth = SystemParameters.WorkArea.Width;
            window.MaxHeight = SystemParameters.WorkArea.Height;
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
