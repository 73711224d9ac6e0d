using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using InstallerBL.Properties;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Common.Culture.Helpers
{
  internal class BlCultureResources
  {
    // we use a public function to access the Resources class instance
    // the resource class is internal so it cannot be used with direct binding (XAML/WPF)
    public Resources GetResourceInstance()
    {
      return new Resources();
    }

    /// <summary>
    /// Resolved once at type initialisation; stays null if there is no running WPF Application or
    /// no "Resources" entry, and is never retried.
    /// </summary>
    private static readonly ObjectDataProvider ResourceProvider = GetResources();

    private static ObjectDataProvider GetResources()
    {
      ObjectDataProvider result = null;
      try
      {
        System.Windows.Application application = System.Windows.Application.Current;
        if (application != null)
        {
          result = application.FindResource("Resources") as ObjectDataProvider;
        } 
      }
      catch (Exception exception)
      {
        WixLogger.Exception("BlCultureResources - GetResources",exception);
      }

      return result;
    }

    /// <summary>
    /// The resource culture is set before Refresh so bound strings reload in the new language; the
    /// thread culture is set last, which fires ThreadCultureChanged.
    /// </summary>
    public static void ChangeCulture(CultureInfo cultureInfo)
    {
      Resources.Culture = cultureInfo;
      ResourceProvider?.Refresh();
      CurrentUiCulture.CurrentThreadUiCulture = cultureInfo;
    }
  }
}
