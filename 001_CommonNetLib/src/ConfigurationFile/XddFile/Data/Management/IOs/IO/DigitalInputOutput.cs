/*
 * Holds a digital input/output entry: its identifiers, labels, and its direction, polarity and
 * mask objects. Unlike the one-way digital types, it carries no functionality selection,
 * functionality state or state. All values come in through the constructor and are stored without
 * checks.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class DigitalInputOutput : IDigitalInputOutput
    {
        /// <summary>
        /// Each argument is stored as is. The setters are private, so these assignments are the
        /// only writes in the class.
        /// </summary>
        public DigitalInputOutput(string uniqueId, string id, List<ILabel> labels, IDirection direction, IPolarity polarity, IMask mask)
        {
            this.UniqueId = uniqueId;
            this.Id = id;
            this.Labels = labels;
            this.Direction = direction;
            this.Polarity = polarity;
            this.Mask = mask;
        }

        #region IDigitalInputOutput Members

        public string UniqueId { get; private set; }

        public string Id { get; private set; }
        
        /// <summary>
        /// The caller's list itself is stored, so later changes made through the caller's reference
        /// appear here.
        /// </summary>
        public List<ILabel> Labels { get; private set; }

        public IDirection Direction { get; private set; }

        public IPolarity Polarity { get; private set; }

        public IMask Mask { get; private set; }

        #endregion
    }
}
