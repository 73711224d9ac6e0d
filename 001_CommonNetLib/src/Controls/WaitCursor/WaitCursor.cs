using System;
using System.Windows.Input;

namespace CommonNetLib.Controls.WaitCursor
{
    /// <summary>
    /// Shows the wait cursor from construction until Dispose, which restores the cursor that was
    /// set before. A second Dispose does nothing.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;
        private bool _disposed;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                Mouse.OverrideCursor = _previousCursor;
            }
        }
    }
}
