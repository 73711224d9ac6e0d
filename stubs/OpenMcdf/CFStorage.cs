// Stands in for the OpenMcdf 2.x class CFStorage (2.x is not served on NuGet); hands on to OpenMcdf 3.3.0's Storage.
namespace OpenMcdf
{
    public class CFStorage : CFItem
    {
        private readonly Storage _storage;

        internal CFStorage(Storage storage, string name, bool isRoot)
        {
            _storage = storage;
            Name = name;
            IsRoot = isRoot;
        }

        public bool TryGetStream(string streamName, out CFStream stream)
        {
            stream = _storage.TryOpenStream(streamName, out var cfbStream) ? new CFStream(cfbStream, streamName) : null;
            return stream != null;
        }

        /// <summary>
        /// Returns null for a missing storage, as OpenMcdfParser expects.
        /// </summary>
        public CFStorage GetStorage(string storageName)
        {
            return _storage.TryOpenStorage(storageName, out var storage) ? new CFStorage(storage, storageName, false) : null;
        }

        public void VisitEntries(VisitedEntryAction action, bool recursive)
        {
            foreach (var entry in _storage.EnumerateEntries())
            {
                CFItem item = entry.Type == EntryType.Storage
                    ? (CFItem)new CFStorage(_storage.OpenStorage(entry.Name), entry.Name, false)
                    : new CFStream(_storage.OpenStream(entry.Name), entry.Name);
                action(item);

                if (recursive && item is CFStorage storage)
                {
                    storage.VisitEntries(action, true);
                }
            }
        }
    }
}
