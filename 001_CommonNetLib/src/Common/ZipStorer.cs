using System;
using System.IO;
using System.IO.Compression;

namespace CommonNetLib.Common
{
    /// <summary>
    /// Writes files into a zip archive held in a stream; System.IO.Compression's ZipArchive does the work.
    /// </summary>
    public class ZipStorer : IDisposable
    {
        public enum Compression : ushort
        {
            Store = 0,
            Deflate = 8
        }

        private readonly ZipArchive _archive;

        private ZipStorer(Stream stream, ZipArchiveMode mode)
        {
            _archive = new ZipArchive(stream, mode, true);
        }

        /// <summary>
        /// Starts a new archive in the stream. ZipArchive keeps no archive comment, so the comment is dropped.
        /// </summary>
        public static ZipStorer Create(Stream stream, string comment)
        {
            return new ZipStorer(stream, ZipArchiveMode.Create);
        }

        /// <summary>
        /// Opens the archive in the stream; with write access new entries are added to it.
        /// </summary>
        public static ZipStorer Open(Stream stream, FileAccess access)
        {
            return new ZipStorer(stream, access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update);
        }

        public void AddStream(Compression method, string fileNameInZip, Stream source, DateTime modTime, string comment)
        {
            var entry = _archive.CreateEntry(fileNameInZip, method == Compression.Store ? CompressionLevel.NoCompression : CompressionLevel.Optimal);
            entry.LastWriteTime = modTime;
            using (var target = entry.Open())
            {
                source.CopyTo(target);
            }
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }
}
