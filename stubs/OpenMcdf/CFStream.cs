// Stands in for the OpenMcdf 2.x class CFStream (2.x is not served on NuGet); hands on to OpenMcdf 3.3.0's CfbStream.
using System.IO;

namespace OpenMcdf
{
    public class CFStream : CFItem
    {
        private readonly CfbStream _stream;

        internal CFStream(CfbStream stream, string name)
        {
            _stream = stream;
            Name = name;
        }

        /// <summary>
        /// Reads the whole stream from its start.
        /// </summary>
        public byte[] GetData()
        {
            var data = new MemoryStream();
            _stream.Position = 0;
            _stream.CopyTo(data);
            return data.ToArray();
        }
    }
}
