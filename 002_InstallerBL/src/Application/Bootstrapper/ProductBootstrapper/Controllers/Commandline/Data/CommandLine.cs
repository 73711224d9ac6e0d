/*
 * Rebuilds the process arguments by joining apostrophe-quoted pieces back into single arguments,
 * rejects the whole set if any argument looks malformed, and then hands the result out one at a
 * time. The constructor runs the repair once and stores the array. GetNext and EndOfArguments
 * share a cursor that only moves forward, so each surviving argument is returned once, in order.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Data
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using InstallerInterfacesNetLib.WindowsInstaller;

    public class CommandLine : ICommandLine
    {
        /// <summary>
        /// Grouping marker: an argument that starts with it opens a group, and a later argument
        /// that ends with it closes the group.
        /// </summary>
        private const string Apostrophe = "'";
        /// <summary>
        /// Read cursor for GetNext; it starts at zero and is only ever incremented.
        /// </summary>
        private int _index;

        public CommandLine(string[] arguments)
        {
            _index = 0;
            Arguments = FixArgumentEncoding(arguments);
        }

        public string[] Arguments { get; }

        /// <summary>
        /// Also true when repair rejected the input, because Arguments is then an empty array.
        /// </summary>
        public bool EndOfArguments => Arguments == null || _index < 0 || _index >= Arguments.Length;

        /// <summary>
        /// Walks the arguments with one open-group flag; the branch order decides each case.
        /// Example: ["'C:\Program", "Files\x'", "/q"] opens a group with "C:\Program", closes it
        /// with " Files\x", and then keeps "/q" alone, giving ["C:\Program Files\x", "/q"].
        /// </summary>
        private string[] FixArgumentEncoding(string[] arguments)
        {
            bool apostropheStarted = false;
            bool allArgumentsValid = true;
            StringBuilder concatenatedString = new StringBuilder();
            var validArguments = new List<string>();

            foreach (string argument in arguments)
            {
                // A self-contained quoted argument longer than two characters is unwrapped and
                // kept alone, so "'x'" becomes "x". The shorter "''" fails the length test and
                // opens a group instead.
                if (IsArgumentWrappedWithCompleteSetOfApostrophes(argument))
                {
                    allArgumentsValid &= ValidateSingleArgument(validArguments, RemoveWrappingApostrophes(argument));
                }
                else if (IsArgumentNotWrappedWithApostrophe(apostropheStarted, argument))
                {
                    allArgumentsValid &= ValidateSingleArgument(validArguments, argument);
                }
                else if (IsArgumentStartingWithApostrophe(apostropheStarted, argument))
                {
                    apostropheStarted = true;
                    // A fresh builder per group keeps text from an earlier group out of this one.
                    concatenatedString = new StringBuilder();
                    AddLeadingArgument(concatenatedString, argument);
                }
                else if (IsArgumentContinuingAnApostrophe(apostropheStarted, argument))
                {
                    AddArgumentInBetween(concatenatedString, argument);
                }
                else if (IsArgumentEndingAnApostrophe(apostropheStarted, argument))
                {
                    AddTrailingArgument(concatenatedString, argument);
                    allArgumentsValid &= ValidateSingleArgument(validArguments, concatenatedString.ToString());
                    apostropheStarted = false;
                }
            }

            // A group that is never closed is still validated and kept with the text collected so
            // far.
            if (apostropheStarted)
            {
                allArgumentsValid &= ValidateSingleArgument(validArguments, concatenatedString.ToString());
            }

            // A single malformed argument discards every argument, so the result is empty rather
            // than partial.
            if (!allArgumentsValid)
            {
                validArguments = new List<string>();
            }

            return validArguments.ToArray();
        }
        
        private void AddLeadingArgument(StringBuilder concatenatedString, string argument)
        {
            // Drops only the opening apostrophe.
            concatenatedString.Append(argument.Substring(1));
        }

        private void AddArgumentInBetween(StringBuilder concatenatedString, string argument)
        {
            // Restores the single space at which the argument list was split.
            concatenatedString.Append(" " + argument);
        }

        private void AddTrailingArgument(StringBuilder concatenatedString, string argument)
        {
            // Drops the closing apostrophe and restores the separating space.
            concatenatedString.Append(" " + argument.Substring(0, argument.Length - 1));
        }
        
        private string RemoveWrappingApostrophes(string argument)
        {
            string trimmedArgument = argument;
            if (IsArgumentWrappedWithCompleteSetOfApostrophes(argument))
            {
                trimmedArgument = argument.Substring(1, argument.Length - 2);
            }

            return trimmedArgument;
        }
        
        /// <summary>
        /// Adds the argument only when it passes the check, and returns the verdict so the caller
        /// can AND it into its overall result.
        /// </summary>
        private bool ValidateSingleArgument(List<string> arguments, string encodedArgument)
        {
            bool argumentValid = !IsCommandLineMalformed(encodedArgument);
            if (argumentValid)
            {
                arguments.Add(encodedArgument);
            }

            return argumentValid;
        }
        
        private bool IsArgumentEndingAnApostrophe(bool apostropheStarted, string argument)
        {
            return apostropheStarted && argument.EndsWith(Apostrophe);
        }
        
        private bool IsArgumentContinuingAnApostrophe(bool apostropheStarted, string argument)
        {
            return apostropheStarted && !argument.EndsWith(Apostrophe);
        }
        
        private bool IsArgumentStartingWithApostrophe(bool apostropheStarted, string argument)
        {
            return !apostropheStarted && argument.StartsWith(Apostrophe);
        }
           
        private bool IsArgumentNotWrappedWithApostrophe(bool apostropheStarted, string argument)
        {
            return !apostropheStarted && !argument.StartsWith(Apostrophe);
        }

        private bool IsArgumentWrappedWithCompleteSetOfApostrophes(string argument)
        {
            // The length test keeps a lone "'" or "''" from being treated as a complete pair.
            return argument.StartsWith(Apostrophe) && argument.EndsWith(Apostrophe) && argument.Length > 2;
        }
        
        /// <summary>
        /// Malformed means a space exists and the first quote-space pair comes after the first
        /// space. `a "b" c` has its first space at index 1 and `" ` at 4, so it is rejected. `"a"
        /// b` has `" ` at 2 and its first space at 3, so it passes.
        /// </summary>
        private bool IsCommandLineMalformed(string encodedArgument)
        {
            int firstSpaceIndex = encodedArgument.IndexOf(" ", StringComparison.InvariantCultureIgnoreCase);
            bool quoteFollowedBySpace = encodedArgument.Contains("\" ");
            int indexOfQuotedSpace = encodedArgument.IndexOf("\" ", StringComparison.InvariantCultureIgnoreCase);
            return quoteFollowedBySpace && indexOfQuotedSpace > firstSpaceIndex && firstSpaceIndex > -1;
        }
        
        /// <summary>
        /// Returns null once the cursor is past the end; otherwise returns the current argument and
        /// advances.
        /// </summary>
        public string GetNext()
        {
            string nextArg = null;
            if (Arguments != null && _index >= 0 && _index < Arguments.Length)
            {
                nextArg = Arguments[_index++];
            }

            return nextArg;
        }
    }
}
