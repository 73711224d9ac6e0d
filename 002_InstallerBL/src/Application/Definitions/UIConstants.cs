namespace InstallerBL.Application.Definitions
{
  public static class UIConstants
  {
    private static string InstallerBLName => "InstallerBL";

    private static string PackPrefix => "pack://application:,,,/" + InstallerBLName + ";component/";

    private static string ComponentPrefix => "/" + InstallerBLName + ";component/";

    public static string ErrorIconName => PackPrefix + "Resources/error_32.png";

    public static string WarningIconName => PackPrefix + "Resources/warning_32.png";

    public static string InformationIconName => PackPrefix + "Resources/information_32.png";

    public static string CloseIconName => PackPrefix + "Resources/close.png";

    public static string RotateClockwiseIconName => PackPrefix + "Resources/rotate-clockwise.png";

    public static string DravovanLogoName => PackPrefix + "Resources/dravovan_logo.png";

    private static string ResourceDictionarySubPath => "Views/Themes/ResourceDictionary.xaml";

    public static string ResourceDictionaryUrl => PackPrefix + ResourceDictionarySubPath;

    public static string ResourceDictionaryComponent => ComponentPrefix + ResourceDictionarySubPath;

    /// <summary>
    /// The names below have no prefix and are not pack URIs, except LicenseTextFile.
    /// </summary>
    public static string ExplorerProcessName => "explorer.exe";

    public static string HelpTextFile => "Help.txt";

    public static string LicenseTextFile => PackPrefix + "Resources/EULA.rtf";

    public static string TagToReplaceInLicenseText => "SOFTWARE_UNDER_LICENSE";

    public static string DefaultProductName => "SOFTWARE";

  }
}
