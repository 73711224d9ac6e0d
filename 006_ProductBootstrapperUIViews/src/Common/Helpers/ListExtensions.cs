/*
 * Joins the list's entries with Environment.NewLine; an empty list gives an empty string, and a
 * null entry counts as empty.
 */
using System;
using System.Collections.Generic;

namespace ProductBootstrapperUI.Views.Common.Helpers
{
    public static class ListExtensions
    {
        /// <summary>
        /// The entries one per line.
        /// </summary>
        public static string ConvertToMultilineString(this List<string> lines)
        {
            return string.Join(Environment.NewLine, lines);
        }
    }
}
