// Stands in for the OpenMcdf 2.x class CompoundFile (2.x is not served on NuGet); hands on to OpenMcdf 3.3.0's RootStorage.
// The 2.x write options SectorRecycle and EraseFreeSectors have no 3.x counterpart; the callers only read.
using System.IO;

namespace OpenMcdf
{
    public class CompoundFile
    {
        private readonly global::OpenMcdf.RootStorage _root;
        private readonly Stream _stream;

        public CompoundFile(Stream stream) : this(stream, CFSUpdateMode.ReadOnly, CFSConfiguration.Default)
        {
        }

        public CompoundFile(Stream stream, CFSUpdateMode updateMode, CFSConfiguration configParameters)
        {
            var flags = (configParameters & CFSConfiguration.LeaveOpen) != 0 ? StorageModeFlags.LeaveOpen : StorageModeFlags.None;
            _stream = stream;
            _root = global::OpenMcdf.RootStorage.Open(stream, flags);
            RootStorage = new CFStorage(_root, _root.EntryInfo.Name, true);
        }

        public CFStorage RootStorage { get; }

        /// <summary>
        /// OpenMcdfParser closes the stream before the compound file; then nothing is left to
        /// release, and 3.x would flush into the closed stream and throw.
        /// </summary>
        public void Close()
        {
            if (_stream.CanRead)
            {
                _root.Dispose();
            }
        }
    }
}
