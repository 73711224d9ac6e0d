using System;

namespace InstallerBL.Application.Metadata.Exceptions
{
    /// <summary>
    /// Raised when a catalog or the bundle data does not match what the reader expects.
    /// </summary>
    public class MetaDataInconsistencyException : Exception
    {
        public MetaDataInconsistencyException(string message)
            : base(message)
        {
        }

        public MetaDataInconsistencyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
