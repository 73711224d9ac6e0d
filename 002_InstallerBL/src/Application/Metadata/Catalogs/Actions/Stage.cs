/*
 * Decides whether a launch action is allowed by a free-text list of action words held in Content.
 * A null or empty Content allows every action. Otherwise the text is lowercased and split on
 * semicolons, commas and spaces. Uninstall matches "uninstall", "remove", "any" or "all", and
 * Install or Modify match "install", "modify", "any" or "all". Any other action is refused.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Metadata.Catalogs.Actions
{
    public class Stage
    {
        public Stage(string content)
        {
            Content = content;
        }

        public string Content { get; set; }

        public bool IsSupportedInLaunchAction(LaunchAction launchAction)
        {
            bool result = true;

            // No Content means no restriction, so every launch action returns true here, including
            // ones the switch below does not list.
            if (string.IsNullOrEmpty(Content) == false)
            {
                result = false;

                // Example: "Install, Modify" lowercases and splits into "install", "", "modify";
                // the empty piece from the adjacent comma and space never matches a keyword.
                string[] splittedAction = Content.ToLower().Split(new char[] { ';', ',', ' ' });
                switch (launchAction)
                {
                    case LaunchAction.Uninstall:
                        foreach (var item in splittedAction)
                        {
                            if (item == "uninstall" || item == "remove" || item == "any" || item == "all")
                            {
                                result = true;
                                break;
                            }
                        }

                        break;
                    case LaunchAction.Install:
                    case LaunchAction.Modify:
                        foreach (var item in splittedAction)
                        {
                            if ( item == "install" || item == "modify" || item == "any" || item == "all")
                            {
                                result = true;
                                break;
                            }
                        }
                        break;
                    // With non-empty Content, any other launch action keeps result false.
                    default:
                        break;
                }
            }

            return result;
        }

        public override string ToString()
        {
            return "Content " + Content;
        }
    }
}
