using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Flags;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Flags
{
    /// <summary>
    /// Defines the controllers the parameter is associated with.
    /// </summary>
    [Serializable]
    public class ControllerFlag : IController
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Controller type.</param>
        /// <param name="restriction">Restriction of the controller.</param>
        public ControllerFlag(ControllerType type, Restriction restriction)
        {
            // Both values are passed as they are and neither can be null. No combination of
            // controller type and restriction is rejected here.
            Type = type;
            Restriction = restriction;
        }

        #region Implementation of IController

        /// <summary>
        /// Controller type.
        /// </summary>
        public ControllerType Type { get; }

        /// <summary>
        /// Restriction of the controller.
        /// </summary>
        public Restriction Restriction { get; }

        #endregion
    }
}
