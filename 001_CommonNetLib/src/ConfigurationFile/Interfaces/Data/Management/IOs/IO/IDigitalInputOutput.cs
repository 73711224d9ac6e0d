/*
 * Bidirectional digital I/O. In place of functionality selection or state it carries an IDirection
 * with input and output options, plus polarity and mask references.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO
{
    public interface IDigitalInputOutput
    {
        string UniqueId { get; }
        string Id { get;}
        List<ILabel> Labels { get;  }
        IDirection Direction { get;  }
        IPolarity Polarity { get;   }
        IMask Mask { get;}
    }
}
