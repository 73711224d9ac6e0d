/*
 * Builds installer command-line text. It quotes and escapes single arguments, joins argument
 * arrays, and appends /token switches with zero, one or two encoded arguments. A switch is
 * appended only when the token does not already appear as /token or -token, and the Add methods
 * change the caller's string through ref.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace InstallerNetLib.Commandline
{
    public static class Tokenizer
    {
        /// <summary>
        /// Example: args "/quiet", token "log", argument "C:\a b.txt" gives /quiet /log "C:\a
        /// b.txt". A blank argument adds nothing, not even the token.
        /// </summary>
        public static void AddMissingTokenWithOneArgument(string token, string argument, ref string args)
        {
            if (!IsTokenAlreadyAdded(args, token))
            {
                if (!string.IsNullOrWhiteSpace(argument))
                {
                    args = args + " /" + token + " " + EncodeParameterArgument(argument);
                }
            }
        }

        public static void AddMissingTokenWithTwoArguments(string token, string argument1, string argument2, ref string args)
        {
            if (!IsTokenAlreadyAdded(args, token))
            {
                if (!string.IsNullOrWhiteSpace(argument1) && !string.IsNullOrWhiteSpace(argument2))
                {
                    args = args + " /" + token + " " + EncodeParameterArgument(argument1) + " " + EncodeParameterArgument(argument2);
                }
            }
        }

        public static string FormatCommandLine(string[] commandLineArgs)
        {
            var commandLineString = new StringBuilder();

            // A null or empty array yields an empty string; otherwise every argument, including
            // the last, is followed by one space.
            if (commandLineArgs?.Any() ?? false)
            {
                foreach (var argument in commandLineArgs)
                {
                    //joins an array of arguments into a single string, encoding each argument
                    commandLineString.Append(EncodeParameterArgument(argument) + " ");
                }
            }

            return commandLineString.ToString();
        }

        /// <summary>
        /// Null or empty becomes a pair of quotes so the argument still takes a position. A
        /// backslash run before a quote is doubled and the quote escaped, so a\"b becomes a\\\"b.
        /// Text with whitespace is quoted with trailing backslashes doubled, so C:\my dir\ becomes
        /// "C:\my dir\\" and the closing quote stays unescaped.
        /// </summary>
        private static string EncodeParameterArgument(string original)
        {
            if (string.IsNullOrEmpty(original))
            {
                return "\"\"";
            }

            // Replaces every occurrence of a " with a \"
            string encodedArgument =  Regex.Replace(original, @"(\\*)" + "\"", @"$1\$0");

            // Wraps an argument containing whitespace in quotes, doubling trailing backslashes
            return Regex.Replace(encodedArgument, @"^(.*\s.*?)(\\*)$", "\"$1$2$2\"");
        }

        public static void AddMissingTokenIfNeeded(string token, ref string args)
        {
            if (!IsTokenAlreadyAdded(args, token))
            {
                args = args + " /" + token;
            }
        }

        /// <summary>
        /// Plain substring test on lowercased args, so token "log" also matches "/logfile". Since
        /// only args is lowercased, an upper-case token never matches, and args must not be null.
        /// </summary>
        public static bool IsTokenAlreadyAdded(string args, string token)
        {
            return args.ToLower().Contains("/" + token)
                   || args.ToLower().Contains("-" + token);
        }
    }
}
