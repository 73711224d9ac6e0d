/*
 * Collects the condition children of a catalog node into a list of UseCaseCondition objects,
 * reading each one in turn. Read skips the inherited payload handling and goes straight to
 * ReadContent, so the media reader is only passed on to each condition.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using InstallerNetLib.Logging;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using static InstallerNetLib.Definitions.InstallerConstants;

namespace InstallerBL.Application.Metadata.Catalogs.Conditions
{
    /// <summary>
    /// Summary description for UseCaseConditions
    /// </summary>


    public class UseCaseConditions : PayloadElement
    {

        private List<UseCaseCondition> _conditionList;

        public UseCaseConditions(IErrorManagerEvents errorManagerEvents, BaseViewModel parent,
            IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
            // parent must not be null here, because its type is logged.
            WixLogger.Debug($"{GetType().Name}::{MethodBase.GetCurrentMethod().Name}", 
                $"Instantiates. Parent type: {parent.GetType()} {this}");
        }


        /// <summary>
        /// The list is created lazily on first access, so callers never see null.
        /// </summary>
        public List<UseCaseCondition> ConditionList => _conditionList ?? (_conditionList = new List<UseCaseCondition>());

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            if (node != null)
            {
                // Iterate throug list of conditions
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // Only direct children with exactly the condition tag name are read, and other
                    // children are ignored. Each call appends to the list without clearing it
                    // first, so reading twice gives duplicate entries.
                    if (childNode.Name == InstallerConditionTagname)
                    {
                        var condition = new UseCaseCondition(ErrorManagerEvents, MediaReader);
                        condition.Read(childNode);
                        ConditionList.Add(condition);
                    }
                }
            }

        }
    }
}
