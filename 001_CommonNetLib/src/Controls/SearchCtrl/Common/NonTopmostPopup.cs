using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace CommonNetLib.Controls.SearchCtrl.Common
{
    /// <summary>
    /// A WPF popup window is topmost over all windows of the desktop. This one follows IsTopmost
    /// instead: while it is false, the popup window takes the normal z-order when it opens.
    /// </summary>
    public class NonTopmostPopup : Popup
    {
        public static readonly DependencyProperty IsTopmostProperty = DependencyProperty.Register(nameof(IsTopmost), typeof(bool),
            typeof(NonTopmostPopup), new PropertyMetadata(false, (d, e) => ((NonTopmostPopup)d).SetTopmostState((bool)e.NewValue)));

        public bool IsTopmost
        {
            get => (bool)GetValue(IsTopmostProperty);
            set => SetValue(IsTopmostProperty, value);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            SetTopmostState(IsTopmost);
        }

        private void SetTopmostState(bool isTopmost)
        {
            const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOACTIVATE = 0x0010;

            if (Child != null && PresentationSource.FromVisual(Child) is HwndSource hwndSource)
            {
                SetWindowPos(hwndSource.Handle, new IntPtr(isTopmost ? -1 : -2), 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
    }
}
