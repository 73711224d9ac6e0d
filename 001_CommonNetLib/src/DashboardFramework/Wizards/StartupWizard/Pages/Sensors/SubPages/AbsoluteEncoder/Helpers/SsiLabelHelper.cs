/*
 * Strips a leading "SSI" from a label, trims what remains and upper-cases its first character.
 * Labels without that prefix come back unchanged.
 */
using System;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.Helpers
{
    public static class SsiLabelHelper
    {
        public static string RemoveSSIprefix(string label)
        {
            const string ssi = "SSI";
            // StartsWith with a string argument is case-sensitive and culture-sensitive, so "ssi"
            // is not stripped. A null label throws.
            if (label.StartsWith(ssi))
            {
                // Remove prefix "SSI"
                label = label.Remove(0, ssi.Length);

                // Remove unwanted white spaces
                label = label.Trim();

                // Label should always start with an uppercase character
                if (label.Length > 0)
                {
                    // Example: "SSI  refresh rate" becomes "refresh rate" after the removal and
                    // trim, then "Refresh rate". ToUpper uses the current culture.
                    Char ch = label.ToUpper()[0];
                    label = label.Remove(0, 1);
                    label = label.Insert(0, Convert.ToString(ch));
                }
            }

            return label;
        }
    }
}
