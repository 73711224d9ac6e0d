/*
 * String is 0 and so the default; DecInteger, HexInteger and Bool follow as 1 to 3.
 */
namespace CommonNetLib.ManagedProxy.PrivateParameterManager.Definitions
{
    public enum EPrivateParameterType
    {
        String,
        DecInteger,
        HexInteger,
        Bool
    }
}
