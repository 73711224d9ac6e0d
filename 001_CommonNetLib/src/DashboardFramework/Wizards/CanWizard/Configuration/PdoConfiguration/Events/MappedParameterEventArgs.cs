/*
 * Event data carrying a mappable parameter and, optionally, the PDO it belongs to and a
 * first-parameter flag. Each constructor fixes these values; the private setters keep them
 * unchanged after that.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Events
{
    using System;

    public class MappedParameterEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Leaves Pdo null and FirstParameter false.
        /// </summary>
        public MappedParameterEventArgs(PdoMappableParameter parameter)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// Leaves FirstParameter false.
        /// </summary>
        public MappedParameterEventArgs(Pdo.Pdo pdo, PdoMappableParameter parameter)
        {
            this.Pdo = pdo;
            Parameter = parameter;
        }

        public MappedParameterEventArgs(Pdo.Pdo pdo, PdoMappableParameter parameter, bool firstParameter)
        {
            this.Pdo = pdo;
            Parameter = parameter;
            FirstParameter = firstParameter;
        }

        #endregion
        #region Properties

        public Pdo.Pdo Pdo { get; private set; }

        public PdoMappableParameter Parameter { get; private set; }

        /// <summary>
        /// True only when the three-argument constructor was given true.
        /// </summary>
        public bool FirstParameter { get; private set; } 
        
        #endregion
    }
}
