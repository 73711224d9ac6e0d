/*
 * Runs as a console demonstration in two modes. With --make-firmware and a path, it writes a
 * compound file holding two firmware storages, each with a Summary.txt of version keys. With a
 * device description and a firmware file, it prints the description's identity and three
 * parameters, lists the firmware versions, drives a controller and its axis through managed
 * proxies whose host side is MemoryHost, and calls the UavEsc sample. The loaded profile feeds
 * both the printed parameters and the values kept in the controller and parameter hosts. The exit
 * code is 0 on success, 1 when the description fails to load and 2 for wrong arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonNetLib.Common.Files.Firmware;
using CommonNetLib.Common.Files.Interfaces;
using CommonNetLib.ConfigurationFile.Interfaces.Data;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.InteropFramework.Interfaces;
using Xdd = CommonNetLib.ConfigurationFile.XddFile.XddFile;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.Controller.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Interfaces;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Interfaces;
using UavEscNetLib.InteropFramework.Sample;
using UavEscNetLib.InteropFramework.Sample.Interfaces;
using Cfb = OpenMcdf;

namespace Example
{
    /// <summary>
    /// Does the native host's part for CommonNetLib and UavEscNetLib: reads a device description
    /// and a firmware package, drives a controller and its axis through the managed proxies, and
    /// calls the UavEsc sample through its callback.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The firmware mode is tested before the count check, so "--make-firmware x" is never
            // taken as a description and firmware pair.
            if (args.Length == 2 && args[0] == "--make-firmware")
                return MakeFirmware(args[1]);
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Example.exe DEVICE.xdd FIRMWARE.bin\n       Example.exe --make-firmware FIRMWARE.bin");
                return 2;
            }
            var xddFile = new Xdd();
            // A failed load stops the run before the firmware file is opened or any proxy is
            // built.
            if (!xddFile.Load(args[0]))
            {
                Console.WriteLine($"{args[0]}: no device profile");
                return 1;
            }
            ShowDeviceDescription(args[0], xddFile.DeviceProfile);
            ShowFirmware(args[1]);
            // The steps run in this order and share only the loaded profile.
            DriveController(xddFile.DeviceProfile);
            CallUavEscSample();
            return 0;
        }

        // identity and parameters by unique id and by index/subindex
        private static void ShowDeviceDescription(string path, IDeviceProfile profile)
        {
            var identity = profile.DeviceIdentity;
            Console.WriteLine($"== Device description {path}");
            Console.WriteLine($"{identity.ProductName} by {identity.VendorName}, software 0x{identity.Version.SoftwareVersion:X4}, hardware 0x{identity.Version.HardwareVersion:X4}");
            var dictionary = profile.ApplicationProcess.ParameterDictionary;
            Print("by unique id P_PROFILE_VELOCITY", dictionary.SearchParameter("P_PROFILE_VELOCITY"));
            Print("by index 0x6060/0", dictionary.SearchParameter(0x6060, 0));
            Print("by index 0x2000/2", dictionary.SearchParameter(0x2000, 2));
        }

        private static void Print(string how, IParameterEntryBase entryBase)
        {
            // A null search result makes GetValue throw NullReferenceException, and an entry of
            // another kind throws InvalidCastException here.
            var entry = (IParameterEntry)entryBase;
            entry.GetValue(out long value, out _);
            // A range, when present, is printed as its values joined by slashes; for example [1,
            // 3, 6] appends ", allowed 1/3/6", and otherwise nothing is appended.
            var enumRange = entry.GetEnumRange(out List<int> range) ? ", allowed " + string.Join("/", range) : "";
            // Only the first label is printed, so an entry without labels throws here.
            Console.WriteLine($"{how}: {entry.UniqueId} 0x{entry.Index:X4}/{entry.SubIndex} \"{entry.Labels[0].Content}\" = {value}{enumRange}");
        }

        // the versions in each firmware storage's Summary.txt
        private static void ShowFirmware(string path)
        {
            Console.WriteLine($"== Firmware package {path}");
            var infos = new List<IFirmwareInfo>();
            // The first argument is passed as null; infos is filled by reference, and read shows
            // the call's own result.
            var read = new FirmwareFile(path).GetFirmwareInfo(null, path, ref infos);
            Console.WriteLine($"GetFirmwareInfo -> {read}, {infos.Count} firmware");
            foreach (var version in infos.Select(x => x.FirmwareVersion))
                Console.WriteLine($"software 0x{version.SoftwareVersion:X4}, hardware 0x{version.HardwareVersion:X4}, application {version.ApplicationNumber} version {version.ApplicationVersion}");
        }

        private static int MakeFirmware(string path)
        {
            // A version 3 compound file; the storages are written inside the using, and disposing
            // root ends the write before the message is printed.
            using (var root = Cfb.RootStorage.Create(path, Cfb.Version.V3, Cfb.StorageModeFlags.None))
            {
                // Each storage holds a single Summary.txt with a [Version] section, and
                // ShowFirmware prints these four keys for each firmware it finds.
                AddSummary(root, "Epos4Firmware", "[Version]\r\nSoftwareVersion=0x0170\r\nHardwareVersion=0x6050\r\nApplicationNumber=0\r\nApplicationVersion=0\r\n");
                AddSummary(root, "EsconFirmware", "[Version]\r\nSoftwareVersion=0x0150\r\nHardwareVersion=0x5450\r\nApplicationNumber=1\r\nApplicationVersion=2\r\n");
            }
            Console.WriteLine($"{path} written");
            return 0;
        }

        private static void AddSummary(Cfb.RootStorage root, string storageName, string summary)
        {
            using (var stream = root.CreateStorage(storageName).CreateStream("Summary.txt"))
            {
                // ASCII covers the plain keys and hex digits of the summaries; any non-ASCII
                // character would be written as '?'.
                var bytes = Encoding.ASCII.GetBytes(summary);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        // controller and axis proxies on a host that keeps the device's values in memory
        private static void DriveController(IDeviceProfile profile)
        {
            Console.WriteLine("== Controller and axis (host calls indented)");
            var version = profile.DeviceIdentity.Version;
            // MemoryHost keys each kept value by name and runtime type, and answers a ref or out
            // argument only when both its parameter name and element type match, so each value
            // must be kept with the type the callback declares.
            var controllerHost = new MemoryHost("controller host").Keep("label", profile.DeviceIdentity.ProductName)
                .Keep("hardwareVersion", version.HardwareVersion).Keep("softwareVersion", version.SoftwareVersion);
            // GetAxisId is a method name kept as a ushort, so it becomes that callback's return
            // value only if the callback returns ushort; an int would not match.
            var axisHost = new MemoryHost("axis host").Keep("label", "Axis 1").Keep("GetAxisId", (ushort)1)
                .Keep("state", Cia402DeviceState.Disabled);
            var statusHost = new MemoryHost("status host").Keep("deviceState", Cia402DeviceState.Disabled);
            var managerHost = new MemoryHost("connection host");
            var parameterHost = new MemoryHost("parameter host").Keep("unit", "rpm");

            var axis = new AxisProxy();
            axis.InitCallbackInterface(axisHost.Of<IAxisProxyCallback>());
            var status = new AxisStatusManagerProxy();
            status.InitCallbackInterface(statusHost.Of<IAxisStatusManagerProxyCallback>());
            axis.InitStatusManager(status);
            var manager = new ParameterViewConnectionManagerProxy();
            manager.InitCallbackInterface(managerHost.Of<IParameterViewConnectionManagerProxyCallback>());
            axis.InitParameterViewConnectionManager(manager);
            var controller = new ControllerProxy();
            controller.InitCallbackInterface(controllerHost.Of<IControllerProxyCallback>());
            // Kept only after the axis and its managers are set up; the count is kept as an int,
            // so it answers a callback that returns int.
            controllerHost.Keep("GetAxisCount", 1).Keep("GetAxis", axis);

            // The device reports its changes through the status manager, after the host has done them.
            axisHost.Reacting += (method, a) =>
            {
                // Reacting fires after MemoryHost has stored the call's arguments and set its
                // return, so the status manager learns of a change only after the host has taken
                // it. a[0] is the new state, and the old one comes from what the status host kept.
                if (method == nameof(IAxisProxyCallback.SetDeviceState))
                {
                    var old = statusHost.Recall<Cia402DeviceState>("deviceState");
                    statusHost.Keep("deviceState", a[0]);
                    status.OnCia402DeviceStateChanged(old, (Cia402DeviceState)a[0]);
                }
                if (method == nameof(IAxisProxyCallback.SetOperationMode))
                {
                    // Recall returns default when nothing was kept, so the first mode change
                    // reports the enum's zero value as the old mode.
                    var old = statusHost.Recall<Cia402OperationMode>("operationMode");
                    statusHost.Keep("operationMode", a[0]);
                    status.OnCia402OperationModeChanged(old, (Cia402OperationMode)a[0]);
                }
            };
            controller.CommunicationStateChanged += (s, e) => Console.WriteLine($"event controller.CommunicationStateChanged {e.OldStatus} -> {e.NewStatus}");
            axis.CommunicationStateChanged += (s, e) => Console.WriteLine($"event axis.CommunicationStateChanged {e.OldStatus} -> {e.NewStatus}");
            status.Cia402DeviceStateChanged += (s, e) => Console.WriteLine($"event Cia402DeviceStateChanged {e.OldDeviceState} -> {e.NewDeviceState}");
            status.Cia402OperationModeChanged += (s, e) => Console.WriteLine($"event Cia402OperationModeChanged {e.OldOperationMode} -> {e.NewOperationMode}");

            Console.WriteLine($"LoadControllerTopology -> {controller.LoadControllerTopology()}");
            ushort hardware = 0, software = 0, applicationNumber = 0, applicationVersion = 0;
            Console.WriteLine($"GetVersion -> {controller.GetVersion(ref hardware, ref software, ref applicationNumber, ref applicationVersion)}: software 0x{software:X4}, hardware 0x{hardware:X4}");
            Console.WriteLine($"controller \"{controller.Label}\", axes: {string.Join(", ", controller.Axes.Select(x => $"\"{x.Label}\" id {x.AxisId}"))}");
            // Kept first, so the status host already answers Online when the change is announced.
            statusHost.Keep("status", CommunicationStatus.Online);
            status.OnCommunicationStatusChanged(CommunicationStatus.Disconnected, CommunicationStatus.Online);

            // A parameter: connect, read the device's value, write, read again
            var parameter = new ViewConnectedParameterProxy();
            parameter.InitCallbackInterface(parameterHost.Of<IViewConnectedParameterProxyCallback>());
            ((IParameterEntry)profile.ApplicationProcess.ParameterDictionary.SearchParameter(0x6081, 0)).GetValue(out long velocity, out _);
            // The profile's value of 0x6081/0 becomes the parameter host's value, which the first
            // GetValue reads back; a missing entry would have thrown on the line above, as in
            // Print.
            parameterHost.Keep("value", velocity);
            // The connection host answers any ref or out argument named connectedParameter with
            // this proxy, so ConnectParameter can hand back the same object.
            managerHost.Keep("connectedParameter", parameter);
            parameterHost.Reacting += (method, a) =>
            {
                // After the host has stored the written value, the parameter proxy is pushed an
                // update with unit rpm, the way a device answer would arrive.
                if (method == nameof(IViewConnectedParameterProxyCallback.WriteValue))
                    parameter.UpdateValue(null, 1, 0, "rpm");
            };
            parameter.Changed += (s, e) => Console.WriteLine("event parameter.Changed");
            Console.WriteLine($"ConnectParameter(0x6081, 0) -> {axis.ConnectParameter(0x6081, 0, out var connected)}");
            long value = 0;
            var unit = "";
            // value and unit are passed by reference so the proxy can fill them; they start as 0
            // and an empty string.
            Console.WriteLine($"GetValue -> {connected.GetValue(ref value, ref unit)}: {value} {unit}");
            Console.WriteLine($"SetValue(2000) -> {connected.SetValue(2000L)}");
            // Read again after the write, so the output shows whether the host's stored value
            // changed.
            Console.WriteLine($"GetValue -> {connected.GetValue(ref value, ref unit)}: {value} {unit}");

            // Device state, operation mode, homing and a profile position move
            var state = Cia402DeviceState.Unknown;
            Console.WriteLine($"GetDeviceState -> {axis.GetDeviceState(ref state)}: {state}");
            Console.WriteLine($"SetDeviceState(Enabled) -> {axis.SetDeviceState(Cia402DeviceState.Enabled)}");
            Console.WriteLine($"GetDeviceState -> {axis.GetDeviceState(ref state)}: {state}");
            Console.WriteLine($"SetOperationMode(HomingMode) -> {axis.SetOperationMode(Cia402OperationMode.HomingMode)}");
            Console.WriteLine($"FindHome(ActualPosition) -> {axis.FindHome(Cia402HomingMethod.ActualPosition)}");
            Console.WriteLine($"SetOperationMode(ProfilePositionMode) -> {axis.SetOperationMode(Cia402OperationMode.ProfilePositionMode)}");
            var mode = Cia402OperationMode.Unknown;
            Console.WriteLine($"GetOperationMode -> {axis.GetOperationMode(ref mode)}: {mode}");
            Console.WriteLine($"MoveToPosition(10000, absolute) -> {axis.MoveToPosition(10000, true, false)}");
            // Read after all the changes, so it shows the states set by the Reacting handler and
            // by the online notification.
            Console.WriteLine($"status manager: {status.CommunicationStatus}, {status.Cia402DeviceState}, {status.Cia402OperationMode}");
            Console.WriteLine($"DisconnectParameter -> {axis.DisconnectParameter(connected)}");
        }

        /// <summary>
        /// Implements the UavEsc callback directly instead of through MemoryHost; for 21 and "esc"
        /// it gives 42 and "ESC" and returns true.
        /// </summary>
        private class UavEscHost : ISampleUavEscCallback, IInteropCallback
        {
            public bool CallbackMethod(int value, string text, ref int returnValue, ref string returnText)
            {
                returnValue = value * 2;
                returnText = text.ToUpperInvariant();
                return true;
            }
        }

        // the UavEsc sample calls back into the host
        private static void CallUavEscSample()
        {
            Console.WriteLine("== UavEsc sample");
            var sample = new SampleUavEscClass();
            // Registered before SampleMethod, so the sample has a host to call into.
            Console.WriteLine($"InitCallbackInterface -> {sample.InitCallbackInterface(new UavEscHost())}");
            var returnValue = 0;
            string returnText = null;
            // returnValue and returnText are filled by reference; with the host above they end as
            // 42 and "ESC" if the sample passes its arguments on unchanged.
            Console.WriteLine($"SampleMethod(21, \"esc\") -> {sample.SampleMethod(21, "esc", ref returnValue, ref returnText)}: {returnValue}, \"{returnText}\"");
        }
    }
}
