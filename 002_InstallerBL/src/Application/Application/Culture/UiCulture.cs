using System.Globalization;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Interfaces.Common;

namespace InstallerBL.Application.Application.Culture
{
    /// <summary>
    /// The business logic's culture for the bootstrapper UIs of other assemblies; hands on to
    /// BlCulture.
    /// </summary>
    public class UiCulture : ICulture
    {
        private readonly ICulture _blCulture = new BlCulture();

        public void ChangeCulture(CultureInfo cultureInfo)
        {
            _blCulture.ChangeCulture(cultureInfo);
        }
    }
}
