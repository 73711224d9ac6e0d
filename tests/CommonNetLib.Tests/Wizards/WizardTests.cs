/*
 * Tests wizard behaviour without a UI. Proxies are wired to HostDouble fakes that answer host
 * callbacks by name and record each call, and the assertions read those records back. Entry and
 * Axis build a parameter dictionary inside an axis and hand it to the touch probe and CAN PDO
 * classes. ShowWizardDialog brings a dialog up to the shown state for the close tests. Written
 * values go into a shared log list, so each test checks both the results and the exact order of
 * the writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Navigation;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Classes;
using CommonNetLib.DialogViews.BaseClasses.Wizard;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Builder;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions;
using CommonNetLib.DialogViews.BaseClasses.Wizard.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.Controller.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Interfaces;
using CommonNetLib.Tests.ManagedProxy;
using Xunit;

namespace CommonNetLib.Tests.Wizards
{
    // The wizards' page view models read WPF resources and cannot run under Mono, so the pages' jobs
    // are tested through the classes they drive; the wizard dialog runs as the host drives it.
    public class WizardTests
    {
        // A dictionary entry whose values (the entry's own under "", struct members under their id)
        // the host keeps in the given map; writes are logged there as "index/sub id=value".
        private static ParameterEntryProxy Entry(ushort index, byte subIndex, Dictionary<string, long> values, List<string> log,
            uint bits = 32, PdoMapping mapping = PdoMapping.Unknown)
        {
            // Converts a stored long to the type of the caller's ref argument. A string, ulong or
            // double slot gets a value of its own type, and any other slot gets the boxed long;
            // for example, 0x201 put into a string slot becomes "513".
            object As(object template, long v) => template is string ? v.ToString() : template is ulong ? (ulong)v : template is double ? (double)v : (object)v;
            // Each handler stands in for one host callback. The a[...] items are the call's
            // arguments, and assigning to them models ref outputs. Struct members are addressed by
            // the position of their key, so member count and ids follow the map's key order. The
            // entry's own writes are logged in hex: index 0x1400, sub 1, value 0x80000201 gives
            // "1400/1=80000201". Member writes are logged as the raw argument.
            var host = new HostDouble()
                .On("GetIndex", a => index).On("GetSubIndex", a => subIndex).On("GetSizeInBits", a => bits).On("GetSizeInBytes", a => bits / 8)
                .On("GetPdoMappingType", a => { a[0] = mapping; return true; })
                .On("GetNbOfStructVariables", a => (uint)values.Count)
                .On("GetStructVariableUniqueId", a => values.Keys.ElementAt((int)(uint)a[0]))
                .On("GetValue", a => { a[0] = As(a[0], values[""]); return true; })
                .On("SetValue", a => { values[""] = Convert.ToInt64(a[0]); log.Add($"{index:X4}/{subIndex}={values[""]:X}"); return true; })
                .On("GetStructValue", a => { a[1] = As(a[1], values[(string)a[0]]); return true; })
                .On("SetStructValue", a => { values[(string)a[0]] = Convert.ToInt64(a[1]); log.Add($"{a[0]}={a[1]}"); return true; });
            var entry = new ParameterEntryProxy();
            // The callback is set here, before Axis adds the entry to a dictionary, so every query
            // the entry makes is answered by the double above.
            entry.InitCallbackInterface(host.Of<IParameterEntryProxyCallback>());
            return entry;
        }

        /// <summary>
        /// Builds an axis around the dictionary filled here. The connection manager's double
        /// returns that dictionary from CreateParameterDictionary, and LoadParameterDictionary is
        /// only called after the manager is attached. The connections double is returned so that
        /// tests can count the WriteParameter calls that pass through it.
        /// </summary>
        private static (AxisProxy, ParameterDictionaryProxy, HostDouble) Axis(params ParameterEntryProxy[] entries)
        {
            var dictionary = new ParameterDictionaryProxy();
            foreach (var entry in entries)
            {
                dictionary.AddParameter(entry);
            }
            var connections = new HostDouble().On("CreateParameterDictionary", a => dictionary);
            var manager = new ParameterViewConnectionManagerProxy();
            manager.InitCallbackInterface(connections.Of<IParameterViewConnectionManagerProxyCallback>());
            var axis = new AxisProxy();
            axis.InitCallbackInterface(new HostDouble().Of<IAxisProxyCallback>());
            axis.InitParameterViewConnectionManager(manager);
            axis.LoadParameterDictionary();
            return (axis, dictionary, connections);
        }

        /// <summary>
        /// Drives a dialog the way the host does. The axis is reachable through the host's
        /// GetAxisCount and GetAxis answers, the controller loads its topology from them, and the
        /// dialog gets its callback and controller before Show. Each step is asserted, so a failure
        /// points at the step that broke.
        /// </summary>
        private static WizardDialogViewModel ShowWizardDialog(HostDouble host)
        {
            var axis = new AxisProxy();
            axis.InitCallbackInterface(host.Of<IAxisProxyCallback>());
            host.On("GetAxisCount", a => 1).On("GetAxis", a => axis);
            var controller = new ControllerProxy();
            controller.InitCallbackInterface(host.Of<IControllerProxyCallback>());
            Assert.True(controller.LoadControllerTopology());
            var dialog = new WizardDialogViewModelBuilder().CreateWizardDialogViewModel();
            Assert.True(dialog.InitCallbackInterface(host.Of<IWizardDialogViewModelCallback>()));
            Assert.True(dialog.InitController(controller));
            Assert.True(dialog.Show());
            return dialog;
        }

        [Fact]
        public void WizardDialogTellsTheHostThatTheWizardFinishedWhenItCloses()
        {
            var host = new HostDouble();
            var dialog = ShowWizardDialog(host);

            Assert.True(dialog.CloseWizardDialog(WizardDialogResult.Finish));
            // The last call the host records must be the finish notification that the close sends.
            Assert.Equal("WizardFinished()", host.Calls.Last());
            // After closing, the dialog no longer reports itself as initialized in minimized mode.
            Assert.False(dialog.IsInitialized(UiElementInitializeMode.Minimized));
        }

        [Fact]
        public void WizardDialogTellsAHostThatResetItsCallbackNothing()
        {
            var host = new HostDouble();
            var dialog = ShowWizardDialog(host);

            ((IInteropCallbackInit)dialog).ResetCallbackInterface();

            // Once the callback is reset, both the closing check and the close itself return
            // false, and no host call starting with "Wizard" is recorded.
            Assert.False(dialog.ClosingWizardDialog(WizardDialogResult.Cancel, null));
            Assert.False(dialog.CloseWizardDialog(WizardDialogResult.Finish));
            Assert.DoesNotContain(host.Calls, c => c.StartsWith("Wizard"));
        }

        [Fact]
        public void TouchProbePageFindsTheFunctionMembersAndWritesTheTriggerAsTwoEdges()
        {
            var log = new List<string>();
            // These are the struct member ids the handler looks up. State and Source are 1, and of
            // the two sampling edges only the negative one is set, which is why the trigger reads
            // "negative" below.
            var members = new Dictionary<string, long>
            {
                ["STouchProbeFunctionType_State"] = 1, ["STouchProbeFunctionType_Mode"] = 0, ["STouchProbeFunctionType_Source"] = 1,
                ["STouchProbeFunctionType_Sampling"] = 0, ["STouchProbeFunctionType_SamplingAtPositiveEdge"] = 0,
                ["STouchProbeFunctionType_SamplingAtNegativeEdge"] = 1,
            };
            // All members live in one struct entry at 0x60B8, subindex 0. Nothing is written until
            // the trigger is set, so every log line comes from that write.
            var (axis, dictionary, _) = Axis(Entry(0x60B8, 0, members, log));
            var mapping = new IOMappingDefinition();
            TouchProbeMappingConfigurator.Configure(mapping);
            var trigger = new EnumerationDefinition();
            // The item values come from label positions and are also cast to
            // TouchProbeTriggerType: none 0, positive 1, negative 2, both 3.
            trigger.EnumerationDefinitionItems.AddRange(new[] { "none", "positive", "negative", "both" }
                .Select((label, value) => new EnumerationDefinitionItem((TouchProbeTriggerType)value, value, label)));
            // The asserts bear out the second argument as the edge's bit in the trigger value.
            // Positive=0 and negative=1 read as 2, "negative", and "both" (3) sets both members to
            // 1.
            trigger.ProxyDefinitionItems.Add(new ProxyDefinitionItem(TouchProbeHandler.TouchProbePositiveEdgeTrigger, 0));
            trigger.ProxyDefinitionItems.Add(new ProxyDefinitionItem(TouchProbeHandler.TouchProbeNegativeEdgeTrigger, 1));
            var handler = new TouchProbeHandler { MappingDefinition = mapping };

            Assert.True(handler.ConnectTouchProbeFunction(axis, dictionary, () => trigger));
            Assert.True(handler.IsStateSwitchedOn());
            Assert.False(handler.IsSourceConfiguredForDigitalInput());
            Assert.Equal(26, mapping.GetTypeValue(IOFunctionalityType.TouchProbe));
            Assert.Equal("both", trigger.GetBothEdgesString());
            string value = "", unit = "";
            Assert.True(handler.TouchProbeTrigger.GetValue(ref value, ref unit, ValueFormat.Enum));
            Assert.Equal("negative", value);

            // Writing "both" produces one struct write per edge member, positive first. The
            // unknown label is refused and writes nothing, so the log holds exactly two lines.
            Assert.True(handler.TouchProbeTrigger.SetValue("both"));
            Assert.False(handler.TouchProbeTrigger.SetValue("unknown"));
            Assert.Equal(new[] { "STouchProbeFunctionType_SamplingAtPositiveEdge=1", "STouchProbeFunctionType_SamplingAtNegativeEdge=1" }, log);
        }

        [Fact]
        public void CanWizardWritesAnEnabledReceivePdoAsCobIdAndMappingEntries()
        {
            var log = new List<string>();
            Dictionary<string, long> Value(long v) => new Dictionary<string, long> { [""] = v };
            // The 16-bit controlword at 0x6040, marked receive-mappable, is the only mappable
            // parameter. The 0x1400 and 0x1600 entries form a single receive PDO with COB-ID 0x201
            // and two mapping slots.
            var controlword = Entry(0x6040, 0, Value(0), log, 16, PdoMapping.Receive);
            var (axis, dictionary, connections) = Axis(
                Entry(0x1400, 1, Value(0x201), log), Entry(0x1400, 2, Value(0xFF), log),
                Entry(0x1600, 0, Value(0), log), Entry(0x1600, 1, Value(0), log), Entry(0x1600, 2, Value(0), log), controlword);
            var configuration = new PdoConfiguration(axis, dictionary);
            configuration.Read();
            var pdo = configuration.PdoList.Single();

            Assert.True(configuration.AssignParameter(pdo, configuration.MappableParameters.Single()));
            pdo.IsValid = true;
            Assert.True(configuration.WriteAllParameters());
            // Expected order of writes: the COB-ID goes out with bit 31 set (0x201 | 0x80000000),
            // then the mapping count and both slots are cleared. The first slot then gets
            // 0x60400010, which is index 0x6040, subindex 0 and length 0x10 = 16 bits. The count
            // is set to 1 last.
            Assert.Equal(new[] { "1400/1=80000201", "1600/0=0", "1600/1=0", "1600/2=0", "1600/1=60400010", "1600/0=1" }, log);
            // The connection manager sees seven WriteParameter calls, one more than the six entry
            // writes in the log.
            Assert.Equal(7, connections.Calls.Count(c => c.StartsWith("WriteParameter(")));
        }

        [Fact]
        public void CanWizardAcceptsAParameterThatFillsThePdoExactly()
        {
            var log = new List<string>();
            Dictionary<string, long> Value(long v) => new Dictionary<string, long> { [""] = v };
            // The two 32-bit receive-mappable entries, 0x607A and 0x60FF, take 64 bits together,
            // which is the whole 8-byte payload of a CAN frame.
            var (axis, dictionary, _) = Axis(
                Entry(0x1400, 1, Value(0x201), log), Entry(0x1400, 2, Value(0xFF), log),
                Entry(0x1600, 0, Value(0), log), Entry(0x1600, 1, Value(0), log), Entry(0x1600, 2, Value(0), log),
                Entry(0x607A, 0, Value(0), log, 32, PdoMapping.Receive), Entry(0x60FF, 0, Value(0), log, 32, PdoMapping.Receive));
            var configuration = new PdoConfiguration(axis, dictionary);
            configuration.Read();
            var pdo = configuration.PdoList.Single();

            Assert.True(configuration.AssignParameter(pdo, configuration.MappableParameters[0]));
            // With 32 bits already assigned, the second parameter needs exactly the remaining 32,
            // and this exact fit must still be accepted.
            Assert.True(configuration.CanAssignParameter(pdo, configuration.MappableParameters[1]));
        }

        [Fact]
        public void WizardNextSkipsADisabledFirstSubPage()
        {
            // Creates a page. When a parent is given, it also adds the page to that parent's sub
            // pages and links it back, so the tree can be walked in both directions.
            WizardPageViewModel Page(WizardPageViewModel parent = null)
            {
                var page = new WizardPageViewModel();
                if (parent != null)
                {
                    parent.SubPageItems.Add(page);
                    page.InitParent(parent);
                }
                return page;
            }
            var group = new WizardPageGroupViewModel();
            var first = Page();
            var disabled = Page(first);
            var usable = Page(first);
            // The group holds first and one more top-level page, and first holds the disabled and
            // the usable sub page in that order.
            foreach (var page in new[] { first, Page() })
            {
                group.PageItems.Add(page);
                page.InitParent(group);
            }
            disabled.IsEnabled = false;
            var navigator = new WizardPageNavigator();
            navigator.ActivatePageGroup(group);
            navigator.ActivatePage(first);

            // Next from first goes into its sub pages and passes over the disabled one, landing on
            // usable. Going back from usable returns first, not the disabled page.
            Assert.True(navigator.ActivateNextPage());
            Assert.Same(usable, navigator.ActivePage);
            Assert.Same(first, navigator.GetPreviousPage(usable));
        }
    }
}
