/*
 * Each proxy is wired to a HostDouble through InitCallbackInterface, or to another proxy through
 * one of its Init methods. As these tests use it, host.On gives a named callback its reply:
 * writing into the argument array fills out and ref arguments, the return value is the call's
 * result, and host.Calls lists each call as "Name(args)". The tests check that proxies forward
 * calls through their callbacks and raise .NET events when the host's On… notifications arrive.
 * They also check that proxies refuse callbacks of the wrong type and fall back to defaults when
 * no callback is set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Infos.DeviceInfos;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Events;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.Controller.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Channels.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Sampling;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples;
using CommonNetLib.ManagedProxy.DiagnosticsManager;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Set;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Set.Interfaces;
using CommonNetLib.ManagedProxy.ParameterFilterManager;
using CommonNetLib.ManagedProxy.ParameterFilterManager.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Interfaces;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.UserLevelManager;
using CommonNetLib.ManagedProxy.UserLevelManager.Events;
using CommonNetLib.ManagedProxy.UserLevelManager.Interfaces;
using Xunit;

namespace CommonNetLib.Tests.ManagedProxy
{
    public class ManagedProxyTests
    {
        [Fact]
        public void ControllerLoadsItsAxisWhichForwardsMotionAndRelaysEvents()
        {
            var host = new HostDouble();
            var axis = new AxisProxy();
            // The axis gets its callback before the controller loads, so it can answer the label
            // query while topology is loaded.
            axis.InitCallbackInterface(host.Of<IAxisProxyCallback>());
            // The host reports one axis, the axis proxy itself, with id 2, and its label is
            // written into the first argument.
            host.On("GetAxisCount", a => 1).On("GetAxis", a => axis).On("GetAxisId", a => (ushort)2)
                .On("GetLabel", a => { a[0] = "Axis 2"; return true; });
            var controller = new ControllerProxy();
            controller.InitCallbackInterface(host.Of<IControllerProxyCallback>());

            // Loading fills Axes with the one axis and makes the controller its owner.
            Assert.True(controller.LoadControllerTopology());
            Assert.Same(controller, controller.Axes.Single().Controller);
            Assert.Equal("Axis 2", axis.Label);
            // The control word index is derived from axis id 2 as 0x6840, 0x800 above 0x6040.
            Assert.Equal(0x6840, axis.AxisInfo.DcsCanOpenDrive.ControlWord.Index);
            Assert.True(axis.SetOperationMode(Cia402OperationMode.ProfilePositionMode));
            Assert.True(axis.MoveToPosition(1000, true, false));
            // The call reaches the host with its three arguments recorded in order.
            Assert.Contains("MoveToPosition(1000,True,False)", host.Calls);

            var status = new AxisStatusManagerProxy();
            // The axis receives communication and CiA 402 status changes through this status
            // manager.
            axis.InitStatusManager(status);
            object sender = null;
            controller.CommunicationStateChanged += (s, e) => sender = s;
            string label = null;
            axis.LabelChanged += (s, e) => label = e.Label;
            Cia402Status? cia402Status = null;
            axis.Cia402StateChanged += (s, e) => cia402Status = e.NewStatus;
            status.OnCommunicationStatusChanged(CommunicationStatus.Offline, CommunicationStatus.Online);
            status.OnCia402StatusChanged(Cia402Status.Disabled, Cia402Status.Enabled);
            axis.OnLabelChanged("Renamed");
            // The controller's CommunicationStateChanged event reports the axis, not the
            // controller, as its sender.
            Assert.Same(axis, sender);
            Assert.Equal("Renamed", label);
            Assert.Equal(Cia402Status.Enabled, cia402Status);
        }

        [Fact]
        public void AnEpos4AxisGivesEachSsiEncoderEntryItsOwnAddress()
        {
            // Eleven SSI encoder entries of an EPOS4 drive with id 1.
            var drive = new DeviceAxisInfo(1, "EPOS4").DcsDeviceDrive;
            var ssi = new[] { drive.SsiCommutationOffsetValue, drive.SsiEncoderMountingPosition, drive.SsiEncoderDataRate,
                drive.SsiEncoderNumberOfDataBits, drive.SsiEncodingType, drive.SsiEncoderTransmitWaitTime, drive.SsiEncoderTimeoutTime,
                drive.SsiEncoderSpecialBits, drive.SsiEncoderRefreshFrequency, drive.SsiEncoderInitTime, drive.SsiEncoderNumberOfPositionBits };

            // No two of the eleven entries share a sub-index.
            Assert.Equal(ssi.Length, ssi.Select(o => o.SubIndex).Distinct().Count());
            Assert.Equal(0x09, drive.SsiEncoderNumberOfPositionBits.SubIndex);
        }

        [Fact]
        public void AxisConnectsAParameterAndReadsItsRangeThroughTheConnection()
        {
            var host = new HostDouble();
            var parameter = new ViewConnectedParameterProxy();
            parameter.InitCallbackInterface(host.Of<IViewConnectedParameterProxyCallback>());
            // ConnectParameter hands back the parameter proxy through its third argument, and
            // GetRange writes -10 and 10 into its two ref arguments.
            host.On("ConnectParameter", a => { a[2] = parameter; return true; })
                .On("GetRange", a => { a[0] = -10L; a[1] = 10L; return true; });
            var manager = new ParameterViewConnectionManagerProxy();
            manager.InitCallbackInterface(host.Of<IParameterViewConnectionManagerProxyCallback>());
            var axis = new AxisProxy();
            axis.InitParameterViewConnectionManager(manager);

            // 0x607A is 24698 in decimal, the form shown in the call record below; the out
            // argument is still empty when that call is recorded.
            Assert.True(axis.ConnectParameter(0x607A, 0, out var connected));
            long min = 0, max = 0;
            Assert.True(connected.GetRange(ref min, ref max));
            Assert.Equal(new[] { -10L, 10L }, new[] { min, max });
            Assert.True(axis.DisconnectParameter(connected));
            Assert.Contains("ConnectParameter(24698,0,)", host.Calls);
            Assert.Contains(host.Calls, c => c.StartsWith("DisconnectParameter("));
        }

        [Fact]
        public void AxisLoadsItsDictionaryFindsAParameterAndAppliesUserLevelAndNamedFilters()
        {
            var entry = new ParameterEntryProxy();
            // The entry reports index 0x607A, sub-index 0, which is the only address the search
            // should find.
            entry.InitCallbackInterface(new HostDouble().On("GetIndex", a => (ushort)0x607A).On("GetSubIndex", a => (byte)0).Of<IParameterEntryProxyCallback>());
            var defaultFilter = new ParameterFilterProxy();
            var userLevelFilter = new ParameterFilterProxy();
            var applied = new List<ParameterFilterProxy>();
            // The dictionary's host returns defaultFilter as the current filter and records the
            // last argument of each SetParameterFilter call, in the order the filters are applied.
            var dictionaryHost = new HostDouble()
                .On("GetParameterFilter", a => { a[1] = defaultFilter; return true; })
                .On("SetParameterFilter", a => { applied.Add((ParameterFilterProxy)a[a.Length - 1]); return true; });
            var dictionary = new ParameterDictionaryProxy();
            dictionary.InitCallbackInterface(dictionaryHost.Of<IParameterDictionaryProxyCallback>());
            dictionary.AddParameter(entry);
            // CreateParameterFilter returns userLevelFilter through its third argument. Of the two
            // filter names, only "Motor" can be fetched.
            var host = new HostDouble()
                .On("CreateParameterDictionary", a => dictionary)
                .On("CreateParameterFilter", a => { a[2] = userLevelFilter; return true; })
                .On("GetParameterFilterNames", a => { ((List<string>)a[0]).AddRange(new[] { "Motor", "Sensor" }); return true; })
                .On("GetParameterFilter", a => (string)a[0] == "Motor");
            var manager = new ParameterViewConnectionManagerProxy();
            manager.InitCallbackInterface(host.Of<IParameterViewConnectionManagerProxyCallback>());
            var userLevels = new UserLevelManagerProxy();
            userLevels.InitCallbackInterface(host.Of<IUserLevelManagerProxyCallback>());
            var filters = new ParameterFilterManagerProxy();
            filters.InitCallbackInterface(host.Of<IParameterFilterManagerProxyCallback>());
            var axis = new AxisProxy();
            axis.InitParameterViewConnectionManager(manager);
            axis.InitParameterFilter(defaultFilter);
            axis.InitUserLevelManager(userLevels);
            axis.InitParameterFilterManager(filters);
            object sender = null;
            ParameterFilterChangedEventArgs filterChanged = null;
            axis.ParameterFilterChanged += (s, e) => { sender = s; filterChanged = e; };

            // Before the dictionary is loaded, a search finds nothing.
            Assert.Null(axis.SearchParameter(0x607A, 0));
            Assert.True(axis.LoadParameterDictionary());
            Assert.Same(entry, axis.SearchParameter(0x607A, 0));
            Assert.Null(axis.SearchParameter(0x607A, 1));
            Assert.True(axis.SetUserLevelFilter(axis.CreateParameterFilter(3, "Expert")));
            // The call fails because "Sensor" cannot be fetched, yet "Motor" is still returned in
            // named.
            Assert.False(axis.GetParameterFilters(out var named));
            // The host's user level change notification is what raises ParameterFilterChanged on
            // the axis.
            userLevels.OnParameterFilterChanged(3, "Expert");

            // The default filter is applied first and the user level filter second; the
            // dictionary's filter is also reset with argument 0.
            Assert.Equal(new[] { defaultFilter, userLevelFilter }, applied);
            Assert.Contains("ResetParameterFilter(0)", dictionaryHost.Calls);
            Assert.Single(named);
            Assert.Same(axis, sender);
            Assert.Equal("Expert", filterChanged.FunctionData);
        }

        [Fact]
        public void RecorderConfigurationForwardsTriggerAndChannelSelectionsAndTheAttributesFollowTheTrigger()
        {
            var host = new HostDouble();
            var activeTrigger = "Level";
            // GetAttributeList reads the shared activeTrigger, so after SetActiveTrigger("Edge")
            // it returns two attributes instead of one.
            host.On("GetTriggerSelection", a => { ((List<string>)a[0]).AddRange(new[] { "Level", "Edge" }); return true; })
                .On("GetActiveTrigger", a => { a[0] = activeTrigger; return true; })
                .On("SetActiveTrigger", a => { activeTrigger = (string)a[0]; return true; })
                .On("GetAttributeList", a =>
                {
                    var attributes = (List<DataRecorderTriggerAttributeProxy>)a[0];
                    attributes.Add(new DataRecorderTriggerAttributeProxy());
                    if (activeTrigger == "Edge")
                        attributes.Add(new DataRecorderTriggerAttributeProxy());
                    return true;
                })
                .On("GetActiveVariable", a => { a[0] = new DataRecorderChannelVariableProxy(); return true; });
            var trigger = new DataRecorderTriggerProxy();
            trigger.InitCallbackInterface(host.Of<IDataRecorderTriggerProxyCallback>());
            var channel = new DataRecorderChannelProxy();
            channel.InitCallbackInterface(host.Of<IDataRecorderChannelProxyCallback>());
            var configuration = new DataRecorderConfigurationProxy { Sampling = new DataRecorderSamplingProxy(), Trigger = trigger };
            configuration.AddChannel(channel);
            var changed = new List<string>();
            configuration.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Before the trigger changes, "Level" gives one attribute.
            Assert.Single(trigger.Attributes);
            trigger.ActiveTrigger = "Edge";
            // Setting ActiveVariable to null is forwarded as ResetActiveVariable rather than as a
            // set with null.
            channel.ActiveVariable = null;
            channel.Active = true;

            Assert.Equal(new[] { "Level", "Edge" }, trigger.Triggers);
            Assert.True(trigger.UpdateAttributes());
            Assert.Equal(2, trigger.Attributes.Count);
            Assert.Contains("SetActiveTrigger(Edge)", host.Calls);
            Assert.Contains("ResetActiveVariable()", host.Calls);
            Assert.Contains("SetActive(True)", host.Calls);
            // The configuration raises "Trigger" once for the trigger change and "Channels" once
            // for each of the two channel changes.
            Assert.Equal(new[] { "Trigger", "Channels", "Channels" }, changed);
        }

        [Fact]
        public void CommandAnalyzerInvokesACommandAndRaisesItsEvents()
        {
            var host = new HostDouble();
            host.On("GetName", a => { a[0] = "ReadObject"; return true; })
                .On("GetLayer", a => { a[0] = AnalyzerLayer.DeviceCommandSet; return true; });
            var command = new AnalyzerCommandProxy();
            command.InitCallbackInterface(host.Of<IAnalyzerCommandProxyCallback>());
            var input = new AnalyzerParameterProxy();
            var output = new AnalyzerParameterProxy();
            input.InitCallbackInterface(new HostDouble().On("GetDirection", a => { a[0] = AnalyzerParameterDirection.In; return true; }).Of<IAnalyzerParameterProxyCallback>());
            output.InitCallbackInterface(new HostDouble().On("GetDirection", a => { a[0] = AnalyzerParameterDirection.Out; return true; }).Of<IAnalyzerParameterProxyCallback>());
            // Output is added before input, so GetParameters must select by direction and not by
            // position.
            command.Parameters.AddRange(new[] { output, input });
            var manager = new CommandAnalyzerManagerProxy();
            manager.InitCallbackInterface(host.Of<ICommandAnalyzerManagerProxyCallback>());
            var trace = new CommandTraceItemProxy { Command = command };
            CommandExecutedEventArgs executed = null;
            CommandItemDeletedEventArgs deleted = null;
            manager.CommandExecuted += (s, e) => executed = e;
            manager.CommandTraceItemDeleted += (s, e) => deleted = e;

            Assert.True(manager.InvokeCommand(command));
            manager.OnCommandExecuted(trace);
            // The deleted item's index, 7, is passed on unchanged as an unsigned value.
            manager.OnCommandTraceItemDeleted(7);

            Assert.Equal("ReadObject", executed.CommandTraceItem.Command.Name);
            Assert.Equal(AnalyzerLayer.DeviceCommandSet, command.Layer);
            Assert.Same(input, command.GetParameters(AnalyzerParameterDirection.In).Single());
            Assert.Equal(7u, deleted.Index);
        }

        [Fact]
        public void DiagnosticsAndTuningManagersGoThroughTheirCallbacks()
        {
            var host = new HostDouble();
            var set = new DiagnosticsSetProxy();
            set.InitCallbackInterface(host.Of<IDiagnosticsSetProxyCallback>());
            // The set's name and state come from the host; the state 5 must read back as Finished,
            // as asserted below.
            host.On("GetTestSet", a => { a[0] = set; return true; }).On("GetName", a => "Motor").On("GetState", a => 5);
            var diagnostics = new DiagnosticsManagerProxy();
            diagnostics.InitCallbackInterface(host.Of<IDiagnosticsManagerProxyCallback>());
            var tuning = new RegulationTuningManagerProxy();
            var states = new List<RegulationTuningManagerState>();
            tuning.StateChanged += (s, e) => states.Add(e.State);

            Assert.True(diagnostics.EnableTest(1, 3));
            DiagnosticsSetProxy testSet = null;
            Assert.True(diagnostics.GetTestSet(ref testSet));
            tuning.OnStateChanged((int)RegulationTuningManagerState.Finished);
            // 42 is not a defined state, so the event reports Undefined instead.
            tuning.OnStateChanged(42);

            Assert.Contains("EnableTest(1,3)", host.Calls);
            Assert.Equal("Motor", testSet.Name);
            Assert.Equal(DiagnosticsSetProxy.DiagnosticsManagerSetState.Finished, testSet.State);
            Assert.Equal("Finished,Undefined", string.Join(",", states));
        }

        [Fact]
        public void ACallbackOfTheWrongTypeIsRefusedAndTheOldOneKept()
        {
            var host = new HostDouble();
            var axis = new AxisProxy();
            var trigger = new DataRecorderTriggerProxy();
            var axisCallback = host.Of<IAxisProxyCallback>();
            var triggerCallback = host.Of<IDataRecorderTriggerProxyCallback>();
            axis.InitCallbackInterface(axisCallback);
            trigger.InitCallbackInterface(triggerCallback);

            // A callback of the other proxy's interface is refused, and so is null; each proxy
            // keeps the callback it had.
            Assert.False(axis.InitCallbackInterface(triggerCallback));
            Assert.False(trigger.InitCallbackInterface(axisCallback));
            Assert.False(axis.InitCallbackInterface(null));
            Assert.Same(axisCallback, axis.GetCallbackInterface());
            Assert.Same(triggerCallback, trigger.GetCallbackInterface());
        }

        [Fact]
        public void ADetachedProxyReturnsItsDefaults()
        {
            // Neither proxy is given a callback.
            var axis = new AxisProxy();
            var trigger = new DataRecorderTriggerProxy();
            var state = Cia402DeviceState.Fault;
            double time = -1;
            string unit = "s";
            uint decimals = 3;
            var changed = new List<string>();
            trigger.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Even without a callback, setting ActiveTrigger raises PropertyChanged, and nothing
            // else raises it.
            trigger.ActiveTrigger = "Level";

            Assert.Equal(string.Empty, axis.Label);
            Assert.Equal(CommunicationStatus.Disconnected, axis.CommunicationStatus);
            Assert.False(axis.MoveWithVelocity(100));
            Assert.False(axis.GetDeviceState(ref state));
            // Calls that fail leave their ref arguments as they were, here Fault and -1.
            Assert.Equal(Cia402DeviceState.Fault, state);
            Assert.Null(axis.ParameterEntryItems);
            Assert.Null(trigger.Triggers);
            Assert.Null(trigger.Attributes);
            Assert.Equal(0.0, trigger.PrecedingTime);
            Assert.False(trigger.GetPrecedingTime(ref time, ref unit, ref decimals));
            Assert.Equal(-1.0, time);
            Assert.Equal(new[] { "ActiveTrigger" }, changed);
        }

        [Fact]
        public void AStructVariableIsBuiltOncePerCallbackAndRelaysItsChangesOnce()
        {
            // The host reports one struct variable with the unique id "Polarity".
            var host = new HostDouble().On("GetNbOfStructVariables", a => 1u).On("GetStructVariableUniqueId", a => "Polarity");
            var entry = new ParameterEntryProxy();
            entry.InitCallbackInterface(host.Of<IParameterEntryProxyCallback>());
            var polarity = entry.GetStructVariable("Polarity");
            var changes = 0;
            polarity.Changed += (s, e) => changes++;

            // Later lookups, and the StructVariables list, return the instance first built.
            Assert.Same(polarity, entry.GetStructVariable("Polarity"));
            Assert.Same(polarity, entry.StructVariables.Single());
            // One change notification raises Changed exactly once.
            entry.OnStructVariableChanged("Polarity");
            Assert.Equal(1, changes);
            // Giving the entry a new callback drops the cached variable, so the next lookup builds
            // a new instance.
            entry.InitCallbackInterface(host.Of<IParameterEntryProxyCallback>());
            Assert.NotSame(polarity, entry.GetStructVariable("Polarity"));
        }

        [Fact]
        public void ARecorderSampleReadsPointDecimalsWhateverTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var xml = new XmlDocument();
                xml.LoadXml("<sample><value>1.5</value><timestamp>0.25</timestamp></sample>");
                var sample = new DataRecorderSample();

                // Serialize reads the value and timestamp from the element, using point decimals
                // even though the thread culture is de-DE.
                sample.Serialize(xml.DocumentElement);

                Assert.Equal(1.5, sample.Value);
                Assert.Equal(0.25, sample.Timestamp);
            }
            finally
            {
                // The thread's culture is restored so later tests do not run under de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
