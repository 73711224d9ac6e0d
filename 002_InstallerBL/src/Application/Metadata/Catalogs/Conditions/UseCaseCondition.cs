/*
 * Reads one condition element: a required uniqueId, the condition content, and an optional
 * localized reason. Content comes from a content attribute, or from the element's text when that
 * attribute is missing or empty. Read replaces the inherited payload flow, so no payload is looked
 * up. After reading, Reason follows UI culture changes through the same ConditionReason instance.
 */
using System.Globalization;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Conditions
{
   /// <summary>
   /// Summary description for UseCaseCondition.
   /// </summary>

   public class UseCaseCondition : PayloadElement
   {

      private readonly ConditionReason _conditionReason;

      public UseCaseCondition(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader)
          : base(errorManagerEvents, mediaReader)
      {
         // The reason reader is created without a parent. It is reused both by Read and by the
         // culture-change handler.
         _conditionReason = new ConditionReason(errorManagerEvents, mediaReader);
         RegisterEvents();
      }

      public string UniqueId { get; set; }

      public string Content { get; set; }


      /// <summary>
      /// Reason is read as curent ui thread culture.
      /// </summary>
      public string Reason { get; set; }


      public override void Read(XmlNode node)
      {
         if (node != null)
         {
            if (node.Attributes != null)
            {
               // A missing uniqueId throws, with "Condition" as the identity in the message.
               UniqueId = FindRequiredXmlNodeAttributeInnerXmlStringValue("Condition", node, "uniqueId");
               if (FindXmlNodeAttributeInnerTextStringValue(node, "content", out string content))
               {
                  Content = content;
               }
            }

            // The fallback InnerText concatenates the text of all descendants, so it also includes
            // the text of a Reason child if one is present.
            if (string.IsNullOrEmpty(Content))
            {
               Content = node.InnerText;
            }

            // This XPath matches only a direct child named exactly "Reason", and only the first
            // such child.
            var conditionReasonNode = node.SelectSingleNode("Reason");
            if (conditionReasonNode != null)
            {
               _conditionReason.Read(conditionReasonNode);
               Reason = _conditionReason.FindLabel(CurrentUiCulture.CurrentThreadUiCulture);
            }
         }
      }

      private void RegisterEvents()
      {
         CurrentUiCulture.ThreadCultureChanged += delegate (object sender, CultureInfo info) {
            string reason = _conditionReason.FindLabel(CurrentUiCulture.CurrentThreadUiCulture);
            // As with the title, a culture without a reason label keeps the previously shown
            // reason.
            if (!string.IsNullOrEmpty(reason))
            {
               Reason = reason;
            }
         };
      }
   }
}
