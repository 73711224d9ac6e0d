/*
 * Builds and drives a flat list of live parameters for one controller or one axis. Load applies
 * the filter on the device proxy, flattens the returned entries (structured entries expand into
 * their members), connects each one in cache read mode, creates view models and raises
 * LoadCompleted. ShowView starts auto update on the connected parameters and reads their data;
 * HideView stops it. Close stops updating, disconnects and clears the view models. A static lock
 * serializes filter application and each auto-update start and stop across all instances.
 */
namespace CommonNetLib.DashboardFramework.Panels.ParameterPanel.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CommonNetLib.Controls.Parameters;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.Controller;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;

    public class ParameterListViewModel : ParameterGroupViewModel
    {
        /// <summary>
        /// Static, so one list view model applying a filter or starting updates blocks every other
        /// instance doing the same.
        /// </summary>
        private static readonly object Lock = new object();

        private readonly AxisProxy _axisProxy;

        private readonly ControllerProxy _controllerProxy;

        /// <summary>
        /// Null until the first Load; Close, HideView and Load use null to mean "never loaded".
        /// </summary>
        private List<IParameterModel> _connectedParameters;

        /// <summary>
        /// Flattened entries from the last Load, rebuilt on every Load.
        /// </summary>
        private List<ParameterEntryProxy> _parameterModels;

        private ParameterFilterProxy _parameterFilterProxy;

        /// <summary>
        /// True only after ShowView fully succeeded; it guards against starting or stopping updates
        /// twice.
        /// </summary>
        private bool _isAutoUpdateActive;

        /// <summary>
        /// When controllerProxy is null, the filter is not stored either, so Load produces an empty
        /// list.
        /// </summary>
        public ParameterListViewModel(ControllerProxy controllerProxy, ParameterFilterProxy parameterFilterProxy)
        {
            if (controllerProxy != null)
            {
                this._controllerProxy = controllerProxy;
                this._parameterFilterProxy = parameterFilterProxy;
            }
        }

        /// <summary>
        /// When axisProxy is null, the filter is not stored either, so Load produces an empty list.
        /// </summary>
        public ParameterListViewModel(AxisProxy axisProxy, ParameterFilterProxy parameterFilterProxy)
        {
            if (axisProxy != null)
            {
                this._axisProxy = axisProxy;
                this._parameterFilterProxy = parameterFilterProxy;
            }
        }

        /// <summary>
        /// Raised synchronously at the end of every Load, even when no parameter was connected.
        /// </summary>
        public event EventHandler LoadCompleted;

        protected virtual void OnLoadCompleted()
        {
            var handler = this.LoadCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            return;
        }

        /// <summary>
        /// Entries are read only when the proxy accepts the filter and the filter has at least one
        /// unique id; otherwise _parameterModels stays empty.
        /// </summary>
        private void CreateAxisParameterModels(ParameterFilterProxy parameterFilterProxy)
        {
            lock (Lock)
            {
                bool ok = this._axisProxy.SetParameterFilter(parameterFilterProxy);

                if (ok)
                {
                    if (parameterFilterProxy.ParameterUniqueIds.Any())
                    {
                        IEnumerable<ParameterEntryProxy> parameterEntryItems = this._axisProxy.ParameterEntryItems;
                        this.CreateParameterModel(parameterEntryItems);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Controller entries come from ParameterEntryBaseItems, which may mix plain and structured
        /// entries, so they go through the flattening in CreateParameterModel.
        /// </summary>
        private void CreateControllerParameterModels(ParameterFilterProxy parameterFilterProxy)
        {
            lock (Lock)
            {
                bool ok = this._controllerProxy.SetParameterFilter(parameterFilterProxy);

                if (ok)
                {
                    if (parameterFilterProxy.ParameterUniqueIds.Any())
                    {
                        IEnumerable<ParameterEntryBaseProxy> parameterEntryItems = this._controllerProxy.ParameterEntryBaseItems;
                        this.CreateParameterModel(parameterEntryItems);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Appends to _parameterModels, which Load must create first. A structured entry with three
        /// members adds three entries, and entries of any other type are skipped.
        /// </summary>
        private void CreateParameterModel(IEnumerable<ParameterEntryBaseProxy> parameterEntryItems)
        {
            foreach (ParameterEntryBaseProxy parameterEntryItem in parameterEntryItems)
            {
                if (parameterEntryItem is ParameterEntryProxy)
                {
                    ParameterEntryProxy parameterEntryProxy = (parameterEntryItem as ParameterEntryProxy);
                    this._parameterModels.Add(parameterEntryProxy);
                }
                else if (parameterEntryItem is StructuredParameterEntryProxy)
                {
                    foreach (ParameterEntryProxy parameterEntry in (parameterEntryItem as StructuredParameterEntryProxy).ParameterEntryItems)
                    {
                        this._parameterModels.Add(parameterEntry);
                    }
                }
            }

            return;
        }

        public void Load()
        {
            // The parameters of an earlier Load are stopped and disconnected before the list is
            // rebuilt.
            if (this._connectedParameters != null)
            {
                this.HideView();
                this.DisconnectParameters();
            }

            // A fresh list keeps entries from an earlier Load from piling up.
            this._parameterModels = new List<ParameterEntryProxy>();

            // Without a filter, no entries are read, but the steps below still run and
            // LoadCompleted is still raised.
            if (this._parameterFilterProxy != null)
            {
                if (this._controllerProxy != null)
                {
                    this.CreateControllerParameterModels(this._parameterFilterProxy);
                }
                else if (this._axisProxy != null)
                {
                    this.CreateAxisParameterModels(this._parameterFilterProxy);
                }
            }

            // Always replaces _connectedParameters, even with an empty list, so Close and HideView
            // treat the list as loaded afterwards.
            this.PrepareConnectedParameters();

            if (this._connectedParameters != null)
            {
                if (this._connectedParameters.Count > 0)
                {
                    // Allocates the view models.
                    this.InitModels(this._connectedParameters);
                }
            }

            // raise an event that loading has completed.
            this.OnLoadCompleted();

            return;
        }

        /// <summary>
        /// Returns the HideView result, or false when Load never ran; the view models are cleared
        /// in both cases.
        /// </summary>
        public bool Close()
        {
            bool result = false;

            if (this._connectedParameters != null)
            {
                result = this.HideView();

                // Disconnect view and remove all parameters.
                this.DisconnectParameters();
            }

            this.ParameterViewModels.Clear();

            return result;
        }

        /// <summary>
        /// Entries that fail to connect are dropped, so the connected count can be lower than the
        /// entry count.
        /// </summary>
        private void PrepareConnectedParameters()
        {
            this._connectedParameters = new List<IParameterModel>();

            foreach (ParameterEntryProxy model in this._parameterModels)
            {
                ViewConnectedParameterProxy connectedParameter;

                if (this.GetConnectedParameter(model, out connectedParameter))
                {
                    this._connectedParameters.Add(connectedParameter);
                }
            }

            return;
        }

        /// <summary>
        /// Both proxies are tried; because each constructor sets only one of them, in practice only
        /// one branch runs. A parameter counts as connected only when the call succeeds and yields
        /// a non-null proxy.
        /// </summary>
        private bool GetConnectedParameter(IParameterModel model, out ViewConnectedParameterProxy connectedParameter)
        {
            bool returnValue = false;
            connectedParameter = null;

            if (this._axisProxy != null)
            {
                if (this._axisProxy.ConnectParameter(model.Index, model.SubIndex, out connectedParameter))
                {
                    if (connectedParameter != null)
                    {
                        // Read access is switched to cache mode before the parameter is counted as
                        // connected.
                        connectedParameter.ReadAccessMode = ReadAccessMode.Cache;
                        returnValue = true;
                    }
                }
            }

            if (this._controllerProxy != null)
            {
                if (this._controllerProxy.ConnectParameter(model.Index, model.SubIndex, out connectedParameter))
                {
                    if (connectedParameter != null)
                    {
                        connectedParameter.ReadAccessMode = ReadAccessMode.Cache;
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Must only run when _connectedParameters is non-null, as both callers check. The axis
        /// proxy is preferred, and any exception, including SEHException, is swallowed so that one
        /// failing disconnect does not stop the rest.
        /// </summary>
        private void DisconnectParameters()
        {
            foreach (IParameterModel model in this._connectedParameters)
            {
                ViewConnectedParameterProxy parameterProxy = model as ViewConnectedParameterProxy;

                if (parameterProxy != null)
                {
                    try
                    {
                        if (this._axisProxy != null)
                        {
                            this._axisProxy.DisconnectParameter(parameterProxy);
                        }
                        else if (this._controllerProxy != null)
                        {
                            this._controllerProxy.DisconnectParameter(parameterProxy);
                        }
                    }
                    catch (System.Runtime.InteropServices.SEHException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Stops at the first view model that fails to read, leaving later ones unread. It returns
        /// true for an empty list.
        /// </summary>
        private bool RefreshParameterViewModelData()
        {
            bool ok = true;

            foreach (ParameterViewModelBase parameterViewModel in this.ParameterViewModels)
            {
                ok = parameterViewModel.InitModelData();

                if (ok == false)
                {
                    break;
                }
            }

            return ok;
        }

        /// <summary>
        /// Calling it again while updates are active only returns true. The active flag is set only
        /// when both the start and the read succeed, so a failure leaves a later call free to
        /// retry.
        /// </summary>
        public bool ShowView()
        {
            bool ok;
            if (this._isAutoUpdateActive == false)
            {
                ok = this.ConnectParameters();

                if (ok)
                {
                    // Read the information of all parameters to display.
                    ok = this.RefreshParameterViewModelData();
                }

                this._isAutoUpdateActive = ok;
            }
            else
            {
                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Parameters without auto-update support are skipped and leave ok unchanged. The loop
        /// stops at the first failed start, and parameters started before it keep running.
        /// </summary>
        private bool ConnectParameters()
        {
            bool ok = true;

            if (this._connectedParameters != null)
            {
                foreach (IParameterModel model in this._connectedParameters)
                {
                    lock (Lock)
                    {
                        if (model is ViewConnectedParameterProxy)
                        {
                            ViewConnectedParameterProxy modelProxy = model as ViewConnectedParameterProxy;

                            if (modelProxy.IsAutoUpdateSupported)
                            {
                                ok = modelProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                            }
                        }
                    }

                    if (ok == false)
                    {
                        break;
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// When updates are not active, this returns true and does nothing. Models that are not
        /// proxies count as stopped.
        /// </summary>
        public bool HideView()
        {
            bool ok = true;

            if (this._isAutoUpdateActive && this._connectedParameters != null)
            {
                foreach (IParameterModel model in this._connectedParameters)
                {
                    lock (Lock)
                    {
                        if (model is ViewConnectedParameterProxy)
                        {
                            ok = (model as ViewConnectedParameterProxy).StopAutoUpdate();
                        }
                        else
                        {
                            ok = true;
                        }
                    }

                    if (ok == false)
                    {
                        break;
                    }
                }

                // A failed stop leaves the flag true, so a later HideView or Load tries to stop
                // the parameters again.
                this._isAutoUpdateActive = !ok;
            }
            else
            {
                ok = true;
            }

            return ok;
        }
    }
}
