/*
 * Builds the paths of custom action request files, putting each file name inside the request file
 * path that the serializer reports for an installer.
 */
using System.IO;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;

namespace InstallerNetLib.Helpers
{
    public class CustomActionsHelper
    {

        private RequestFileSerializer _requestFileSerializer;
        /// <summary>
        /// The serializer is created on first use through the virtual factory, so a subclass can
        /// supply its own.
        /// </summary>
        private RequestFileSerializer RequestFileSerializer
        {
            get => _requestFileSerializer ?? (_requestFileSerializer = CreateRequestFileSerializer());
        }
        

        protected virtual RequestFileSerializer CreateRequestFileSerializer()
        {
            return new RequestFileSerializer();
        }


        public string GetProductRequestFileName(string installerCompactName, string productUniqueId, EnumCustomAction action)
        {
            // Spaces in productUniqueId are replaced with underscores, for example "My App" with
            // action X gives "DALTELIX-My_App_X.wxl". A null productUniqueId throws.
            return Path.Combine(RequestFileSerializer.GetRequestFilePath(installerCompactName), $"DALTELIX-{productUniqueId.Replace(' ', '_')}_{action}.wxl");
        }


        /// <summary>
        /// Uses one fixed file name per installer, unlike the per-product, per-action names above.
        /// </summary>
        public string GetBootstrapperRequestFileName(string installerCompactName)
        {
            return Path.Combine(RequestFileSerializer.GetRequestFilePath(installerCompactName), InstallerConstants.BootstrapperCustomActionRequestFileName);
        }
    }
}
