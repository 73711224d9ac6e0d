using System;

namespace UavEscNetLib.Annotations
{
    /// <summary>
    /// Marks a symbol as used implicitly (for example through reflection), so it is not reported as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
        public UsedImplicitlyAttribute()
        {
            UseKindFlags = ImplicitUseKindFlags.Default;
            TargetFlags = ImplicitUseTargetFlags.Default;
        }

        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// On an attribute class: whatever that attribute marks counts as used implicitly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.GenericParameter)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        public MeansImplicitUseAttribute()
        {
            UseKindFlags = ImplicitUseKindFlags.Default;
            TargetFlags = ImplicitUseTargetFlags.Default;
        }

        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }
}
