/*
 * Declares one operation: switching to a given CultureInfo.
 */
using System.Globalization;

namespace InstallerBL.Interfaces.Common
{
    public interface ICulture
    {
        void ChangeCulture(CultureInfo cultureInfo);
    }
}
