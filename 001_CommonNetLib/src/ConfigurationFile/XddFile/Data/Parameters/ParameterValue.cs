/*
 * Represents a parameter value in one of three forms, chosen by which constructor is called:
 * literal content with an encoding, a reference to a parameter plus a structure variable, or a
 * math function. Every form also carries a multiplier, an offset and an optional user message. The
 * properties that belong to the other two forms stay null, so a reader has to check which one is
 * set.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    /// <summary>
    /// Marked for binary serialization. Serializing only succeeds if the objects behind the
    /// interface-typed properties are serializable too.
    /// </summary>
    [Serializable]
    public class ParameterValue : IParameterValue
    {
        #region Properties
        public String Content { get; }
        public String Encoding { get; }
        public IDataElementReference ParameterReference { get; }
        public IDataElementReference StructureVariableReference { get; }
        public IMathFunction MathFunction { get; }
        public Double Multiplier { get; }
        public Double Offset { get; }
        public IUserMessage UserMessage { get; }
        #endregion Properties

        #region Life-cycle
        /// <summary>
        /// Literal form: ParameterReference, StructureVariableReference and MathFunction stay null.
        /// If multiplier and offset are left out, they are 1 and 0.
        /// </summary>
        public ParameterValue(String value, String encoding, Double multiplier = 1, Double offset = 0, IUserMessage userMessage = null)
        {
            Content = value;
            Encoding = encoding;
            Multiplier = multiplier;
            Offset = offset;
            UserMessage = userMessage;
        }

        /// <summary>
        /// Reference form: Content, Encoding and MathFunction stay null. Either reference may
        /// itself be null, since neither is checked.
        /// </summary>
        public ParameterValue(IDataElementReference parameterEntryEntryReference, IDataElementReference structStructVariableReference,
            Double multiplier = 1, Double offset = 0, IUserMessage userMessage = null)
        {
            ParameterReference = parameterEntryEntryReference;
            StructureVariableReference = structStructVariableReference;
            Multiplier = multiplier;
            Offset = offset;
            UserMessage = userMessage;
        }

        /// <summary>
        /// Function form: Content, Encoding and both references stay null, so only MathFunction
        /// names the source of the value.
        /// </summary>
        public ParameterValue(IMathFunction mathFunction, Double multiplier = 1, Double offset = 0, IUserMessage userMessage = null)
        {
            MathFunction = mathFunction;
            Multiplier = multiplier;
            Offset = offset;
            UserMessage = userMessage;
        }
        #endregion Life-cycle
    }
}
