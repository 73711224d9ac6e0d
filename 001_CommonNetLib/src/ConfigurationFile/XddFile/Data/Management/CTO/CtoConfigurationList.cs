/*
 * Wraps a list of CTO configurations. The constructor keeps the caller's list object itself rather
 * than a copy, so adding to that list later changes what CtoConfigurations returns.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CTO
{
    public class CtoConfigurationList : ICtoConfigurationList
    {
        public CtoConfigurationList(List<ICtoConfiguration> ctoConfigurations)
        {
            CtoConfigurations = ctoConfigurations;
        }

        public List<ICtoConfiguration> CtoConfigurations { get; }
    }
}
