namespace CommonNetLib.Common
{
    public static class HashCode
    {
        /// <summary>
        /// The value's own hash code; 0 for null.
        /// </summary>
        public static int Of<T>(T value)
        {
            return value == null ? 0 : value.GetHashCode();
        }
    }
}
