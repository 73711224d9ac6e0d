using System;
using System.Windows;

namespace CommonNetLib.Common
{
    /// <summary>
    /// The string resources of CommonNetLib.Themes.ResourceKeys, shared by all view models and
    /// loaded once from Themes/StringResources.xaml.
    /// </summary>
    public static class ResourceDictionaries
    {
        private static readonly Lazy<ResourceDictionary> Dictionary = new Lazy<ResourceDictionary>(
            () => new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/StringResources.xaml", UriKind.Relative) });

        public static ResourceDictionary ResourceDictionary => Dictionary.Value;
    }
}
