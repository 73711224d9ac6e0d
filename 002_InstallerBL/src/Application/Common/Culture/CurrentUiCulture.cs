/*
 * Holds the calling thread's UI culture and raises ThreadCultureChanged after each set, passing
 * the thread as sender and the new culture. BlCulture forwards ICulture.ChangeCulture to
 * BlCultureResources, which sets CurrentThreadUiCulture, so changes made through BlCulture reach
 * subscribers.
 */
using System;
using System.Globalization;
using System.Threading;
using InstallerBL.Application.Common.Culture.Helpers;
using InstallerBL.Interfaces.Common;

namespace InstallerBL.Application.Common.Culture
{
  public static class CurrentUiCulture
  {
    public static CultureInfo CurrentThreadUiCulture
    {
      get { return Thread.CurrentThread.CurrentUICulture; }
      set
      {
        Thread.CurrentThread.CurrentUICulture = value;
        OnThreadCultureChanged(Thread.CurrentThread);
      }
    }

    private static void OnThreadCultureChanged(Thread currentThread)
    {
      ThreadCultureChanged?.Invoke(currentThread, CurrentThreadUiCulture);
    }

    public static event EventHandler<CultureInfo> ThreadCultureChanged;
  }

  internal class BlCulture : ICulture
  {
    public void ChangeCulture(CultureInfo cultureInfo)
    {
      BlCultureResources.ChangeCulture(cultureInfo);
    }
  }
}
