/*
 * Keeps the saved state of one language, an identifier and an active flag, and moves it between
 * memory and XML the same way as the component state. Read takes both attributes from a node, and
 * Write emits one element with them. The IsActive setter logs every real change, so construction
 * and reading are logged too.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState
{
    public class LanguageState : InstallationStateBase
    {
        private const string UniqueIdAttributeName = "uniqueID"; // This must be lower-case-u! :-(  #3479
        private const string IsActiveAttributeName = "IsActive";

        public string AObjectId { get { return _aObjectId??"null";} }
        public string UniqueId { get { return _uniqueId ?? "null"; } private set { _uniqueId = value; } }

        public bool IsActive
        {
            get { return _isActive; }
            // Only a change is logged and stored. For example, a new instance starts false, so
            // LanguageState("x", true) logs a change from False to True, while passing false logs
            // nothing.
            set
            {
                if (_isActive != value)
                {
                    WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, String.Format(" is changing from {0} to {1}. UniqueId = {2}  ObjId = {3}", _isActive, value, UniqueId, _aObjectId));
                    _isActive = value;
                }
            }
        }

        private string _uniqueId;
        private readonly string _aObjectId;
        private bool _isActive;

        public LanguageState()
        {
            _aObjectId = System.Guid.NewGuid().ToString();
        }


        public LanguageState(string uniqueId, bool isActive)
        {
            _aObjectId = System.Guid.NewGuid().ToString();
            UniqueId = uniqueId;
            IsActive = isActive;
        }


        public void Read(XmlNode node)
        {
            _uniqueId = node.Attributes?[UniqueIdAttributeName]?.Value;
            // Going through the setter means a read that flips the flag is logged with its old and
            // new value.
            IsActive = ReadBoolFromXmlNodeAttribute(node, IsActiveAttributeName);
        }


        public void Write(XmlTextWriter writer)
        {
            writer.WriteStartElement(InstallerConstants.ProductStateLanguageStateTagname);

            // An unset identifier is written as the text "null" by the UniqueId getter.
            writer.WriteAttributeString(UniqueIdAttributeName, UniqueId);
            writer.WriteAttributeString(IsActiveAttributeName, IsActive.ToString().ToLower()); //parser erwartet lowercase bool var name

            writer.WriteEndElement();
        }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("LanguageState: ");
            sb.Append("uniqueId ='" + UniqueId + "' ");
            sb.Append(string.Format("IsActive ='{0}'  ", IsActive));
            sb.Append("AObject= " + AObjectId + " ");
            return sb.ToString();
        }
    }
}
