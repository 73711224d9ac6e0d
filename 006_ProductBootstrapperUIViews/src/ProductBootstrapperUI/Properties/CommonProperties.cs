using System;
// ReSharper disable InconsistentNaming

namespace ProductBootstrapperUI.Properties
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0x0,
        Read = 0x1,
        ModifyExistingContent = 0x2,
        /// <summary>
        /// Includes the ModifyExistingContent bit, so testing for ModifyExistingContent also
        /// matches UpdatedContent.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 0x4
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines bits 1, 2 and 4 into 7. InstantiatedNoFixedConstructorSignature is excluded.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Only entity marked with attribute considered used.</summary>
        Access = 0x1,
        /// <summary>Indicates symbol is assigned with a value, but a symbol is not used explicitly.</summary>
        Assign = 0x2,
        /// <summary>Indicates implicit instantiation of a type with fixed constructor signature. That means a type is instantiated by marked constructor without parameters.</summary>
        InstantiatedWithFixedConstructorSignature = 0x4,
        /// <summary>Indicates implicit instantiation of a type.</summary>
        InstantiatedNoFixedConstructorSignature = 0x8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 0x1,
        Members = 0x2,
        /// <summary>
        /// Value 3, covering both the symbol and its members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
