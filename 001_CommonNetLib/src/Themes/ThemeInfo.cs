using System.Windows;

// Themes/Generic.xaml is the assembly's theme dictionary: the default styles of the controls that set
// DefaultStyleKey.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
