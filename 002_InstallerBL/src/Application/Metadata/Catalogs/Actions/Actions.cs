/*
 * Reads the "Action" children of a node into ActionList and then, for a given LaunchAction, runs
 * Install or Uninstall on each action's linked MsiPackage when the action's stage allows it. When
 * the package is missing or the stage rejects the launch action, it raises an error through
 * ErrorManagerEvents instead. ActionList is created only in ReadActions, so Read must be called
 * before InstallActions or ToString. Each decision is logged through WixLogger with the calling
 * class and method name.
 */
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;

using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;

namespace InstallerBL.Application.Metadata.Catalogs.Actions
{
    public class Actions : UseCaseCatalogElement
    {
        public Actions(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public List<Action> ActionList { get; set; }

        public override void Read(XmlNode node)
        {
            this.ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            this.ReadActions(node);
        }

        #region private read methods
        private void ReadActions(XmlNode node)
        {
            // A fresh list is created on each read, so calling Read again replaces the earlier
            // actions instead of adding to them.
            this.ActionList = new List<Action>();

            foreach (XmlNode childNode in node.ChildNodes)
            {
                // The element name comparison is case-sensitive, and any other child elements are
                // ignored.
                if (childNode.Name == "Action")
                {
                    Action action = new Action(this.ErrorManagerEvents, this, this.MediaReader);
                    action.Read(childNode);
                    // An action is added only when FindElementInList yields null for its UniqueId,
                    // so of two Action elements sharing a UniqueId only the one read first is
                    // added.
                    if (this.FindElementInList(this.ActionList, action.UniqueId) == null)
                    {
                        this.ActionList.Add(action);
                    }
                }
            }
        }
        #endregion

        #region action methods
        public void InstallActions(LaunchAction launchAction)
        {
            // The method name is only used to build log and error text; the null-conditional
            // guards against GetCurrentMethod returning null.
            string methodName = MethodBase.GetCurrentMethod()?.Name;
            this.LogMessageInstallActions(methodName, launchAction);

            foreach (Action action in this.ActionList)
            {
                MsiPackage package = action.MsiPackage;
                // This defaults to true, so an action without a Stage runs for every launch action
                // (after logging that its stage is null).
                bool launchStageSupported = true;

                if (action.Stage != null)
                {
                    launchStageSupported = action.Stage.IsSupportedInLaunchAction(launchAction);
                }
                else
                {
                    this.LogMessageLaunchStageIsNull(methodName, action);
                }

                this.LogMessageLaunchStageSupported(methodName, launchAction, action, launchStageSupported);

                // Repair and Modify both map to package.Install() and Uninstall maps to
                // package.Uninstall(). Any other LaunchAction falls through to default and does
                // nothing, without raising an error. For example, an action whose Stage rejects
                // Uninstall skips this switch during an uninstall and raises the stage error
                // below.
                if (package != null && launchStageSupported)
                {
                    switch (launchAction)
                    {
                        case LaunchAction.Install: package.Install(); break;
                        case LaunchAction.Repair:  package.Install(); break;
                        case LaunchAction.Modify:  package.Install(); break;
                        case LaunchAction.Uninstall: package.Uninstall(); break;
                        default:
                            break;
                    }
                }

                // The stage error is raised only when a package exists, so an action with no
                // package gets only the package-not-found error, whatever its stage.
                if (package != null)
                {
                    if (!launchStageSupported)
                    {
                        InvokeLaunchStageNotSupportedErrorEvent(methodName, launchAction, action);
                    }
                }

                if (package == null)
                {
                    this.InvokePackageNotFoundErrorEvent(methodName, action);
                }
            }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Produces text such as "ActionListCount 2 [[ UniqueId a, ...][ UniqueId b, ...]]", using
        /// each Action.ToString. It dereferences ActionList, so Read must have run first.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(string.Format("ActionListCount {0} [", this.ActionList.Count));

            foreach (Action action in this.ActionList)
            {
                sb.Append(string.Format("[ {0}]", action));
            }

            sb.Append("]");

            return sb.ToString();
        }
        #endregion

        #region logging methods
        /// <summary>
        /// Logs the launch action and the number of actions before the loop starts.
        /// </summary>
        private void LogMessageInstallActions(string methodName, LaunchAction launchAction)
            => WixLogger.Info(this.GetClassMethodInfo(methodName) ?? "", string.Format("Action = {0}   ActionListLength = {1}", launchAction, this.ActionList.Count));

        private void LogMessageLaunchStageIsNull(string methodName, Action action)
            => WixLogger.Info(this.GetClassMethodInfo(methodName) ?? "", "Action '" + action.UniqueId + "', launch stage is null!");

        private void LogMessageLaunchStageSupported(string methodName, LaunchAction launchAction, Action action, bool actionSupported)
            => WixLogger.Info(this.GetClassMethodInfo(methodName) ?? "", 
                              string.Format("Action '{0}', launch stage = {1}, supported = {2}",action.UniqueId, launchAction, actionSupported));
        #endregion

        #region invoke events: basic error events
        /// <summary>
        /// Reports an action whose MsiPackage was never assigned, using error code
        /// ActionMsiNotFound2 and the action's UniqueId.
        /// </summary>
        private void InvokePackageNotFoundErrorEvent(string methodName, Action action)
        {
            string caller = this.GetClassMethodInfo(methodName);

            this.ErrorManagerEvents.Error(this,
                                          DaltelixErrors.ActionMsiNotFound2,
                                          caller + ": Action UniqueId '" + action.UniqueId + "': package not found!");
        }

        /// <summary>
        /// Reports an action whose Stage rejects the current launch action, using error code
        /// ActionLaunchStageNotSupported.
        /// </summary>
        private void InvokeLaunchStageNotSupportedErrorEvent(string methodName, LaunchAction launchAction, Action action)
        {
            string caller = this.GetClassMethodInfo(methodName);

            this.ErrorManagerEvents.Error(this,
                                          DaltelixErrors.ActionLaunchStageNotSupported,
                                          string.Format("{0}: Action '{1}', launch stage = {2} not supported!", caller, action.UniqueId, launchAction));
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Builds the class-and-method prefix used in log and error messages from the runtime type,
        /// so a subclass shows its own name.
        /// </summary>
        private string GetClassMethodInfo(string methodName) => ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
        #endregion
    }
}
