using System;

// ReSharper disable once CheckNamespace
namespace UavEscNetLib.Annotations
{
    /// <summary>
    /// This attribute is intended to mark publicly available API
    /// which should not be removed and so is treated as used.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute without a comment.
        /// </summary>
        public PublicAPIAttribute()
        {
        }

        /// <summary>
        /// The comment is accepted so callers can document the reason, but it is not stored.
        /// </summary>
        public PublicAPIAttribute(string comment)
        {
        }
    }

    /// <summary>
    /// Indicates that marked parameter should be evaluated
    /// immediately and should not be stored anywhere
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
        /// <summary>
        /// Parameterless; the attribute carries no data.
        /// </summary>
        public InstantHandleAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates that calling to a method has no observable side effects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
        /// <summary>
        /// Parameterless; the attribute carries no data.
        /// </summary>
        public PureAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates that marked element should be localized or internationalized
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Without an argument the element counts as requiring localization.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        public LocalizationRequiredAttribute(bool required)
        {
            // Setter is private, so the value is fixed once constructed.
            Required = required;
        }

        [UsedImplicitly]
        public bool Required { get; private set; }

        // ReSharper disable once SuspiciousTypeConversion.Global
        public override bool Equals(object obj)
        {
            // A null or any other type yields false rather than an exception.
            var attribute = obj as LocalizationRequiredAttribute;
            return attribute != null && attribute.Required == Required;
        }

        public override int GetHashCode()
        {
            // The hash comes from the base attribute, not from Required; keep it consistent with
            // Equals if either changes.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Indicates that the marked parameter holds the name of a parameter of the invoking method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that method is string formatter.
    /// <para>
    /// Method must have string parameter "format" or value provided to
    /// the formatParameterName parameter.
    /// </para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        public StringFormatMethodAttribute(string formatParameterName)
        {
            // Stored as given, with no check that the method has a parameter of this name.
            FormatParameterName = formatParameterName;
        }

        /// <value>
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </value>
        [UsedImplicitly]
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Specifies the base type required of the types the marked attribute is applied to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class,
        AllowMultiple = true)]
    [BaseTypeRequired(typeof (Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute(Type baseType)
        {
            // Held as a one-element array; AllowMultiple lets several required base types be
            // stated by applying the attribute repeatedly.
            BaseTypes = new[]{baseType};
        }

        public Type[] BaseTypes { get; private set; }
    }
}
