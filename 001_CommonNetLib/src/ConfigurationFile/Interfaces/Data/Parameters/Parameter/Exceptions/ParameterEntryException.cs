/*
 * Exception subclass that carries only a message, which is passed unchanged to the base Exception
 * constructor.
 */
using System;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Parameter.Exceptions
{
    public class ParameterEntryException : Exception
    {
        public ParameterEntryException(string message) : base(message)
        {
        }
    }
}
