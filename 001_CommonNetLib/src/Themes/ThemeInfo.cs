using System.Windows;

// Themes/Generic.xaml is the assembly's theme dictionary: the styles and strings the views name.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
