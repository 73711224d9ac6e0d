/*
 * Tests the device-control, parameter, recorder and command-analyzer logic under the panels
 * against managed proxies whose native side is a HostDouble. Parameter wraps a parameter proxy
 * around a host. Axis builds an AxisProxy and a connection manager whose ConnectParameter answer
 * looks the requested (index, subIndex) up in a dictionary and hands back that parameter. Tests
 * script ReadValue answers, often through a captured local, and then call UpdateValue as the host
 * would. They check either the writes logged in HostDouble.Calls or the resulting view-model
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Dashboards.GenericDashboard.Header;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.BaseClasses.Tooltips;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Data;
using CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Dialogs.Classes;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands.Definitions;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Parameters;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Channels;
using CommonNetLib.DashboardFramework.Panels.RecorderPanel.Settings.Triggers.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data;
using CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers;
using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Triggers.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Interfaces;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Interfaces;
using CommonNetLib.Tests.ManagedProxy;
using CommonNetLib.Views.BaseClasses.SinglePanel.Builder;
using Xunit;

namespace CommonNetLib.Tests.Panels
{
    // Most panel view models hold WPF types or take WPF event args and cannot load under Mono, so
    // those jobs are tested through the classes under them.
    public class PanelTests
    {
        /// <summary>
        /// The host is passed in so a test can share one host, and with it one Calls log and one
        /// set of answers, between several proxies.
        /// </summary>
        private static ViewConnectedParameterProxy Parameter(HostDouble host)
        {
            var parameter = new ViewConnectedParameterProxy();
            parameter.InitCallbackInterface(host.Of<IViewConnectedParameterProxyCallback>());
            return parameter;
        }

        // Axis 0 and a connection manager that hands out the given parameter per (index, subIndex).
        private static (AxisProxy, ParameterViewConnectionManagerProxy) Axis(Dictionary<(ushort, byte), ViewConnectedParameterProxy> parameters)
        {
            // Axis and connection manager share this host, so the same ConnectParameter answer
            // serves whichever of them connects. a[0] and a[1] are the index and subIndex, and
            // a[2] is the out slot HostDouble copies back. An unregistered pair yields null and
            // false.
            var host = new HostDouble().On("ConnectParameter", a =>
            {
                parameters.TryGetValue(((ushort)a[0], (byte)a[1]), out var parameter);
                a[2] = parameter;
                return parameter != null;
            });
            var axis = new AxisProxy();
            axis.InitCallbackInterface(host.Of<IAxisProxyCallback>());
            var connections = new ParameterViewConnectionManagerProxy();
            connections.InitCallbackInterface(host.Of<IParameterViewConnectionManagerProxyCallback>());
            return (axis, connections);
        }

        [Fact]
        public void DeviceControlCommandsWriteTheCommandBitsOfTheAxisControlword()
        {
            // Every ReadValue of the registered parameter reports 0x0186, the value FaultReset
            // starts from.
            var host = new HostDouble().On("ReadValue", a => { a[0] = 0x0186L; return true; });
            // Only (0x6040, 0) is registered, so connecting any other pair fails.
            var (axis, connections) = Axis(new Dictionary<(ushort, byte), ViewConnectedParameterProxy> { [(0x6040, 0)] = Parameter(host) });
            var commands = new DeviceControlCommands(axis, connections);

            // Shutdown is expected to fail while the commands are not yet initialized.
            Assert.False(commands.Shutdown());
            Assert.True(commands.Initialize());
            Assert.True(commands.EnableOperation());
            // Bit 7 of 0x0186 is set: the fault reset clears it (262), then sets it (384), so the drive sees the 0->1 edge.
            Assert.True(commands.FaultReset());
            // HostDouble logs "WriteValue(arg,...)", so splitting at the first comma keeps the
            // first argument. Exactly three writes are expected: one before FaultReset and two
            // from it.
            Assert.Equal(new[] { "WriteValue(271", "WriteValue(262", "WriteValue(384" }, host.Calls.Where(c => c.StartsWith("WriteValue")).Select(c => c.Split(',')[0]));
        }

        [Fact]
        public void StatuswordChangesSetTheCia402StateOfDrive()
        {
            // The lambda reads this local on every ReadValue, so assigning it before UpdateValue
            // decides what the parameter reads next. Initialize sees 0x0250.
            long statusword = 0x0250;
            var host = new HostDouble().On("ReadValue", a => { a[0] = statusword; return true; });
            var parameter = Parameter(host);
            var (axis, connections) = Axis(new Dictionary<(ushort, byte), ViewConnectedParameterProxy> { [(0x6041, 0)] = parameter });
            var stateOfDrive = new Cia402StateOfDrive(axis, connections);
            var states = new List<EStateOfDrive>();
            stateOfDrive.Changed += (s, e) => states.Add(e.Parameter);

            Assert.True(stateOfDrive.Initialize());
            foreach (var value in new long[] { 0x0231, 0x0233, 0x0237, 0x0217, 0x021F, 0x0208, 0x0208 })
            {
                statusword = value;
                // Each UpdateValue makes the parameter fetch the current statusword through
                // ReadValue.
                parameter.UpdateValue(null, 1, 0, string.Empty);
            }

            // Under the CiA 402 bit patterns, 0x0250 read at Initialize gives SwitchOnDisabled and
            // each of the next six values gives a new state. The repeated 0x0208 adds nothing, so
            // eight reads give seven states: Changed is raised only when the state differs.
            Assert.Equal(new[] { EStateOfDrive.SwitchOnDisabled, EStateOfDrive.ReadyToSwitchOn, EStateOfDrive.SwitchedOn, EStateOfDrive.OperationEnabled,
                EStateOfDrive.QuickStopActive, EStateOfDrive.FaultReactionActive, EStateOfDrive.Fault }, states.ToArray());
            Assert.True(stateOfDrive.Release());
            // Once released, the state's updates cannot be started again.
            Assert.False(stateOfDrive.StartUpdate());
        }

        [Fact]
        public void StateMachineSectionShowsTheDriveStateTheCommandsFollow()
        {
            long statusword = 0x0250;
            var statuswordParameter = Parameter(new HostDouble().On("ReadValue", a => { a[0] = statusword; return true; }));
            var (axis, connections) = Axis(new Dictionary<(ushort, byte), ViewConnectedParameterProxy>
            {
                // The 0x6040 parameter gets a plain host that answers every bool call with true;
                // only the statusword is scripted.
                [(0x6040, 0)] = Parameter(new HostDouble()), [(0x6041, 0)] = statuswordParameter
            });
            var panel = new DeviceControlPanelViewModel(axis, connections, new AxisStatusManagerProxy());
            // The path the state machine template binds: Parent.CommandsViewModel.StateOfDrive.
            var commands = ((DeviceControlPanelViewModel)panel.Cia402StateMachineViewModel.Parent).CommandsViewModel;
            var shown = new List<EStateOfDrive>();
            // Only StateOfDrive notifications are recorded, each with the value current when it
            // was raised.
            commands.PropertyChanged += (s, e) => { if (e.PropertyName == "StateOfDrive") shown.Add(commands.StateOfDrive); };

            // Initialize with a null sender at the Maximized stage, then Show. The first
            // notification carries SwitchOnDisabled from 0x0250.
            Assert.True(commands.Initialize(null, UiElementInitializeMode.Maximized) && commands.Show());
            statusword = 0x0237;
            statuswordParameter.UpdateValue(null, 1, 0, string.Empty);

            // Distinct drops repeated notifications of the same state, so only the order of
            // distinct states is checked.
            Assert.Equal(new[] { EStateOfDrive.SwitchOnDisabled, EStateOfDrive.OperationEnabled }, shown.Distinct().ToArray());
            // With the drive in OperationEnabled, the quick-stop button is enabled.
            Assert.True(commands.IsEnabledButtonQuickStop);
        }

        [Fact]
        public void BitsetTooltipShowsEachFlagFromItsOwnBit()
        {
            var tooltip = new BitsetTooltipViewModel();
            // Each Add takes the next bit, starting at bit 0. The empty name still takes bit 1 but
            // adds no entry, so "Operation enabled" sits at bit 2.
            tooltip.Add("Ready to switch on");
            tooltip.Add(string.Empty);
            tooltip.Add("Operation enabled");

            // 0x4 sets only bit 2, giving false for the first entry and true for the second.
            tooltip.ParameterValue = 0x4;

            Assert.Equal(new[] { false, true }, tooltip.BitsetEntryList.Select(e => e.State));
        }

        [Fact]
        public void ParameterGroupShownWhileOnlineIsEnabled()
        {
            // Status manager and axis share this host, so GetCommunicationStatus reports Online to
            // whichever asks.
            var host = new HostDouble().On("GetCommunicationStatus", a => { a[0] = CommunicationStatus.Online; return true; });
            var status = new AxisStatusManagerProxy();
            status.InitCallbackInterface(host.Of<IAxisStatusManagerProxyCallback>());
            var axis = new AxisProxy();
            axis.InitCallbackInterface(host.Of<IAxisProxyCallback>());
            axis.InitStatusManager(status);
            var parameters = new ParametersViewModel(axis, null);

            Assert.True(parameters.Show());

            // Showing while the status reads Online enables the parameter group.
            Assert.True(parameters.IsParameterGroupEnabled);
        }

        [Fact]
        public void AnalogInputConfiguredAsVelocitySetpointIsFound()
        {
            // The handler reads a count at subIndex 0 and two entries at subIndex 1 and 2. The
            // assertions below expect the entry reading 9 to be taken as the velocity input and
            // the one reading 8 as the torque input.
            var count = Parameter(new HostDouble().On("ReadValue", a => { a[0] = 2UL; return true; }));
            var current = Parameter(new HostDouble().On("ReadValue", a => { a[0] = 8L; return true; }));
            var velocity = Parameter(new HostDouble().On("ReadValue", a => { a[0] = 9L; return true; }));
            var (axis, connections) = Axis(new Dictionary<(ushort, byte), ViewConnectedParameterProxy>
            {
                [(0, 0)] = count, [(0, 1)] = current, [(0, 2)] = velocity
            });
            var handler = new AnalogInputConfigurationHandler(axis, connections);
            handler.InitAnalogInputConfiguration();

            // Returns true and sets its out flag because one entry is configured for velocity.
            Assert.True(handler.IsVelocityControlledByAnalogInput(out var byVelocity) && byVelocity);
            ViewConnectedParameterProxy configured = null;
            // The ref argument starts null and is filled with the matching proxy itself, as
            // Assert.Same checks.
            handler.GetConfiguredVelocityByAnalogInput(ref configured);
            Assert.Same(velocity, configured);
            handler.GetConfiguredTorqueByAnalogInput(ref configured);
            Assert.Same(current, configured);
        }

        [Fact]
        public void ReleasedToolHeaderNoLongerFollowsTheAxisState()
        {
            var axis = new AxisProxy();
            // A HostDouble with no answers: bool calls return true and other value types their
            // default.
            axis.InitCallbackInterface(new HostDouble().Of<IAxisProxyCallback>());
            var status = new AxisStatusManagerProxy();
            // The status manager gets no callback interface; its status events are raised directly
            // below.
            axis.InitStatusManager(status);
            var tool = new SinglePanelViewModelBuilder().CreateSinglePanelViewModel();
            // The builder creates the whole single-panel tool. The header is reached through its
            // container and cast to the axis header type.
            var header = (ControllerAxisDashboardHeaderViewModel)tool.DashboardContainerViewModel.GenericDashboardViewModel.HeaderViewModel;

            Assert.True(tool.InitAxis(axis) && tool.Initialize());
            // The change from Disabled to Enabled reaches the header while the tool is
            // initialized.
            status.OnCia402StatusChanged(Cia402Status.Disabled, Cia402Status.Enabled);
            tool.Release();
            // After Release this Fault change is ignored, so the header keeps Enabled and is
            // hidden.
            status.OnCia402StatusChanged(Cia402Status.Enabled, Cia402Status.Fault);

            Assert.Equal(Cia402Status.Enabled, header.Cia402Status);
            Assert.False(header.IsVisible);
        }

        [Fact]
        public void TriggerValueEditorsWriteTheTriggerAttribute()
        {
            // GetName answers by return value, while GetRange answers through its two out
            // arguments, which HostDouble copies back.
            var host = new HostDouble().On("GetName", a => "Level").On("GetRange", a => { a[0] = -5.0; a[1] = 5.0; return true; });
            var attribute = new DataRecorderTriggerAttributeProxy();
            attribute.InitCallbackInterface(host.Of<IDataRecorderTriggerAttributeProxyCallback>());
            var model = new TriggerAttributeValueModel();
            var changes = 0;
            // Changed is counted across InitModel, GetRange and SetValue, and only one raise is
            // expected in all.
            model.Changed += (s, e) => changes++;

            Assert.True(model.InitModel(attribute));
            double min = 0, max = 0;
            Assert.True(model.GetRange(ref min, ref max));
            // The value is passed on to the attribute proxy and logged there as SetValue(2.5).
            Assert.True(model.SetValue(2.5));
            Assert.Equal("Level", model.Label);
            Assert.Equal((-5.0, 5.0, 1), (min, max, changes));
            Assert.Contains("SetValue(2.5)", host.Calls);
        }

        [Fact]
        public void RecorderChannelWithoutProxyHasNoSelectedVariable()
        {
            // All four constructor arguments are null.
            var channel = new RecorderChannelsViewModel(null, null, null, null);

            // With no proxy there is nothing selected, so the query returns null rather than
            // throwing.
            Assert.Null(channel.GetSelectedVariable());
        }

        [Fact]
        public void CommandDetailsFollowTheFormatThePanelSetsOnTheDetailsSection()
        {
            // The section starts in Hex. Its DetailsViewModel is taken once here and then checked
            // after the format changes.
            var section = new CommandAnalyzerPanelCommandDetailsViewModel(null, ValueFormat.Hex);
            var details = section.DetailsViewModel;

            // Setting the format on the section reaches the details view model it already holds.
            section.ValueFormat = ValueFormat.Dec;

            Assert.False(details.IsHexFormatActive);
        }

        [Fact]
        public void CommandParameterEntryKeepsTheEditedValueInTheParameterWidth()
        {
            byte[] written = null;
            // The parameter is two bytes wide and of type Int16; the SetValue answer keeps the
            // bytes written.
            var host = new HostDouble().On("GetName", a => { a[0] = "Index"; return true; })
                .On("GetValueLength", a => { a[0] = 2u; return true; })
                .On("GetDataType", a => { a[0] = AnalyzerObjectDataType.Int16; return true; })
                .On("SetValue", a => { written = (byte[])a[0]; return true; });
            var proxy = new AnalyzerParameterProxy();
            proxy.InitCallbackInterface(host.Of<IAnalyzerParameterProxyCallback>());
            var parameter = new AnalyzerParameterViewModel(proxy);
            var entry = new CommandParameterEntry(parameter, ValueFormat.Hex);
            long value = 0, min = 0, max = 0;
            var unit = string.Empty;

            // "abc" is rejected under the Hex format, while "0xFFFE" is accepted.
            Assert.False(entry.SetValue("abc"));
            Assert.True(entry.SetValue("0xFFFE"));
            Assert.True(entry.GetValue(ref value, ref unit));
            Assert.True(entry.GetRange(ref min, ref max));
            // Assigning the entry's ModelValue to the view model writes through the proxy's
            // SetValue.
            parameter.Value = entry.ModelValue;

            // 0xFFFE is 65534 unsigned, but in the 2-byte Int16 width it reads back as -2. The
            // range is Int16's -32768 to 32767.
            Assert.Equal((-2L, -32768L, 32767L), (value, min, max));
            // -2 as two little-endian bytes is 0xFE then 0xFF.
            Assert.Equal(new byte[] { 0xFE, 0xFF }, written);
        }
    }
}
