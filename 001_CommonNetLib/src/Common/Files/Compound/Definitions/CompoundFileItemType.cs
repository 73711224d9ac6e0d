namespace CommonNetLib.Common.Files.Compound.Definitions
{
  /// <summary>
  /// Kind of compound file entry that GetItemNames lists.
  /// </summary>
  public enum CompoundFileItemType
  {
    Root,
    Storage,
    Stream,
    All
  }
}
