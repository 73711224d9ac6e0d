/*
 * Recognizes commands among command-line arguments that start with "-" or "/", matching
 * case-insensitively by prefix, and reads the value that follows a command.
 * ArgumentContainsCommand holds the matching rule, and the two lookups apply it to each argument
 * in turn.
 */
using System;
using System.Collections.Generic;
using InstallerNetLib.Common;

namespace InstallerNetLib.Helpers
{
    public static class CommandLineHelper
    {
        /// <summary>
        /// Returns false for a null array or a blank command; null elements inside the array simply
        /// never match.
        /// </summary>
        public static bool ArgumentsContainCommand(string[] commandLineArgs, string command)
        {
            bool isContainingCommand = false;
            if ( commandLineArgs != null && !string.IsNullOrWhiteSpace(command) )
            {
                foreach ( string argument in commandLineArgs )
                {
                    if ( ArgumentContainsCommand(argument, command) )
                    {
                        isContainingCommand = true;
                        break;
                    }
                }
            }

            return isContainingCommand;
        }


        /// <summary>
        /// Returns the element argumentIndex places after the first matching command that has that
        /// many followers, otherwise an empty string. For {"/log", "out.txt"}, command "log" and
        /// index 1, the match is at 0 and 0 + 1 &lt; 2, so "out.txt" is returned; index 0 returns
        /// "/log" itself.
        /// </summary>
        public static string GetCommandArgument(string[] commandLineArgs, string command, int argumentIndex)
        {
            string commandArgument = string.Empty;
            if ( commandLineArgs != null && !string.IsNullOrWhiteSpace(command) )
            {
                for ( int index = 0; index < commandLineArgs.Length; index++ )
                {
                    if ( ArgumentContainsCommand(commandLineArgs[index], command) && commandLineArgs.Length > index + argumentIndex )
                    {
                        commandArgument = commandLineArgs[index + argumentIndex];
                        break;
                    }
                }
            }

            return commandArgument;
        }


        public static bool ArgumentContainsCommand(string argument, string command)
        {
            bool hasCommand = false;
            if ( argument != null && command != null )
            {
                foreach ( string prefix in GetListOfCommandPrefixes() )
                {
                    // Only trailing whitespace is trimmed and the test is StartsWith, so "/quiet "
                    // and "-QUIETMODE" both match "quiet", but " /quiet" does not.
                    string commandPrefixed = prefix + command.TrimEnd();
                    if ( argument.TrimEnd().StartsWith(commandPrefixed, StringComparison.InvariantCultureIgnoreCase) )
                    {
                        hasCommand = true;
                        break;
                    }
                }
            }

            return hasCommand;
        }

        public static bool IsStartingWithCommandPrefix(string argument)
        {
            var isStartingWithCommandPrefix = false;
            foreach ( string prefix in GetListOfCommandPrefixes() )
            {
                // Unlike the command match, whitespace is trimmed on both sides here; a null
                // argument throws.
                if ( argument.Trim().StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase) )
                {
                    isStartingWithCommandPrefix = true;
                    break;
                }
            }

            return isStartingWithCommandPrefix;
        }


        private static List<string> GetListOfCommandPrefixes()
        {
            return new List<string> {"-", "/"};
        }
    }
}
