/*
 * A condition-reason catalog element, built on Labels by passing its error events, optional parent
 * and media reader straight to the base constructors, with no behaviour of its own.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Conditions
{
    /// <summary>
    /// Everything this type does comes from Labels; only the constructor overloads are declared
    /// here.
    /// </summary>
    public class ConditionReason : Labels
    {
        public ConditionReason(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader)
            : base(errorManagerEvents, mediaReader)
        {
        }

        public ConditionReason(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }
    }
}
