// Stands in for the OpenMcdf 2.x class CFItem (2.x is not served on NuGet); the items wrap entries of OpenMcdf 3.3.0.
namespace OpenMcdf
{
    /// <summary>
    /// An entry of a compound file: a storage or a stream.
    /// </summary>
    public abstract class CFItem
    {
        public string Name { get; protected set; }
        public bool IsRoot { get; protected set; }
        public bool IsStorage => this is CFStorage;
        public bool IsStream => this is CFStream;
    }
}
