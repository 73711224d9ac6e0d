/*
 * Holds the label children of one node and picks the text that fits a culture. ReadContent clears
 * LabelList before reading, so reading the same object again replaces the labels instead of adding
 * to them. The two constructors differ only in whether a parent is passed to the base.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Conditions
{
    /// <summary>
    /// The label children of a node, one per language: <c>&lt;label lang="en"&gt;Text&lt;/label&gt;</c>.
    /// </summary>
    public class Labels : PayloadElement
    {
        public Labels(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader)
            : base(errorManagerEvents, mediaReader)
        {
        }

        public Labels(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public List<Label> LabelList { get; } = new List<Label>();

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            LabelList.Clear();
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Only children with the label tag name are read. Text, comments and other
                // elements are skipped, and labels keep their document order.
                if (childNode.Name == InstallerConstants.InstallerCatalogLabelTagname)
                {
                    var label = new Label(ErrorManagerEvents, this, MediaReader);
                    label.Read(childNode);
                    LabelList.Add(label);
                }
            }
        }

        /// <summary>
        /// The label of the culture ("de-DE"), else of its language ("de"), else of the default
        /// language; empty when there is none.
        /// </summary>
        public string FindLabel(CultureInfo culture)
        {
            // Each step takes the first match in document order, and names are compared ignoring
            // case. Example: for culture de-AT with labels "de" and "en", no label matches
            // "de-AT", so the second step matches "de" through TwoLetterISOLanguageName. With a
            // null culture both names are null, and string.Equals then matches only a label whose
            // Lang is null.
            Label label = LabelList.Find(l => string.Equals(l.Lang, culture?.Name, StringComparison.OrdinalIgnoreCase))
                          ?? LabelList.Find(l => string.Equals(l.Lang, culture?.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                          ?? LabelList.Find(l => l.DefaultLanguage());
            // A found label with null Content also gives an empty string, so callers never receive
            // null.
            return label?.Content ?? string.Empty;
        }
    }
}
